/*
 * Keeps a static instance, set in Start, that the static Hit calls use to flash the main camera's
 * GlowEffect. Update fades the tint linearly from the peak to zero over 0.5 s of real time, then
 * zeroes it. HitSoftly and HitHard call Hit and replace its 0.2 peak with 0.05 or 0.5.
 */
using UnityEngine;

public class GlowHitter : MonoBehaviour {

	private float LastHit = -1000;
	private static GlowHitter THIS;
	private GlowEffect glowEffect;
	
	private bool animating;
	
	private float Duration = 0.5f;

	private float maxglowvalue = 0.2f;
	
	void Start () {
		THIS = this;
		GameObject maincam = GameObject.Find ("Main Camera");
		glowEffect = maincam.GetComponent<GlowEffect>();
	}

	/// <summary>
	/// A GlowHitter's Start must have run first, since THIS is only set there.
	/// </summary>
	public static void Hit() {
			THIS.animating = true;
			THIS.LastHit = Time.realtimeSinceStartup;
			THIS.glowEffect.enabled = true;

			THIS.maxglowvalue = 0.2f;
			THIS.glowEffect.glowTint = new Color(THIS.maxglowvalue, THIS.maxglowvalue, THIS.maxglowvalue, 1);
	}

	public static void HitSoftly() {
		Hit ();
		THIS.maxglowvalue = 0.05f;
		THIS.glowEffect.glowTint = new Color(THIS.maxglowvalue, THIS.maxglowvalue, THIS.maxglowvalue, 1);
	}

	public static void HitHard() {
		Hit ();
		THIS.maxglowvalue = 0.5f;
		THIS.glowEffect.glowTint = new Color(THIS.maxglowvalue, THIS.maxglowvalue, THIS.maxglowvalue, 1);
	}
	
	// Update is called once per frame
	void Update () {
		if(animating) {
			if(Time.realtimeSinceStartup - LastHit < Duration) {
				// Example: 0.25 s after a hard hit, 1 - 0.25/0.5 = 0.5, and times 0.5 this gives a
				// tint of 0.25.
				float glowValue = Time.realtimeSinceStartup - LastHit;
				glowValue = (glowValue/Duration);
				glowValue = 1 - glowValue;
				glowValue *= maxglowvalue;
				
				glowEffect.glowTint = new Color(glowValue, glowValue, glowValue, 1);
				
			} else {
				animating = false;
				glowEffect.glowTint = new Color(0, 0, 0, 0);
			}
		}
	}
}
