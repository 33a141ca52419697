/*
 * On its first Update, centers the instructions overlay, shows a three-line end message and tints
 * the text overlay. After that, every left click locks the cursor if it is unlocked and opens a
 * web page.
 */
using UnityEngine;

public class ENDSCENE_script : MonoBehaviour {

    TextOverlayFonts getRandomFont() {
        // Integer Random.Range excludes its upper bound, so this casts 0, 1 or 2 to the font enum.
        return (TextOverlayFonts)Random.Range(0, 3);
    }

    float lastSwitch;
    float audioLastSwitch;
    public float duration = 2;
    public float audioDuration = 2;

    bool super = true;
    bool audioSuper = true;
    AudioClip SUPERclip;
    AudioClip HOTclip;

	void Awake () {
	
	}

    void Start() {
		lastSwitch = Time.realtimeSinceStartup;
        audioLastSwitch = Time.realtimeSinceStartup;

        // Resources.Load returns null for a missing path, and the as cast then leaves the clip
        // null.
        SUPERclip = Resources.Load("SFX/Source Files/super2") as AudioClip;
        HOTclip = Resources.Load("SFX/Source Files/hot2") as AudioClip;
    }

    bool started;

    void Update() {
		// The started flag keeps this overlay setup to a single frame.
		if(!started) {
			InstructionsOverlay.txt.anchor = TextAnchor.MiddleCenter;
			InstructionsOverlay.Display("HUNGRY FOR MORE?\nBACK SUPERHOT ON KICKSTARTER NOW\nCLICK TO GO TO THE CAMPAIGN", 2, 0.3f, TextOverlayFonts.RobotoThin, new Color(1, 1, 1, 1), 0, string.Empty);
			InstructionsOverlay.txt.transform.position = new Vector3(.5f, .5f, 0);
			started = true;

			TextOverlay.txt.color = new Color(1f, 1f, 0.4f, 0.5f);
		}

		// GetMouseButtonDown is true only on the press frame, so each click opens the page once.
		if(Input.GetMouseButtonDown(0)) {
			if(!Screen.lockCursor) {
				Screen.lockCursor = true;
			}
			Application.OpenURL("https://crowdfunding.example/projects/campaign");
		}
    }
}
