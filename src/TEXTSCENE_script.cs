/*
 * Runs a title screen on two separate real-time timers. The text timer alternates "SUPER" and
 * "HOT" overlays. The audio timer alternates matching clips and re-shows the click-to-start
 * prompt. A left click locks the cursor and loads the next scene in build order. Start must load
 * the clips and set both timestamps before Update compares against them.
 */
using UnityEngine;

public class TEXTSCENE_script : MonoBehaviour {

	/// <summary>
	/// Real time is used for both timestamps, so Time.timeScale changes do not slow the
	/// alternation.
	/// </summary>
	private float lastSwitch;
	private float audioLastSwitch;

	public float duration = 0.5f;
	public float audioDuration = 0.5f;


	/// <summary>
	/// When true, the next overlay shows "SUPER". It is flipped after each display so the words
	/// alternate.
	/// </summary>
	private bool super = true;
	private AudioClip SUPERclip;

	private bool audioSuper = true;
	private AudioClip HOTclip;

	/// <summary>
	/// The int Random.Range excludes its maximum, so this yields one of the first three enum values
	/// (0, 1 or 2).
	/// </summary>
	TextOverlayFonts getRandomFont() {
		return (TextOverlayFonts)Random.Range(0, 3);
	}


	// Use this for initialization
	void Start () {
		lastSwitch = Time.realtimeSinceStartup;
		audioLastSwitch = Time.realtimeSinceStartup;

		SUPERclip = Resources.Load ("SFX/Source Files/super2") as AudioClip;
		HOTclip = Resources.Load ("SFX/Source Files/hot2") as AudioClip;
	}
	
	// Update is called once per frame
	void Update () {
		// Each overlay lasts exactly duration, so a new word replaces the old one as it expires
		// (every 0.5 s by default).
		if(Time.realtimeSinceStartup - lastSwitch > duration ) {
			if(super) {
				TextOverlay.Display( new string[]{"SUPER"}, duration, TextOverlayFonts.RobotoThin, new Color(1f,1f,1f,1f), new Color(1f,1f,1f,1f), 1, 0f);
			}else{
				TextOverlay.Display( new string[]{"HOT"}, duration, TextOverlayFonts.RobotoBold, new Color(1f,1f,1f,1f), new Color(1f,1f,1f,1f), 1, 0f);
			}
			super = !super;
			lastSwitch = Time.realtimeSinceStartup;
		}


		//SOUND
		if(Time.realtimeSinceStartup - audioLastSwitch > audioDuration ) {
			TextOverlay.hitWithSound = false;
			if(audioSuper) {
				GetComponent("AudioSource").audio.PlayOneShot(SUPERclip,5);
			}else{
				GetComponent("AudioSource").audio.PlayOneShot(HOTclip,5);
			}
			audioSuper = !audioSuper;
			audioLastSwitch = Time.realtimeSinceStartup;
			InstructionsOverlay.Display("CLICK TO START", 2f, 0.3f, TextOverlayFonts.RobotoThin, new Color(1f, 1f, 1f, 1f), 0f, "startedGame");
		}

		// This tint is reapplied every frame after Display, so the white colours passed above show
		// as pale yellow at half alpha.
		TextOverlay.txt.color = new Color(1,1,0.4f, 0.5f);

		// Start game
		if(Input.GetMouseButton(0)) {
			if(! Screen.lockCursor) {
				Screen.lockCursor = true;
			}
			// loadedLevel + 1 is the scene after this one in the build list.
			Application.LoadLevel(Application.loadedLevel+1);
		}
	}
}
