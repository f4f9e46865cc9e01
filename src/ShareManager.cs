/*
 * Captures the screen to a PNG in persistent storage and sends it through an Android share intent
 * with score text and a store link. Share(int) records the score and starts the coroutine unless
 * one is already running. The coroutine waits for the end of the frame so the finished image can
 * be read, writes the file, then fires the intent. Start must have run first, since it builds the
 * file path.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ShareManager : MonoBehaviour {

  string fileName = "SkyRockets.png";
  string subject = "Sky Rockets!";
  string title = "Sky Rockets!";
  /// <summary>
  /// SCORE_HERE is replaced with the score; the trailing space separates the appended link.
  /// </summary>
  string text = "I passed SCORE_HERE obstacles on Sky Rockets! That was so cool! Can you beat my score? ";
  private static string googlePlayURL = "https://play.google.com/store/apps/details?id=com.example.skyrockets";
  private static string amazonURL = "http://www.amazon.com/Example-Games-Sky-Rockets/dp/B000000000";

  /// <summary>
  /// Set for the whole coroutine so repeated taps start only one share.
  /// </summary>
  bool isProcessing;
  string destination;
  int currentScore;
  Ui_Manager uimanager;

  void Awake ()
  {
    uimanager = GameObject.FindGameObjectWithTag("Ui_Manager").GetComponent<Ui_Manager>();
  }

  void Start () {
    destination = Path.Combine (Application.persistentDataPath, fileName);
  }

  public void Share (int score) {
    // Stored even while a share runs; the running one reads it after its wait, so it sends the
    // latest score.
    currentScore = score;

    if (!isProcessing)
      StartCoroutine("ShareCR");
  }

  void TakeScreenshot()
  {
    // ReadPixels copies the full screen from the active render target into this texture.
    Texture2D image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
    image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
    image.Apply();
    byte[] dataBytes = image.EncodeToPNG();
    // Destroyed once encoded to release the texture's memory.
    Destroy(image);

    // The same file is overwritten on every share.
    File.WriteAllBytes(destination, dataBytes);
  }

  IEnumerator ShareCR ()
  {
    isProcessing = true;

    // Wait until all objects are rendered
    yield return new WaitForEndOfFrame();

    // Take and share the screenshot; a failure still frees the next share
    try
    {
      TakeScreenshot();
      Share();
    }
    finally
    {
      isProcessing = false;
    }
  }

  void Share ()
  {
    // Adding string.Empty turns the integer score into text.
    string textToSend = text.Replace("SCORE_HERE", currentScore + string.Empty);
    // Not_Initialized appends the Google Play link, Amazon_Store the Amazon link; any other value
    // sends the text with no link.
    if (uimanager.whichStore == App_Stores.Not_Initialized)
      textToSend += googlePlayURL;
    else if (uimanager.whichStore == App_Stores.Amazon_Store) 
      textToSend += amazonURL;

    AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
    AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");

    intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
    intentObject.Call<AndroidJavaObject> ("setType", "image/png");

    AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
    // Points the stream at the saved PNG through a file URI.
    AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("parse", "file://" + destination);
    intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);

    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), textToSend);

    // The intent is started from Unity's current activity.
    AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
    AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
    currentActivity.Call("startActivity", intentObject);
  }
}
