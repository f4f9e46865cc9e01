/*
 * Pulses one axis of the object's local scale between minScale and maxScale at a constant rate.
 * Init sets tempSpeed from Ui_Manager's maxed and mined flags and its Score, in the same way as
 * RotateAround, and then starts Animation. Animation grows the scale to maxScale, shrinks it to
 * minScale and repeats forever.
 */
using UnityEngine;
using System.Collections;

public class Scaler : MonoBehaviour {

    public Axis axis;
    public Space space;

    public float minSpeed;
    public float maxSpeed;

    public float minScale;
    public float maxScale;

    public float maxSpeedMultiplier;
    public float speedMultiIncrPerScore;

    private Ui_Manager uimanager;

    private Transform thisTrans;
    private float tempSpeed;
    private int randomIndex;

    void Awake() {
        uimanager = GameObject.FindGameObjectWithTag("Ui_Manager").GetComponent<Ui_Manager>();
        thisTrans = GetComponent<Transform>();
    }

    public void Init() {
        if (uimanager.maxed) {
            tempSpeed = maxSpeed;
            tempSpeed += tempSpeed * maxSpeedMultiplier;
        }
        else if (uimanager.mined) {
            tempSpeed = minSpeed;
        }
        else {
            tempSpeed = Random.Range(minSpeed, maxSpeed);
            tempSpeed += tempSpeed * GetMultiplier();
        }
        StartCoroutine("Animation");
    }

    private float GetMultiplier() {
        if (uimanager == null) return 0;

        float tempMultiplier = uimanager.Score * speedMultiIncrPerScore;

        if (tempMultiplier > maxSpeedMultiplier) {
            tempMultiplier = maxSpeedMultiplier;
        }

        return tempMultiplier;
    }

    /// <summary>
    /// Reads the scale component selected by axis; any value other than X or Y uses z, and without
    /// a cached transform minScale is returned.
    /// </summary>
    private float GetScale() {
        if (thisTrans == null) {
            return minScale;
        }
        else if (axis == Axis.X) {
            return thisTrans.localScale.x;
        }
        else if (axis == Axis.Y) {
            return thisTrans.localScale.y;
        }
        else {
            return thisTrans.localScale.z;
        }
    }

    private void SetScale(float scale) {
        if (axis == Axis.X) {
            thisTrans.localScale = new Vector3(scale, thisTrans.localScale.y, thisTrans.localScale.z);
        }
        else if (axis == Axis.Y) {
            thisTrans.localScale = new Vector3(thisTrans.localScale.x, scale, thisTrans.localScale.z);
        }
        else {
            thisTrans.localScale = new Vector3(thisTrans.localScale.x, thisTrans.localScale.y, scale);
        }
    }
    
    IEnumerator Animation() {

        // Starts from the current scale, so an object already above maxScale skips growing and
        // shrinks first.
        float currentScale = GetScale();

        while (true) {

            float targetScale = maxScale;
            while (currentScale < targetScale) {
                // Yielding first means the first change happens on the frame after Init.
                yield return null;
                // MoveTowards never overshoots, so the loop ends exactly on targetScale; with
                // minScale 1, maxScale 3 and speed 2, each half of the cycle takes 1 second.
                currentScale = Mathf.MoveTowards(currentScale, targetScale, tempSpeed * Time.deltaTime);
                SetScale(currentScale);
            }

            targetScale = minScale;
            while (currentScale > targetScale) {
                yield return null;
                currentScale = Mathf.MoveTowards(currentScale, targetScale, tempSpeed * Time.deltaTime);
                SetScale(currentScale);
            }
        }
    }
}
