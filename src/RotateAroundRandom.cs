/*
 * Spins the object about a random axis at a random speed and, while enabled, picks a new axis and
 * speed about once a second through ChangeAnimation_CR.
 */
using UnityEngine;
using System.Collections;

public class RotateAroundRandom : MonoBehaviour {

    private Transform thisTrans;
    public Space space;

    public float maxSpeed;
    public float minSpeed;
    private Vector3 tempAxis;
    private float tempSpeed;

    void Awake() {
        thisTrans = GetComponent<Transform>();
        SetTempAxis();
        SetTempSpeed();
    }

    void OnEnable() {
        ChangeAnimation();
    }

	void Update () {
        thisTrans.Rotate(tempAxis, tempSpeed * Time.deltaTime, space);
	}

    private void SetTempAxis() {
        // Each component lies in [0,1], so the axis always points into the non-negative octant.
        tempAxis = new Vector3(Random.value, Random.value, Random.value);
    }

    private void SetTempSpeed() {
        tempSpeed = Random.Range(minSpeed, maxSpeed);
    }

    private void ChangeAnimation() {
        // Stopping first keeps a single copy running; Unity stops a deactivated object's
        // coroutines, so each enable restarts it.
        StopCoroutine("ChangeAnimation_CR");
        StartCoroutine("ChangeAnimation_CR");
    }

    IEnumerator ChangeAnimation_CR() {

        float t = 0;
        float duration = 1f;

        while (true) {
            t += Time.deltaTime / duration;
            if (t > 1) {
                SetTempAxis();
                SetTempSpeed();
                t = 0;
            }
            yield return null;
        }

    }
}
