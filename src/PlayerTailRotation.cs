/*
 * Every frame turns each tail by axis × speed × the player's usableSpeed degrees per second in
 * that tail's chosen space, so the tails stop when the player stops.
 */
using UnityEngine;

public class PlayerTailRotation : MonoBehaviour {

    public CustomTail[] tails;

    private PlayerMovement pm;

    void Awake() {
        pm = GetComponent<PlayerMovement>();
    }

    void Update() {

        for (int i = 0; i < tails.Length; i++) {

            tails[i].trans.Rotate(tails[i].axis * pm.usableSpeed * tails[i].speed * Time.deltaTime, tails[i].space);
        }
    }

    [System.Serializable]
    public class CustomTail {
        public Transform trans;
        public Space space;
        public Vector3 axis;
        public float speed;
    }
}
