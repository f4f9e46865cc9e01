/*
 * Spins the object at a random speed between minSpeed and maxSpeed about the X, Y or Z unit axis
 * picked by axis; the axis is resolved once in Awake and the speed is re-rolled on every enable.
 */
using UnityEngine;

public class RotateAroundAxis : MonoBehaviour {

    public Axis axis;
    public Space space;

    public float minSpeed;
    public float maxSpeed;

    private Transform thisTrans;
    private Vector3 tempAxis;
    private float tempSpeed;

    void Awake() {
        thisTrans = GetComponent<Transform>();
        SetTempAxis();
    }

    void OnEnable() {
        SetTempSpeed();
    }

	void Update () {
        thisTrans.Rotate(tempAxis, tempSpeed * Time.deltaTime, space);
	}

    private void SetTempAxis() {
        if (axis == Axis.X ) {
            tempAxis = new Vector3(1, 0, 0);
        }
        else if (axis == Axis.Y) {
            tempAxis = new Vector3(0, 1, 0);
        }
        else if (axis == Axis.Z) {
            tempAxis = new Vector3(0, 0, 1);
        }
    }

    private void SetTempSpeed() {
        tempSpeed = Random.Range(minSpeed, maxSpeed);
    }
}
