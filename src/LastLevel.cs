/*
 * Clears the static CEO-killed flag at Start. Half a second of real time after the assigned enemy
 * dies, it sets the flag, drops the enemy reference and turns on the global flicker.
 */
using UnityEngine;

public class LastLevel : MonoBehaviour {

	public static bool CEOkilled = false;

	public Enemy CEO;

	void Start () {
		CEOkilled = false;
	}

	private float LastFrame;
	private float Delay = 0.5f;
	
	// Update is called once per frame
	void Update () {
		if(CEO != null) {
			if(CEO.CurrentState == Enemy.AiState.Dead) {

				Delay -= Time.realtimeSinceStartup - LastFrame;
				if(Delay < 0) {
					CEOkilled = true;
					CEO = null;
					GeneralFlicker.ENABLED = true;
				}
			}

			LastFrame = Time.realtimeSinceStartup;
		}
	}
}
