/*
 * Each frame checks whether the level is finished. It is finished when no spawns are pending, no
 * enemy in MobManager is alive and isEndLevel is false. On finishing, Init sets up effects and
 * sounds once. From then on, Update alternates SUPER and HOT words with sounds, fades the
 * color-correction curve and disarms the player once. After 2 s of real time it shows a click
 * prompt and loads the next scene on a mouse press, wrapping to scene 0 after the last.
 */
using UnityEngine;

public class LevelEnder : MonoBehaviour {

	public bool isEndLevel = true;
	
	private bool levelEnded;
	
	private float levelEndedTime;
	private float glowStartedTime;
	
	private float lastSwitch;
    private float textDuration = 0.6f;

	// Use this for initialization
	private SpawnGroup spawner;

	private GameObject player;
    private bool SUPER = true;

	void Start () {

		
		GameObject sp = GameObject.FindGameObjectWithTag("Spawner");
		
		if(sp) {
			spawner = sp.GetComponent<SpawnGroup>();
		}	
		
		sp = GameObject.FindGameObjectWithTag("Player");
		
		if(sp) {
			player = sp;
		}
		
		glowStartedTime = 0;

		// An end level hides the crosshair from the start. FinalScript later clears isEndLevel so
		// the finish check can pass.
		if(isEndLevel) {
			GameObject.Find("celownik").guiTexture.enabled = false;
		}
	}
	
	
	
	// Update is called once per frame
	void Update () {

		CheckIfLevelFinished();
		
		if(levelEnded) {
			
			// glowStartedTime of 0 marks the first frame after finishing, and PulsatingGlow's fade
			// counts from this moment.
			if(glowStartedTime == 0) {
				glowStartedTime = Time.realtimeSinceStartup;
				colorEffect.enabled = true;
			}

			DisplayTexts();
			PulsatingGlow();

			// Clearing playerActive makes the gun throw and the loss of control happen on one
			// frame only.
			if(playerActive && player != null) {
				player.GetComponent<shootBullets>().ThrowGun();
				player.GetComponent<CharacterMotor>().canControl = false;

				playerActive = false;
			}
			
			// GetMouseButton is true while held, so a button still down at the 2 s mark loads the
			// next scene at once.
			if(Time.realtimeSinceStartup - levelEndedTime > 2 && Input.GetMouseButton(0)) {
				ShowNextLevel();
			}

			if(Time.realtimeSinceStartup - levelEndedTime > 2 && !instructionsDisplayed) {
				instructionsDisplayed = true;
				InstructionsOverlay.ENABLED = true;

				// The prompt is skipped while a Blackness GUI texture is shown. The overlay is
				// enabled only around this Display call.
				GameObject blackness = GameObject.Find("Blackness");
				if(blackness == null || !blackness.guiTexture.enabled)
					InstructionsOverlay.Display("click for next level", 2, 0.3f, TextOverlayFonts.RobotoThin, new Color(1, 1, 1, 1), 0, string.Empty);

				InstructionsOverlay.ENABLED = false;
			}
		}
	}

	private bool Inited;
	private AudioSource SUPERaudio;
	private AudioSource HOTaudio;
	private GlowEffect glowEffect;
	private ColorCorrectionCurves colorEffect;

	private GUIText instructionsText;
	private bool instructionsDisplayed;

	private bool switchNextFrame;
    private bool playerActive = true;

	private void Init()
	{
		// Inited guards this setup, so the sound objects are instantiated and the music stopped
		// only once.
		if(!Inited) {		

			GameObject maincam = GameObject.Find ("Main Camera");
			glowEffect = maincam.GetComponent<GlowEffect>();
			colorEffect = maincam.GetComponent<ColorCorrectionCurves>();
			
			colorEffect.redChannel = AnimationCurve.Linear(0, 0, 0.6f, 1);
			colorEffect.greenChannel = AnimationCurve.Linear(0,0,1,0.2f);
			colorEffect.blueChannel = AnimationCurve.Linear(0,0,1,0.2f);

			SUPERaudio = (Instantiate(Resources.Load("SFX/super2")) as GameObject).audio;
			SUPERaudio.tag = "IgnoreTimeScale";
			HOTaudio = (Instantiate(Resources.Load("SFX/hot2")) as GameObject).audio;
			HOTaudio.tag = "IgnoreTimeScale";

			MusicManager.Stop();
			Inited = true;
		}
	}
	
