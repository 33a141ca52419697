using UnityEngine;

/// <summary>
/// Copies the position and rotation of the object named "Ziomboy" each frame.
/// </summary>
public class Sound1 : MonoBehaviour {

	void Start () {

	}
	
	void Update () {
		// Throws if no object named "Ziomboy" exists.
		gameObject.transform.position = GameObject.Find("Ziomboy").transform.position;
		gameObject.transform.rotation = GameObject.Find("Ziomboy").transform.rotation;
	}
}
