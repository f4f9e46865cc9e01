/*
 * Slides this object along z so it trails the player by the gap measured when the player is set,
 * while x and y stay at their starting values; DeactivatorReset returns it to its start position.
 */
using UnityEngine;

public class DeActivator_Follow : MonoBehaviour {

    private Transform thisTransform;
    private Transform playerTransform;
    private Vector3 StartPosition;
    private float zDiff;

    void Awake() {
        thisTransform = transform;
        StartPosition = thisTransform.position;
    }

    void OnEnable() {
        Ui_Manager.PlayerSetUp_Event += SetPlayer;
    }

    void OnDisable() {
        Ui_Manager.PlayerSetUp_Event -= SetPlayer;
    }

    void LateUpdate() {
        Vector3 playerPos = playerTransform.position;
        thisTransform.position = new Vector3(StartPosition.x, StartPosition.y, playerPos.z - zDiff);
    }

    public void DeactivatorReset() {
        thisTransform.position = StartPosition;
    }

    public void SetPlayer(Transform tempPlayer) {
        playerTransform = tempPlayer;
        // Positive when the player is ahead on z; LateUpdate subtracts it from the player's
        // current z.
        zDiff = playerTransform.position.z - thisTransform.position.z;
    }
}
