/*
 * While P is held, a second key pressed on that frame either toggles the PlayerHitByBullet flag on
 * HITBOX (G) or loads scene 0 to 6 (number keys), each with an overlay message. Scene loads go
 * through RestartLevel, which first clears the static nav point and enemy lists.
 */
using UnityEngine;

public class MasterDebug : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(Input.GetKey(KeyCode.P)) {
			// GetKeyDown is true only on the press frame, so holding G toggles once.
			if(Input.GetKeyDown(KeyCode.G)) {
				GameObject hitbox = GameObject.Find ("HITBOX");
				if(hitbox) {
					hitbox.GetComponent<PlayerHitByBullet>().isAFuckingGod = !hitbox.GetComponent<PlayerHitByBullet>().isAFuckingGod;
					TextOverlay.Display("GodMode: " +  (hitbox.GetComponent<PlayerHitByBullet>().isAFuckingGod ? "ON" : "OFF"));
				}
			}else if(Input.GetKeyDown(KeyCode.Alpha0)) {
				TextOverlay.Display("Reloading the game...");
				RestartLevel(0);
				// Only the scene 0 reload also replaces the knowledge base with an empty
				// dictionary, dropping every key recorded so far.
				InstructionsOverlay.PlayerKnowledgeBase = new System.Collections.Generic.Dictionary<string, bool>();
			}else if(Input.GetKeyDown(KeyCode.Alpha1)) {
				TextOverlay.Display("Loading the first level...");
				RestartLevel(1);
			}else if(Input.GetKeyDown(KeyCode.Alpha2)) {
				TextOverlay.Display("Loading the bar...");
				RestartLevel(2);
			}else if(Input.GetKeyDown(KeyCode.Alpha3)) {
				TextOverlay.Display("Loading the corridor...");
				RestartLevel(3);
			}else if(Input.GetKeyDown(KeyCode.Alpha4)) {
				TextOverlay.Display("Loading the art lobby...");
				RestartLevel(4);
			}else if(Input.GetKeyDown(KeyCode.Alpha5)) {
				TextOverlay.Display("Loading the CEO apartment...");
				RestartLevel(5);
			}else if(Input.GetKeyDown(KeyCode.Alpha6)) {
				TextOverlay.Display("Loading the final scene...");
				RestartLevel(6);
			}
		}
	}

	private void RestartLevel(int level)
	{
		// These static lists persist across LoadLevel, so they are emptied before the new scene
		// fills them.
		NavManager.NavPoints.Clear();
		MobManager.Enemies.Clear();
		Application.LoadLevel(level);
	}
}
