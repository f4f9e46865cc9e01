/*
 * Drives the wind sound and, when usesPropeller is set, the propeller sound, whose AudioSources
 * live on the UI manager found by tag. On enable the sources restart at their minimum volume and
 * pitch and ramp up toward maximum volume; PitchHandler then ramps pitch toward the max or min
 * setting as it is called with true or false. Each ramp is a coroutine started by name, so
 * stopping by that name cancels it, and a new ramp starts from the source's current value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAudio : MonoBehaviour {
    public bool usesPropeller;

    [Header ("Audio Animations")]
    public AudioAnim windAudioAnim;
    public AudioAnim propellerAudioAnim;

    Ui_Manager ui_Manager;

    bool pitchGoindUp;
    bool pitchGoindDown;

    void Awake () {
        ui_Manager = GameObject.FindWithTag ("Ui_Manager").GetComponent<Ui_Manager> ();
    }

    void Start () {
        Init ();
    }

    /// <summary>
    /// On the first enable OnEnable runs before Start, so Init runs twice then; the Reset at its
    /// head stops every coroutine started earlier.
    /// </summary>
    void OnEnable () {
        Init ();
    }

    void Init () {
        Reset ();
        if (usesPropeller) {
            ui_Manager.Propeller_Audio.Play ();
        } else {
            ui_Manager.Propeller_Audio.Stop ();
        }

        StartCoroutine ("SpeedAudioVolumeAnim", windAudioAnim.maxVolume);

        if (usesPropeller) {
            StartCoroutine ("PropellerAudioVolumeAnim", propellerAudioAnim.maxVolume);
        }

    }

    /// <summary>
    /// The two flags make repeated calls in the same direction do nothing once a ramp has started,
    /// so calling this every frame does not restart it. Changing direction stops both pitch ramps
    /// and starts new ones from the current pitch toward the other limit.
    /// </summary>
    public void PitchHandler (bool up) {
        if (up) {
            if (pitchGoindDown) {
                pitchGoindDown = false;
                StopCoroutine ("SpeedAudioPitchAnim");
                StopCoroutine ("PropellerAudioPitchAnim");

            }
            if (!pitchGoindUp) {
                pitchGoindUp = true;
                StartCoroutine ("SpeedAudioPitchAnim", windAudioAnim.maxPitch);

                StartCoroutine ("PropellerAudioPitchAnim", propellerAudioAnim.maxPitch);

            }
        } else {
            if (pitchGoindUp) {
                pitchGoindUp = false;
                StopCoroutine ("SpeedAudioPitchAnim");
                StopCoroutine ("PropellerAudioPitchAnim");
            }
            if (!pitchGoindDown) {
                pitchGoindDown = true;
                StartCoroutine ("SpeedAudioPitchAnim", windAudioAnim.minPitch);

                StartCoroutine ("PropellerAudioPitchAnim", propellerAudioAnim.minPitch);
            }
        }
    }

    /// <summary>
    /// Stops every coroutine on this component, clears both direction flags and restarts playback
    /// from the minimum volume and pitch before starting the volume ramps again.
    /// </summary>
    public void Reset () {

        StopAllCoroutines ();

        pitchGoindDown = false;
        pitchGoindUp = false;

        ui_Manager.Speed_Audio.volume = windAudioAnim.minVolume;
        ui_Manager.Speed_Audio.pitch = windAudioAnim.minPitch;

        ui_Manager.Speed_Audio.Play ();

        StopCoroutine ("SpeedAudioVolumeAnim");

        StartCoroutine ("SpeedAudioVolumeAnim", windAudioAnim.maxVolume);

        if (usesPropeller) {
            ui_Manager.Propeller_Audio.volume = propellerAudioAnim.minVolume;
            ui_Manager.Propeller_Audio.pitch = propellerAudioAnim.minPitch;

            ui_Manager.Propeller_Audio.Play ();

            StopCoroutine ("PropellerAudioVolumeAnim");

            StartCoroutine ("PropellerAudioVolumeAnim", propellerAudioAnim.maxVolume);
        }
    }

    /// <summary>
    /// Moves pitch linearly from its value at start to target over pitchAnimTargetTime seconds; the
    /// clock starts at one frame's deltaTime, so the first frame already moves. From 1 to 2 over 1
    /// second, pitch is near 1.5 about halfway through.
    /// </summary>
    IEnumerator SpeedAudioPitchAnim (float target) {

        float startPitch = ui_Manager.Speed_Audio.pitch;

        float currentTime = Time.deltaTime;

        while (currentTime < windAudioAnim.pitchAnimTargetTime) {
            float factor = currentTime / windAudioAnim.pitchAnimTargetTime;

            ui_Manager.Speed_Audio.pitch = Mathf.Lerp (startPitch, target, factor);

            yield return null;

            currentTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Same ramp shape for the wind volume over volumeAnimTargetTime.
    /// </summary>
    IEnumerator SpeedAudioVolumeAnim (float target) {

        float startVolume = ui_Manager.Speed_Audio.volume;

        float currentTime = Time.deltaTime;

        while (currentTime < windAudioAnim.volumeAnimTargetTime) {
            float factor = currentTime / windAudioAnim.volumeAnimTargetTime;

            ui_Manager.Speed_Audio.volume = Mathf.Lerp (startVolume, target, factor);

            yield return null;

            currentTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Same ramp shape for the propeller pitch with the propeller settings.
    /// </summary>
    IEnumerator PropellerAudioPitchAnim (float target) {

        float startPitch = ui_Manager.Propeller_Audio.pitch;

        float currentTime = Time.deltaTime;

        while (currentTime < propellerAudioAnim.pitchAnimTargetTime) {
            float factor = currentTime / propellerAudioAnim.pitchAnimTargetTime;

            ui_Manager.Propeller_Audio.pitch = Mathf.Lerp (startPitch, target, factor);

            yield return null;

            currentTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Same ramp shape for the propeller volume with the propeller settings.
    /// </summary>
    IEnumerator PropellerAudioVolumeAnim (float target) {

        float startVolume = ui_Manager.Propeller_Audio.volume;

        float currentTime = Time.deltaTime;

        while (currentTime < propellerAudioAnim.volumeAnimTargetTime) {
            float factor = currentTime / propellerAudioAnim.volumeAnimTargetTime;

            ui_Manager.Propeller_Audio.volume = Mathf.Lerp (startVolume, target, factor);

            yield return null;

            currentTime += Time.deltaTime;
        }
    }
}

/// <summary>
/// Limits and durations for one sound's ramps; a target time of 0 makes the ramp loop skip at once
/// and leave the value as it was.
/// </summary>
[System.Serializable]
public class AudioAnim {

    public float minVolume;

    [Header ("Pitch Anim")]
    public float pitchAnimTargetTime = 1f;
    public float maxPitch = 2f;
    public float minPitch = 1f;

    [Header ("Volume Anim")]
    public float volumeAnimTargetTime = 1f;
    public float maxVolume = .5f;
}
