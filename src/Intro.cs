/*
 * Centres a logo and hides it for good at the first left click or W key press.
 */
using UnityEngine;

public class Intro : MonoBehaviour {

	public GUITexture Logo;

	public AudioClip Sound1, Sound2;

	private bool afterIntro = false;
	private bool startedIntro = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (afterIntro) return;

		if (!startedIntro)
		{
			// Offsets by the full width and height, so the logo's right and top edges meet at the
			// screen centre.
			Logo.pixelInset = new Rect(Screen.width/2 - Logo.pixelInset.width,Screen.height/2 - Logo.pixelInset.height,Logo.pixelInset.width,Logo.pixelInset.height);
			startedIntro = true;
		}

		if (Input.GetMouseButtonDown(0) || Input.GetKey(KeyCode.W))
		{
			Logo.enabled = false;
			afterIntro = true;
		}
	}
}
