/*
 * At level start, enables the camera glow with a black tint, turns on both text overlays and sets
 * the color-correction channel curves. Over the next 2 s of real time, Update raises a flat zCurve
 * from 0 to 1. After that, it sets the curve to 1, disables color correction and enables the
 * overlay's glow hit, just once.
 */
using UnityEngine;

public class LevelBeginner : MonoBehaviour {

	// Use this for initialization
	void Start () {
		starttime = Time.realtimeSinceStartup;

		GameObject maincam = GameObject.Find ("Main Camera");
		glowEffect = maincam.GetComponent<GlowEffect>();
		glowEffect.enabled = true;


		glowEffect.glowTint = new Color(0, 0, 0, 1);
		TextOverlay.ENABLED = true;
		InstructionsOverlay.ENABLED = true;

		colorEffect = maincam.GetComponent<ColorCorrectionCurves>();		
		colorEffect.redChannel = AnimationCurve.Linear(0, 0, 0.6f, 1);
		colorEffect.greenChannel = AnimationCurve.Linear(0,0,1,0.2f);
		colorEffect.blueChannel = AnimationCurve.Linear(0,0,1,0.2f);
		
	}
	
	private GlowEffect glowEffect;
	private ColorCorrectionCurves colorEffect;
	
	
	private bool ended;
	
	// beginning stuff
	float starttime;
	float duration = 2;
	float startingglow = 0.5f;

	void Update () {
		
		if(Time.realtimeSinceStartup - starttime < duration) {
			
			float value = Time.realtimeSinceStartup - starttime;
			// Example: 0.5 s in gives 0.25, a flat curve at 0.25.
			value /= duration;

			colorEffect.zCurve = AnimationCurve.Linear(0,value,1,value);
			colorEffect.UpdateParameters();
			
		} else {
			if(ended == false) {				
				colorEffect.zCurve = AnimationCurve.Linear(0, 1, 1, 1);
				colorEffect.enabled = false;
				
				glowEffect.glowTint = new Color(0, 0, 0, 1);
				TextOverlay.hitWithGlow = true;
				ended = true;		
			}
		}		
	}
}