	private void DisplayTexts()
	{
		// The overlay's own glow and sound hits are turned off so that only the SUPER/HOT cycle
		// below drives effects.
		TextOverlay.hitWithGlow = false;
		TextOverlay.hitWithSound = false;

        // This is the second phase, a frame after the blank. The word shows, its sound plays,
        // SUPER flips and the 0.6 s timer restarts.
        if(switchNextFrame) {
            switchNextFrame = false;
            if(SUPER) {
                TextOverlay.ENABLED = true;
                TextOverlay.Display(new string[] { "SUPER" }, textDuration, TextOverlayFonts.RobotoThin, new Color(1f, 1f, 1f, 1), new Color(1, 1, 1, 1), 1, 0);
                TextOverlay.ENABLED = false;
                SUPERaudio.Play();
            } else {
                TextOverlay.ENABLED = true;
                TextOverlay.Display(new string[] { "HOT" }, textDuration, TextOverlayFonts.RobotoBold, new Color(1f, 1f, 1f, 1), new Color(1, 1, 1, 1), 1, 0);
                TextOverlay.ENABLED = false;
                HOTaudio.Play();
            }
            SUPER = !SUPER;

            lastSwitch = Time.realtimeSinceStartup;
        }

        // This is the first phase. It shows an empty string in the next word's font and schedules
        // the word for the next frame.
        if(Time.realtimeSinceStartup - lastSwitch > textDuration) {
            switchNextFrame = true;
            TextOverlay.ENABLED = true;

            if(SUPER) {

                TextOverlay.Display(new string[] {string.Empty}, textDuration, TextOverlayFonts.RobotoBold, new Color(1f, 1f, 1f, 1), new Color(1, 1, 1, 1), 1, 0);

            }else {

                TextOverlay.Display(new string[]{string.Empty}, textDuration, TextOverlayFonts.RobotoThin, new Color(1f, 1f, 1f, 1), new Color(1, 1, 1, 1), 1, 0);

            }

            TextOverlay.ENABLED = false;     
        }
	}

	private void PulsatingGlow()
	{
		float glowTime = Time.realtimeSinceStartup - glowStartedTime;
		// Dividing by 3 makes zCurve drop from 1 to 0 over 3 s, so at 1.5 s it is 0.5. After that,
		// the curve keeps its last value.
		glowTime/=3;
		
		if(colorEffect && glowTime < 1) {
			colorEffect.zCurve = AnimationCurve.Linear(0,1-glowTime,1,1-glowTime);
			colorEffect.UpdateParameters();
		}
	}

	private void ShowNextLevel()
	{
		// These static lists outlive the scene load, so they are cleared so that old entries don't
		// reach the next scene.
		NavManager.NavPoints.Clear();
		MobManager.Enemies.Clear();

		// Example: with 7 scenes, index 6 plus 1 is not below 7, so scene 0 loads.
		if(Application.loadedLevel + 1 < Application.levelCount) {
			Application.LoadLevel(Application.loadedLevel + 1);
		} else {
			Application.LoadLevel(0);
		}
	}
	
	private void CheckIfLevelFinished()
	{
		if(levelEnded == false) {
			if(spawner != null) 
				if(spawner.UnitsToBeSpawned > 0)
					return;
			
			bool allFinished = true;
			
			// Null entries count as finished, and an empty list leaves allFinished true.
			foreach(Enemy en in MobManager.Enemies)
			{
				if(en != null && en.CurrentState != Enemy.AiState.Dead) {
					allFinished = false;
				}
			}
			
			
			if(isEndLevel) {
				allFinished = false;
			}
			
			if(allFinished) {
				Init();
				levelEnded =  true;
				levelEndedTime = Time.realtimeSinceStartup;
				// Back-dating lastSwitch by 100 s makes DisplayTexts start its first switch on the
				// first frame.
				lastSwitch = Time.realtimeSinceStartup - 100;
				
				TextOverlay.ENABLED = false;
				InstructionsOverlay.ENABLED = false;
				GameObject.Find("celownik").guiTexture.enabled = false;
				GameObject hitbox = GameObject.Find ("HITBOX");
				if(hitbox) 
					hitbox.GetComponent<PlayerHitByBullet>().isAFuckingGod = true;
			}
			
		}
	}
}
