/*
 * Tutorial camera that follows an inspector-assigned target at the offset measured in Start. It
 * pulls maxDif units further back along z while the target's PlayerMovement_Tutorial reports
 * isAccel, and eases forward again when isAccel clears. LateUpdate starts the matching AnimateDif
 * coroutine once per change, stopping the opposite one, and applies usableDif every frame.
 */
using UnityEngine;
using System.Collections;

public class CameraMovement_Tutorial : MonoBehaviour {

    [Header("Values")]
    public float maxDif;
    public float animTime;

    [Header("Tutorial")]
    public Transform target;

    private Transform thisTrans;
    private Vector3 dif;
    private Vector3 usableDif;
    private PlayerMovement_Tutorial pm;
    private bool isAnimatingUp;
    private bool isAnimatingDown;

    void Awake() {
        thisTrans = GetComponent<Transform>();
        // target must already be assigned in the inspector here, because its
        // PlayerMovement_Tutorial is fetched during Awake.
        pm = target.GetComponent<PlayerMovement_Tutorial>();
    }

    void Start() {
        dif = target.position - thisTrans.position;
        usableDif = dif;
    }

	void LateUpdate () {

        if (pm.isAccel && !isAnimatingUp) {

            isAnimatingUp = true;
            if (isAnimatingDown) {
                isAnimatingDown = false;
                StopCoroutine("AnimateDif");
            }
            StartCoroutine("AnimateDif", (dif - Vector3.back * maxDif));
        }
            
        else if (!pm.isAccel && !isAnimatingDown) {

            isAnimatingDown = true;
            if (isAnimatingUp) {
                isAnimatingUp = false;
                StopCoroutine("AnimateDif");
            }
            StartCoroutine("AnimateDif", dif);
        }

        thisTrans.position = target.position - usableDif;
	}

    IEnumerator AnimateDif(Vector3 target) {

        // Interpolation begins from wherever usableDif is now, so a direction change mid-animation
        // continues smoothly instead of jumping.
        float currentTime = Time.deltaTime;
        Vector3 startDif = usableDif;

        while (currentTime < animTime) {
            float factor = currentTime / animTime;
            usableDif = Vector3.Lerp(startDif, target, factor);
            yield return null;
            currentTime += Time.deltaTime;
        }
    }
}
