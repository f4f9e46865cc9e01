/*
 * Tutorial variant of the player that always moves forward and accelerates automatically whenever
 * it is within distanceToAccel of the next obstacle, swapping the finger images to show the tap.
 * Two obstacles form a small pool used in turn. After an acceleration, once speed has eased back
 * to base, the other obstacle is moved 100 units ahead and becomes the next target. Reset puts the
 * player, obstacles and chunks back at their starting positions.
 */
using UnityEngine;

public class PlayerMovement_Tutorial : MonoBehaviour
{
  [System.Serializable]
  public class CustomPoolObstacle
  {
    public Transform transform;
    public RotateAround_Tutorial rotateArround;
  }

  [Header("Values")]
  public float speed;
  public float maxSpeed;
  public float lerpSpeed;
  [HideInInspector]public float usableSpeed;
  /// <summary>
  /// The two obstacles alternate; isObstacle1 says which one is currently ahead.
  /// </summary>
  public CustomPoolObstacle obstacle1;
  public CustomPoolObstacle obstacle2;

  public GameObject chunk_0;
  public GameObject chunk_1;
  public GameObject chunk_2;

  [Header("Toturial")]
  public float distanceToAccel = 25;
  [HideInInspector]public bool isAccel;
  bool isObstacle1 = true;

  [Header("References")]
  public CameraMovement_Tutorial cameraMovement;
  public Ui_Manager ui_Manager;

  Rigidbody thisRB;
  bool pitchGoindUp, pitchGoindDown, wasAccel;

  PlayerAudio playerAudio;

  void Awake ()
  {
    thisRB = GetComponent<Rigidbody>();
    playerAudio = GetComponent<PlayerAudio>();
    usableSpeed = speed;
  }

  void Update ()
  {
    thisRB.position += Vector3.forward * usableSpeed * Time.deltaTime;

    // Assignment, not comparison: isAccel stores the check's result and the branch tests it.
    if (isAccel = CheckAccelerate())
    {
      if (!wasAccel)
      {
        ui_Manager.tutorial_Gui.finger_img.gameObject.SetActive(false);
        ui_Manager.tutorial_Gui.fingerClicked_img.gameObject.SetActive(true);
      }

      wasAccel = true;
      usableSpeed += lerpSpeed * Time.deltaTime;
      if (usableSpeed > maxSpeed)
        usableSpeed = maxSpeed;

      playerAudio.PitchHandler(true);
    }
    else
    {
      // The images are only swapped when the state changes, not every frame.
      if (!ui_Manager.tutorial_Gui.finger_img.gameObject.activeInHierarchy)
      {
        ui_Manager.tutorial_Gui.finger_img.gameObject.SetActive(true);
        ui_Manager.tutorial_Gui.fingerClicked_img.gameObject.SetActive(false);
      }
      
      if (usableSpeed > speed)
        usableSpeed -= lerpSpeed * Time.deltaTime;
      
      if (usableSpeed < speed)
        usableSpeed = speed;
      
      playerAudio.PitchHandler(false);

      if (wasAccel)
      {
        // Exact equality holds because the clamp above sets usableSpeed to exactly speed.
        if (usableSpeed == speed)
        {
          wasAccel = false;
          InstantiateObstacle();
        }
      }
    }
  }

  bool CheckAccelerate ()
  {
    // Full 3D distance; with the player at y 5 and obstacles at y 0, it never drops below 5.
    return Vector3.Distance(transform.position, NextObstacle().transform.position) < distanceToAccel;
  }

  void InstantiateObstacle ()
  {
    CustomPoolObstacle newObstacle = PoolObstacle();
    // Same x as the player, y 0, 100 units further along z.
    newObstacle.transform.position = new Vector3 (transform.position.x, 0, transform.position.z + 100);
    newObstacle.rotateArround.Reset();
  }

  CustomPoolObstacle NextObstacle ()
  {
    if (isObstacle1) return obstacle1;
    return obstacle2;
  }

  CustomPoolObstacle PoolObstacle ()
  {
    // Flips first, so after obstacle1 is passed obstacle2 is moved ahead and NextObstacle then
    // reports it.
    isObstacle1 =!isObstacle1;
    if (isObstacle1) return obstacle1;
    return obstacle2;
  }

  public void Reset ()
  {
    playerAudio.Reset();

    usableSpeed = speed;
    isObstacle1 = true;
    isAccel = false;
    pitchGoindUp = false;
    pitchGoindDown = false;
    wasAccel = false;
    transform.localPosition = new Vector3(0, 5, 10);

    // obstacle1 starts 110 units ahead as the first target; obstacle2 is parked behind the player.
    obstacle1.transform.localPosition = new Vector3 (0, 0, 110);
    obstacle2.transform.localPosition = new Vector3 (0, 0, -110);

    chunk_0.transform.localPosition = new Vector3(0, 0, 0);
    chunk_1.transform.localPosition = new Vector3(0, 0, 100);
    chunk_2.transform.localPosition = new Vector3(0, 0, 200);
  }
}
