/*
 * When enabled, waits one frame and then initialises the first assigned of its four motion
 * components, checked in the order rotateAround, parentRotateChildren, scaler, positioner; only
 * that one gets Init.
 */
using UnityEngine;
using System.Collections;

public class ObstacleParent : MonoBehaviour {

    public RotateAround rotateAround;
    public ParentRotateChildren parentRotateChildren;
    public Scaler scaler;
    public Positioner positioner;

    void OnEnable() {
        StartCoroutine("Init");
    }

    IEnumerator Init() {
        yield return null;
        if (rotateAround != null) {
            rotateAround.Init();
        }
        else if (parentRotateChildren != null) {
            parentRotateChildren.Init();
        }
        else if (scaler != null) {
            scaler.Init();
        }
        else if (positioner != null) {
            positioner.Init();
        }
    }
}
