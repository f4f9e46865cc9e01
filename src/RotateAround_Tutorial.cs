/*
 * Tutorial obstacle whose rotation is tied to how close target has come. While target's z is more
 * than distanceToStop below this object's, the angle is set directly from the fraction of the
 * starting distance covered. After that, the object spins freely at rotateSpeed degrees per
 * second. Reset zeroes the rotation, makes box1 and box2 transparent and fades them back in over
 * fadeTime.
 */
using UnityEngine;
using System.Collections;

public class RotateAround_Tutorial : MonoBehaviour {

    public Vector3[] axis;
    public Space space;

    [Header("Fade")]
    public MeshRenderer box1;
    public MeshRenderer box2;
    public float fadeTime;

    public Transform target;

    private Transform thisTrans;

    private int randomIndex;

    private float distance;
    private float distanceTraveled;
    private float perc;

    private Color color;

    public float distanceToStop = 25f;
    private float rotations = 1.8f;
    private float rotateSpeed = 100f;

    void Awake() {
        thisTrans = GetComponent<Transform>();
        color = box1.material.color;
        randomIndex = Random.Range(0, axis.Length);
    }

    void Start() {
        distance = Vector3.Distance(thisTrans.position, target.position);
    }
    
    void Update () {
        if (target.position.z < thisTrans.position.z - distanceToStop) {

            distanceTraveled = distance - Vector3.Distance(thisTrans.position, target.position);
            perc = distanceTraveled / distance;
            // With a starting distance of 100 and a current one of 60, perc is 0.4 and the angle
            // is 0.4 × 1.8 × 360 = 259.2 degrees about the chosen axis.
            thisTrans.rotation = Quaternion.Euler(axis[randomIndex] * rotations * 360f * perc);
        }
        else {
            thisTrans.Rotate(axis[randomIndex], rotateSpeed * Time.deltaTime, space);
        }

	}

    public void Reset() {
        transform.rotation = Quaternion.identity;
        box1.material.color = new Color(color.r, color.g, color.b, 0);
        box2.material.color = new Color(color.r, color.g, color.b, 0);
        StartCoroutine("FadeIn");
    }

    IEnumerator FadeIn() {

        float currentTime = Time.deltaTime;
        while (currentTime < fadeTime) {
            float factor = currentTime / fadeTime;
            float alpha = Mathf.Lerp(0, 1, factor);
            box1.material.color = new Color(color.r, color.g, color.b, alpha);
            box2.material.color = box1.material.color;
            yield return null;
            currentTime += Time.deltaTime;
        }
    }
}
