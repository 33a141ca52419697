using UnityEngine;

public class CloudLight : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame.
	void Update () {
		// Drifts 3.1 units/s on x and 5.4 units/s on z in local space, independent of frame rate.
		transform.Translate(3.1f * Time.deltaTime, 0, 5.4f * Time.deltaTime);
	}
}
