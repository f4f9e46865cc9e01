/*
 * Calls Level_Manager.LevelChunkActivation whenever a collider tagged Player enters this trigger;
 * the manager is found by its tag in Awake.
 */
using UnityEngine;

public class LevelChunkActivation : MonoBehaviour {

    private Level_Manager level_Manager;

    void Awake() {
        level_Manager = GameObject.FindWithTag("Level_Manager").GetComponent<Level_Manager>();
    }

	void OnTriggerEnter (Collider other) {
	    if (other.gameObject.tag == "Player") {
            level_Manager.LevelChunkActivation();
        }
	}
}
