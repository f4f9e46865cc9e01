/*
 * Spins the object about one randomly chosen entry of axis, at a random speed between minSpeed and
 * maxSpeed degrees per second, re-rolled each time the object is enabled.
 */
using UnityEngine;

public class Consumable : MonoBehaviour {

    public Vector3[] axis;
    public Space space;

    public float minSpeed;
    public float maxSpeed;

    private Ui_Manager uimanager;

    private Transform thisTrans;
    private float tempSpeed;
    private int randomIndex;

    void Awake() {
        uimanager = GameObject.FindGameObjectWithTag("Ui_Manager").GetComponent<Ui_Manager>();
        thisTrans = GetComponent<Transform>();
    }

    void Start() {
        Init();
    }

    void OnEnable() {
        Init();
    }

	void Update () {
        thisTrans.Rotate(axis[randomIndex], tempSpeed * Time.deltaTime, space);
	}

    private void Init() {
        // Random.Range with int arguments excludes the upper bound, so the index stays inside
        // axis.
        randomIndex = Random.Range(0, axis.Length);
        tempSpeed = Random.Range(minSpeed, maxSpeed);
    }
}
