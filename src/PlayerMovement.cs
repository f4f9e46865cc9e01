/*
 * Moves the player forward along world Z each frame while play is enabled. Holding a touch raises
 * the speed toward maxSpeed, and letting go eases it back to the base speed, with the audio pitch
 * following. Trigger contacts drive the game: an obstacle ends the run unless unbeatable is set,
 * consumables are collected, and leaving tagged zones updates score and level colors. Lose hides
 * and disables the player and hands game over to the UI manager. Revive removes the obstacle that
 * caused the loss and scales the player back in; StartGame or SetCanPlay must then enable play
 * again.
 */
using UnityEngine;
using System.Collections;

public class PlayerMovement : MonoBehaviour
{
  /// <summary>
  /// When true, an obstacle hit only logs the obstacle's grandparent name and never calls Lose.
  /// </summary>
  public bool unbeatable;

  [Header("Components")]
  public SphereCollider tempCollider;
  public ParticleSystem particle;
  public GameObject mesh;

  [Header("Values")]
  public float speed;
  public float maxSpeed;
  public float lerpSpeed;
  /// <summary>
  /// Current speed; Update keeps it between speed and maxSpeed.
  /// </summary>
  [HideInInspector]public float usableSpeed;

  CameraMovement cameraMovement;
  Ui_Manager ui_Manager;
  Level_Manager level_Manager;
  PlayerAudio playerAudio;
  Transform thisTr;
  Rigidbody thisRB;

  Vector3 StartPosition = new Vector3(0, 5, 10);

  bool gameCanPlay;
  [HideInInspector]public bool tapped;

  /// <summary>
  /// Grandparent of the obstacle collider that ended the run; Revive deactivates it, so Revive
  /// relies on a prior Lose having set it.
  /// </summary>
  GameObject loseObstacle;

  void Awake ()
  {
    // FindWithTag returns null when no object has the tag, so each of these tags must exist in the
    // scene.
    cameraMovement = GameObject.FindWithTag("MainCamera").GetComponent<CameraMovement>();
    ui_Manager = GameObject.FindWithTag("Ui_Manager").GetComponent<Ui_Manager>();
    level_Manager = GameObject.FindWithTag("Level_Manager").GetComponent<Level_Manager>();
    playerAudio = GetComponent <PlayerAudio>();
    thisTr = GetComponent<Transform>();
    thisRB = GetComponent<Rigidbody>();
  }

  void Start ()
  {
    usableSpeed = speed;
  }

  void Update ()
  {
    // Nothing moves or reads input until StartGame or SetCanPlay(true); Lose clears the flag
    // again.
    if (!gameCanPlay) return;
    thisRB.position += Vector3.forward * usableSpeed * Time.deltaTime;

    // Input detection
    if (Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended  && Input.GetTouch(0).phase != TouchPhase.Canceled) 
      tapped = true;
    
    // tapped is public and cleared here every frame, so another script can set it to boost speed
    // for exactly one frame.
    if (tapped)
    {
      tapped = false;
      // With lerpSpeed 10 at 60 fps, speed rises by about 0.167 per frame until the clamp below
      // holds it at maxSpeed.
      usableSpeed += lerpSpeed * Time.deltaTime;
      if (usableSpeed > maxSpeed)
        usableSpeed = maxSpeed;

      playerAudio.PitchHandler(true);
    }
    else
    {
      // Decays at the same rate as the boost; the next check snaps any undershoot back up to the
      // base speed.
      if (usableSpeed > speed)
      usableSpeed -= lerpSpeed * Time.deltaTime;

      if (usableSpeed < speed)
        usableSpeed = speed;
      
      playerAudio.PitchHandler(false);
    }
  }

  void OnTriggerEnter (Collider other)
  {
    if (other.CompareTag("Obstacle"))
    {
      // Obstacle colliders are expected two levels below the obstacle root object.
      if (unbeatable) print("LOST FROM " + other.transform.parent.parent.name);
      else 
      {
        loseObstacle = other.transform.parent.parent.gameObject;
        Lose();
      }
    }
    else if (other.CompareTag("Consumable"))
    {
      other.gameObject.SetActive(false);
      ui_Manager.IncreaseConsumables();

      ui_Manager.Audio_Consumables();
      // Switching the particle's object off and on restarts it before it is moved to the pickup
      // and played.
      ui_Manager.consParticle.gameObject.SetActive(false);
      ui_Manager.consParticle.gameObject.SetActive(true);
      ui_Manager.consParticle.transform.position = other.transform.position;
      ui_Manager.consParticle.Play();
    }
  }

