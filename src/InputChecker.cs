using UnityEngine;

public class InputChecker : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

		// Any non-zero movement axis counts, and the flag is set again on every such frame.
		Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		if(move != Vector3.zero) { // player already knows movement on the ground, hide the instruction about moving on the ground	
			InstructionsOverlay.SetPlayerKnowledge("knowsWSAD", true);		
		}
	}
}
