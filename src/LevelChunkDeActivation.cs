/*
 * Deactivates the parent object when the object tagged DeActivator, looked up once in Awake,
 * enters this trigger; other colliders are ignored.
 */
using UnityEngine;

public class LevelChunkDeActivation : MonoBehaviour {

    GameObject parentGO;
    GameObject deActivator;

    void Awake() {
        parentGO = transform.parent.gameObject;
        deActivator = GameObject.FindWithTag("DeActivator");
    }

	void OnTriggerEnter (Collider other) {
	    if (other.gameObject == deActivator) {
            parentGO.SetActive(false);
        }
	}
}