  void OnTriggerExit (Collider other)
  {
    // Uses exit rather than enter, so a score point counts only once the player has fully passed
    // the trigger.
    if (other.CompareTag("IncreaseScore")) ui_Manager.IncreaseScore();
    else if (other.CompareTag("PeaceAreaEnter")) level_Manager.LerpPeaceColor();
    else if (other.CompareTag("PeaceAreaExit")) level_Manager.LerpColor(level_Manager.SetIndexColor());
  }

  void Lose ()
  {
    ui_Manager.Speed_Audio.Stop();
    ui_Manager.Propeller_Audio.Stop();

    ui_Manager.Audio_Fail();

    particle.Play();

    // With the collider off and mesh hidden, no further triggers fire until Reset turns them back
    // on.
    tempCollider.enabled = false;
    mesh.SetActive(false);
    gameCanPlay = false;

    cameraMovement.GameCanPlay = false;
    cameraMovement.StopAnimations();

    ui_Manager.SaveGameOver();
    ui_Manager.OpenGameOver();
    ui_Manager.Interstitial_AdLogic();

    ui_Manager.alManager.Synchronize();
  }

  /// <summary>
  /// Restores speed and visuals only; position and the play flag are set separately by
  /// ResetPosition and StartGame or SetCanPlay.
  /// </summary>
  public void Reset ()
  {
    playerAudio.Reset();
    usableSpeed = speed;
    mesh.SetActive(true);
    tempCollider.enabled = true;
    particle.Stop();
    // Toggling the object clears any particles left from the loss burst.
    particle.gameObject.SetActive(false);
    particle.gameObject.SetActive(true);
  }

  public void StartGame ()
  {
    gameCanPlay = true;
  }

  public void ResetPosition ()
  {
    transform.position = StartPosition;
  }

  public void SetCanPlay (bool value)
  {
    gameCanPlay = value;
  }

  void LoseAnimation (Renderer renderer)
  {
    StartCoroutine("LoseAnimation_CR", renderer);
  }

  /// <summary>
  /// Fades the alpha from 1 to 0 with SmoothStep over 0.4 seconds, then hides the object and puts
  /// the original material back.
  /// </summary>
  IEnumerator LoseAnimation_CR (Renderer renderer)
  { 
    float t = 0;
    float lerpDuration = .4f;

    renderer.material = ui_Manager.transparentMaterial;
    Material mat = renderer.material;

    float a = 1;
    while (t < 1)
    {
      t += Time.deltaTime / lerpDuration;
      a = Mathf.SmoothStep(1, 0, t);
      mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, a);
      yield return null;
    }

    mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, 0);
    renderer.gameObject.SetActive(false);

    renderer.material = ui_Manager.originalMaterial;
  }

  public void Revive ()
  {
    loseObstacle.SetActive(false);
    StartCoroutine("Revive_CR");
  }

  /// <summary>
  /// Runs Reset, grows the scale from zero to 1.3 over 0.5 seconds, settles back to 1 over 0.25
  /// seconds, then shows the continue button.
  /// </summary>
  IEnumerator Revive_CR ()
  {
    mesh.SetActive(true);
    Reset();

    float t = 0;
    float lerpDuration = 0.5f;

    float percent = 0.3f;

    while (t < 1)
    { 
      t += Time.deltaTime / lerpDuration;
      thisTr.localScale = Vector3.Lerp(Vector3.zero, Vector3.one + Vector3.one * percent, Mathf.SmoothStep(0f, 1f, t));
      yield return null;
    }

    t = 0;
    lerpDuration = 0.25f;

    while (t < 1)
    { 
      t += Time.deltaTime / lerpDuration;
      thisTr.localScale = Vector3.Lerp(Vector3.one + Vector3.one * percent, Vector3.one, Mathf.SmoothStep(0f, 1f, t));
      yield return null;
    }

    ui_Manager.main_Gui.continue_Btn.gameObject.SetActive(true);
  }
}
