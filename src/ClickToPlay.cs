using UnityEngine;

public class ClickToPlay : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// The scene "New First" must be included in the build.
		if (Input.GetButtonDown("Fire1")) {
			Application.LoadLevel("New First");
		}
		
	}
}
