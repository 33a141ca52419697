using UnityEngine;

/// <summary>
/// Keeps this object on the "Ziomboy" object's position and rotation each frame.
/// </summary>
public class Sound2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.position = GameObject.Find("Ziomboy").transform.position;
		gameObject.transform.rotation = GameObject.Find("Ziomboy").transform.rotation;
	}
}
