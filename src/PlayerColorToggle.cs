/*
 * Adds up the distance the player covers, from PlayerMovement.usableSpeed. Each time the total
 * exceeds maxSum, it resets the total to zero and shifts the materials one step along children, so
 * each colour moves to the previous child.
 */
using UnityEngine;

public class PlayerColorToggle : MonoBehaviour {

    public GameObject[] children;
    public float maxSum;

    private PlayerMovement pm;
    private Renderer[] renderers;

    private float sum;

    void Awake() {
        pm = GetComponent<PlayerMovement>();
        renderers = new Renderer[children.Length];

        for (int i = 0; i < children.Length; i++) {
            renderers[i] = children[i].GetComponent<Renderer>();
        }
    }

	void Update () {
        sum += pm.usableSpeed * Time.deltaTime;
        if (sum > maxSum) {
            sum = 0;
            Toggle();
        }
	}

    private void Toggle() {

        int tempIndex;
        Material tempMat = renderers[0].material;

        // With three children holding A, B and C the result is B, C, A: each child takes its
        // neighbour's material and the last takes the first one saved above.
        for (int i = 0; i < children.Length - 1; i++) {
            tempIndex = (i + 1) % renderers.Length;
            renderers[i].material = renderers[tempIndex].material;
        }

        renderers[children.Length - 1].material = tempMat;

    }
}
