/*
 * Disables this object's parent when its trigger touches the one object found by the DeActivator
 * tag at Awake.
 */
using UnityEngine;

public class ObstacleChunkDeActivation : MonoBehaviour {

    GameObject parentGO;
    GameObject deActivator;

    void Awake () {
        parentGO = transform.parent.gameObject;
        deActivator = GameObject.FindWithTag ("DeActivator");
    }

    void OnTriggerEnter (Collider other) {
        if (other.gameObject == deActivator) {
            parentGO.SetActive (false);
        }
    }
}
