/*
 * Switches every object in DesignProps back on each time this component is enabled.
 */
using UnityEngine;

public class EnableDesignProps : MonoBehaviour {

    public GameObject[] DesignProps;

    void OnEnable() {
        EnableAllProps();
    }

    private void EnableAllProps() {
        for (int i = 0; i < DesignProps.Length; i++) {
            DesignProps[i].SetActive(true);
        }
    }
}
