using UnityEngine;

public class asfasf : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Very long duration gives a slow, near-continuous spin.
		iTween.RotateBy(gameObject, new Vector3(500f, 50f, 100f), 5000f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
