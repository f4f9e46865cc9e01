/*
 * Spins this object about one random entry of axis at a speed chosen in Init. When maxed is set,
 * the speed is maxSpeed scaled by 1 + maxSpeedMultiplier. When mined is set, it is minSpeed.
 * Otherwise a random speed is scaled by 1 + min(Score × speedMultiIncrPerScore,
 * maxSpeedMultiplier).
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {

    public Vector3[] axis;
    public Space space;

    public float minSpeed;
    public float maxSpeed;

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

    /// <summary>
    /// Before Init runs, tempSpeed is zero, so the object stays still.
    /// </summary>
    void Update() {
        thisTrans.Rotate(axis[randomIndex], tempSpeed * Time.deltaTime, space);
    }

    public void Init() {

        randomIndex = Random.Range(0, axis.Length);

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
    }

    private float GetMultiplier() {
        if (uimanager == null) return 0;

        float tempMultiplier = uimanager.Score * speedMultiIncrPerScore;

        if (tempMultiplier > maxSpeedMultiplier) {
            tempMultiplier = maxSpeedMultiplier;
        }

        return tempMultiplier;
    }
}
