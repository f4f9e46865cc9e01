/*
 * Moves an obstacle back and forth along one randomly chosen offset from distance. Init restores x
 * and y to the position recorded in Awake, sets the speed from Ui_Manager's flags and Score, and
 * starts the endless Animation coroutine. The obstacle travels out, waits waitTime at the far end
 * and returns, with no pause at the near end.
 */
using UnityEngine;
using System.Collections;

public class Positioner : MonoBehaviour {

    public Vector3[] distance;
    public Space space;
    public float minSpeed;
    public float maxSpeed;
    public float waitTime;

    private Ui_Manager uimanager;
    private Vector3 currentDistance;
    private Transform thisTrans;
    private Vector3 startPos;

    private float tempSpeed;
    private int randomIndex;

    public float maxSpeedMultiplier = 2f;
    /// <summary>
    /// With these defaults the multiplier reaches its cap at Score 50, where 50 × 0.04 = 2 triples
    /// the rolled speed.
    /// </summary>
    public float speedMultiIncrPerScore = 0.04f;

    void Awake() {
        uimanager = GameObject.FindGameObjectWithTag("Ui_Manager").GetComponent<Ui_Manager>();
        thisTrans = GetComponent<Transform>();
        startPos = thisTrans.position;
    }

    public void Init() {

        // z is kept at its current value, so only the lateral start position is restored.
        thisTrans.position = new Vector3(startPos.x, startPos.y, thisTrans.position.z);
        currentDistance = distance[Random.Range(0, distance.Length)];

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
    
    IEnumerator Animation() {

        // This local startPos is the position after Init's reset and hides the field of the same
        // name.
        Vector3 startPos = thisTrans.position;
        Vector3 targetPos = thisTrans.position + currentDistance;
        float distance = Vector3.Distance(startPos, targetPos);
        // Travel time per leg: an offset of (4,0,0) at speed 2 takes 2 seconds each way.
        float targetTime = distance / tempSpeed;

        while (true) {

            float currentTime = Time.deltaTime;
            while (currentTime < targetTime) {
                float factor = currentTime / targetTime;
                thisTrans.position = Vector3.Lerp(startPos, targetPos, factor);
                yield return null;
                currentTime += Time.deltaTime;
            }

            yield return new WaitForSeconds(waitTime);

            currentTime = Time.deltaTime;
            while (currentTime < targetTime) {
                float factor = currentTime / targetTime;
                thisTrans.position = Vector3.Lerp(targetPos, startPos, factor);
                yield return null;
                currentTime += Time.deltaTime;
            }
        }
    }
}
