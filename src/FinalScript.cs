/*
 * When the player enters the trigger, starts the movie, hides the main camera, whitens the screen,
 * flashes a hard glow, saves Ziomboy's position and zeroes the player's gravity. Once delay
 * seconds of real time pass, Update clears LevelEnder.isEndLevel, returns Ziomboy to the saved
 * position, shows blackness and resets the flicker.
 */
using UnityEngine;

public class FinalScript : MonoBehaviour {

	public MovieTrigger movie;
	 
	void Start () {
		
	}

	private float timeStarted;
	private bool running;
	public float delay;
	
	// Update is called once per frame
	void Update () {
		// running is never cleared, so after the delay these steps run again every frame.
		if(running && Time.realtimeSinceStartup - timeStarted > delay) {	
			GameObject.Find("ScriptsPlace").GetComponent<LevelEnder>().isEndLevel = false;
			GameObject.Find("Ziomboy").transform.position = storedPosition;
			TextOverlay.ShowBlackness(true);
			GeneralFlicker.THIS.Reset();

		}
	}

	private Vector3 storedPosition;

	void OnTriggerEnter(Collider col) {
		if(col.gameObject.tag == "Player") {

			movie.Activate();
			running = true;
			timeStarted = Time.realtimeSinceStartup;
			GameObject.Find("Main Camera").camera.enabled = false;
			GameObject.Find("Screen").renderer.material.color = new Color(1, 1, 1, 1);
			TextOverlay.Display(new string[] {"" }, .5f, TextOverlayFonts.RobotoThin, new Color(1, 1f, 1f, 1));
			GlowHitter.HitHard();
			storedPosition = GameObject.Find ("Ziomboy").transform.position;
			GameObject.FindWithTag ("Player").GetComponent<CharacterMotor> ().movement.gravity = 0;

		}
	}
}
