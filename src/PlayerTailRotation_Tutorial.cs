/*
 * Turns each tail by axis × speed × PlayerMovement_Tutorial.usableSpeed per second; with no Space
 * given, Transform.Rotate uses the tail's local space.
 */
using UnityEngine;

public class PlayerTailRotation_Tutorial : MonoBehaviour {

    public CustomTail[] tails;

    private PlayerMovement_Tutorial pm;

    void Awake() {
        pm = GetComponent<PlayerMovement_Tutorial>();
    }

    void Update() {

        for (int i = 0; i < tails.Length; i++) {

            tails[i].trans.Rotate(tails[i].axis * pm.usableSpeed * tails[i].speed * Time.deltaTime);
        }
    }

    [System.Serializable]
    public class CustomTail {
        public Transform trans;
        public Vector3 axis;
        public float speed;
    }
}
