/*
 * Once the assigned enemy is dead, counts down 1.5 s of real time and then activates the movie
 * trigger a single time.
 */
using UnityEngine;

public class KilledCEOScript : MonoBehaviour {

	public Enemy CEO;
	public MovieTrigger trigger;

	private bool moviePlayed;

	private float LastFrame;

	void Start () {
	}

	private float movieDelay = 1.5f;
	
	// Update is called once per frame
	void Update () {
		if(!moviePlayed && CEO != null && CEO.CurrentState == Enemy.AiState.Dead) {
			movieDelay -= Time.realtimeSinceStartup - LastFrame;
			if(movieDelay < 0) {
				trigger.Activate();
				moviePlayed = true;
			}
		}
		// Updated every frame, so the countdown subtracts only the time since the previous frame.
		LastFrame = Time.realtimeSinceStartup;
	}
}
