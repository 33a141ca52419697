/*
 * Stores a static reference to itself and keeps a static on/off switch. While the switch is on,
 * each frame pulses the FlickeringBlackness alpha and fires a soft glow hit every 0.2 s of real
 * time. MakeAllBlack and Reset turn the switch off and leave the overlay opaque or clear.
 */
using UnityEngine;

public class GeneralFlicker : MonoBehaviour {

	public static bool ENABLED;
	private float LastFrame;
	private GameObject blackness;

	private float delay = 0.2f;

	// Use this for initialization

	public static GeneralFlicker THIS = null;
	void Start () {
		THIS = this;
		ENABLED = false;
		blackness = GameObject.Find("FlickeringBlackness");
	}

	public void MakeAllBlack() {
		ENABLED = false;
		blackness.renderer.material.color = new Color(0, 0, 0, 1);
	}

	public void Reset() {
			ENABLED = false;
			blackness.renderer.material.color = new Color(0, 0, 0, 0);
	}
	
	// Update is called once per frame
	void Update () {
		if(ENABLED) {
			if(Time.realtimeSinceStartup - LastFrame > delay) {
				GlowHitter.HitSoftly();
				LastFrame = Time.realtimeSinceStartup;
			}

			// sin(t*10)*0.25+0.5 swings the alpha between 0.25 and 0.75, about 1.6 times per
			// second.
			blackness.renderer.material.color = new Color(0, 0, 0,  Mathf.Sin(Time.realtimeSinceStartup * 10) * 0.25f + 0.5f);
		}	
	}
}
