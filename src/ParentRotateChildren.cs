/*
 * Spins every transform in children about one random entry of axis, optionally alternating
 * direction between neighbours. The speed is fixed by Init from Ui_Manager's maxed and mined flags
 * and its Score. Until Init runs, tempSpeed is zero, so nothing turns.
 */
using UnityEngine;

public class ParentRotateChildren : MonoBehaviour {

    public Transform[] children;
    public bool oppositeDirection;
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
    private int usableAxisDirection;

    void Awake() {
        uimanager = GameObject.FindGameObjectWithTag("Ui_Manager").GetComponent<Ui_Manager>();
        thisTrans = GetComponent<Transform>();
    }

    void Update() {
        usableAxisDirection = 1;
        for (int i = 0; i < children.Length; i++) {
            children[i].Rotate(axis[randomIndex] * usableAxisDirection, tempSpeed * Time.deltaTime, space);
            if (oppositeDirection) {
                // Flips the sign after every child, so with oppositeDirection neighbouring
                // children spin opposite ways; each frame starts again from the first child's sign.
                usableAxisDirection *= -1;
            }
        }
    }

    public void Init() {
        usableAxisDirection = 1;
        randomIndex = Random.Range(0, axis.Length);
        // maxed takes priority over mined; with maxSpeed 100 and maxSpeedMultiplier 2 the speed
        // becomes 100 + 200 = 300.
        if (uimanager.maxed) {
            tempSpeed = maxSpeed;
            tempSpeed += tempSpeed * maxSpeedMultiplier;
        }
        else if (uimanager.mined) {
            tempSpeed = minSpeed;
        }
        else {
            tempSpeed = Random.Range(minSpeed, maxSpeed);
            // Example: a roll of 80 with Score 25 and speedMultiIncrPerScore 0.04 gives multiplier
            // 1, below the cap, so the speed is 160.
            tempSpeed += tempSpeed * GetMultiplier();
        }
    }

    private float GetMultiplier() {
        // Without a Ui_Manager the rolled speed is left unscaled.
        if (uimanager == null) return 0;

        float tempMultiplier = uimanager.Score * speedMultiIncrPerScore;

        if (tempMultiplier > maxSpeedMultiplier) {
            tempMultiplier = maxSpeedMultiplier;
        }

        return tempMultiplier;
    }
}
