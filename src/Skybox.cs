using UnityEngine;

public class Skybox : MonoBehaviour {

	public float scrollSpeed = 0.5f;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Offset grows without bound; repeat wrap keeps the texture tiling.
		float offset = Time.time * scrollSpeed;
		// Accessing renderer.material creates a per-object material instance.
		renderer.material.mainTextureOffset = new Vector2 (0,offset);
		renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
	}
}
