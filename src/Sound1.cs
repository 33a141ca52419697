using UnityEngine;

/// <summary>
/// Copies the position and rotation of the object named "Ziomboy" each frame, looking it up by name
/// eight times.
/// </summary>
public class Sound1 : MonoBehaviour {

	void Start () {

	}
	
	void Update () {
		// Throws if no object named "Ziomboy" exists.
		gameObject.transform.position = new Vector3(GameObject.Find("Ziomboy").transform.position.x, GameObject.Find("Ziomboy").transform.position.y, GameObject.Find("Ziomboy").transform.position.z);
		gameObject.transform.rotation = new Quaternion(GameObject.Find("Ziomboy").transform.rotation.x, GameObject.Find("Ziomboy").transform.rotation.y, GameObject.Find("Ziomboy").transform.rotation.z, GameObject.Find("Ziomboy").transform.rotation.w);
	}
}
