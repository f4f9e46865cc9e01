/*
 * Keeps the camera at an offset behind a player transform received through
 * Ui_Manager.PlayerSetUp_Event. While a touch is held, it eases that offset maxDif units further
 * back along z, and it eases it back when the touch ends. LateUpdate picks the direction each
 * frame and starts AnimateDif, which interpolates usableDif; LateUpdate then applies usableDif.
 * The isAnimating flags start each direction's coroutine only once and stop the opposite one
 * first. Nothing runs until GameCanPlay is set.
 */
using UnityEngine;
using System.Collections;

public class CameraMovement : MonoBehaviour {

    public float maxDif;
    public float animTime;

    public bool GameCanPlay { get; set; }

    private Transform thisTrans;
    private Transform target;
    private Vector3 StartPosition;
    /// <summary>
    /// Rest offset from camera to player, measured in SetPlayer; usableDif is the offset actually
    /// applied and is what AnimateDif changes.
    /// </summary>
    private Vector3 dif;
    private Vector3 usableDif;
    private bool isAnimatingUp;
    private bool isAnimatingDown;
    private bool tapped;

    void Awake() {
        GameCanPlay = false;
        thisTrans = GetComponent<Transform>();
        StartPosition = thisTrans.position;
    }

    void OnEnable() {
        Ui_Manager.PlayerSetUp_Event += SetPlayer;
    }

    void OnDisable() {
        Ui_Manager.PlayerSetUp_Event -= SetPlayer;
    }

	void LateUpdate () {

        if (!GameCanPlay) return;

        if (Input.touchCount > 0) {
            if (Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled) {
                tapped = true;
            }
        }

        if (tapped && !isAnimatingUp) {
            tapped = false;
            isAnimatingUp = true;
            if (isAnimatingDown) {
                isAnimatingDown = false;
                StopCoroutine("AnimateDif");
            }
            // Subtracting Vector3.back adds maxDif to z: with dif (0,-3,10) and maxDif 5 the goal
            // is (0,-3,15), placing the camera 5 units further behind the player.
            StartCoroutine("AnimateDif", (dif - Vector3.back * maxDif));
        }

        else if (!tapped && !isAnimatingDown) {
            isAnimatingDown = true;
            if (isAnimatingUp) {
                isAnimatingUp = false;
                StopCoroutine("AnimateDif");
            }
            StartCoroutine("AnimateDif", dif);
        }

        tapped = false;

        thisTrans.position = target.position - usableDif;
	}

    IEnumerator AnimateDif(Vector3 target) {

        float currentTime = Time.deltaTime;
        Vector3 startDif = usableDif;

        while (currentTime < animTime) {
            float factor = currentTime / animTime;
            usableDif = Vector3.Lerp(startDif, target, factor);
            yield return null;
            currentTime += Time.deltaTime;
        }
    }

    public void StopAnimations() {
        StopAllCoroutines();
        isAnimatingUp = false;
        isAnimatingDown = false;
        tapped = false;
    }

    public void SetPlayer(Transform tempPlayer) {
        target = tempPlayer;
        dif = target.position - transform.position;
        usableDif = dif;
    }

    public void CameraReset() {
        usableDif = dif;
        thisTrans.position = StartPosition;
    }
}
