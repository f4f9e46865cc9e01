/*
 * Whenever any collider leaves this trigger, moves the parent 300 units forward along z.
 */
using UnityEngine;

public class LevelChunkTeleport : MonoBehaviour {

    Transform parentGO;

    void Awake() {
        parentGO = transform.parent;
    }

	void OnTriggerExit(Collider other) {
        parentGO.position += new Vector3(0, 0, 300);
	}
}
