using UnityEngine;

/// <summary>
/// One-shot trigger: shows its words when the player enters, then destroys itself.
/// </summary>
public class TextTrigger : MonoBehaviour {
	
	
	public bool activateSpecialEffects;
	public string[] words;
	public float duration = 0.2f;

	public TextOverlayFonts font = TextOverlayFonts.RobotoThin;

	public Color colorA = new Color(1,1,1,1);
	public Color colorB = new Color(0,0,0,1);
	public int colorSwitchCount = 3;
	public float shakeOffset = 2;
	

	public bool ACTIVE = true;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}



	void OnTriggerEnter(Collider col) {
		// trigger the text when a player walks by
		if (col.gameObject.tag == "Player" && ACTIVE) {

			if (!activateSpecialEffects) {
				TextOverlay.Display(words, duration, font, colorA);
			} else {
				TextOverlay.Display(words, duration, font, colorA, colorB, colorSwitchCount, shakeOffset);
			}



			// Destroying the object keeps it from firing again.
			Destroy(gameObject);
		}
	}


}
