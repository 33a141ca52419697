using UnityEngine;

/// <summary>
/// Keeps this object on the "Ziomboy" object's position and rotation each frame; every component is
/// looked up by name, eight lookups per frame.
/// </summary>
public class Sound2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.position = new Vector3(GameObject.Find("Ziomboy").transform.position.x, GameObject.Find("Ziomboy").transform.position.y, GameObject.Find("Ziomboy").transform.position.z);
		gameObject.transform.rotation = new Quaternion(GameObject.Find("Ziomboy").transform.rotation.x, GameObject.Find("Ziomboy").transform.rotation.y, GameObject.Find("Ziomboy").transform.rotation.z, GameObject.Find("Ziomboy").transform.rotation.w);
	}
}
