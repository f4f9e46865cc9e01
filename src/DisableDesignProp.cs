/*
 * Deactivates any object on layer 9 that enters this trigger.
 */
using UnityEngine;

public class DisableDesignProp : MonoBehaviour {

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == 9) {
            other.gameObject.SetActive(false);
        }
    }
}
