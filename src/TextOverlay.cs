/*
 * Static word flasher. The Display calls load a stack of words and settings. Update then shows
 * each word for duration seconds of real time, sizes it to the screen width, and optionally
 * flashes and jitters it. When the stack empties it clears the text. Because the state is static,
 * every caller shares one queue, and a new Display discards any words still pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextOverlay : MonoBehaviour {
	public static GUIText txt;
	public static Stack<string> words;

	public static float duration = 0.1f;

	public static bool textEffectsActive;
	public static float shakeOffset = 2;
	public static int colorChangeCount = 6;

	public static float timer;
	public static float realTimeCounter;
	public static Color colorA;
	public static Color colorB;

	public static bool ENABLED = true;

	public static bool hitWithGlow = true;
	public static bool hitWithSound = true;

	public static AudioSource SHUTTERaudio;

    void Start() {
		ENABLED = true;

		words = new Stack<string>();
		realTimeCounter = Time.realtimeSinceStartup;

		txt = GetComponent<GUIText>();

		// These override the field initializers, so glow is off and the shutter sound is on at
		// each scene start.
		hitWithGlow = false;
		hitWithSound = true;
	
		SHUTTERaudio = GetComponent<AudioSource>();
		// Setting the tag on the source tags its GameObject. TimeController skips sources with
		// this tag when it lowers pitch.
		SHUTTERaudio.tag = "IgnoreTimeScale";
	}
	
	void Update () {


		if (timer < duration) {

			// Adds the real seconds since the last frame, so word timing ignores Time.timeScale.
			timer += (Time.realtimeSinceStartup - realTimeCounter) ;

            // Play the color switching animation
            if (textEffectsActive) {
                TextEffects();
            }
            

        } else if (words.Count > 0) {
            txt.text = words.Pop();

            FitText();

            timer = 0;

            if (hitWithGlow) {
                GlowHitter.HitSoftly();
            }

            if (hitWithSound) {
                SHUTTERaudio.Play();
            }


        } else if (txt.text != string.Empty) {
			txt.text = string.Empty;
			textEffectsActive = false;
		}

		realTimeCounter = Time.realtimeSinceStartup;
	}

    public static void Display(string[] array, float dur, TextOverlayFonts fontType, Color col) {

		if (!ENABLED) {
			return;
		}

        words.Clear();

        // Pushing in reverse makes Pop return array[0] first: ["A","B"] pushes B and then A.
        for (int i = array.Length - 1; i >= 0; i--) {
            words.Push(array[i]);
        }

        duration = dur;
        txt.color = col;


        switch (fontType) {
            case TextOverlayFonts.RobotoLight:
                txt.font = Resources.Load("Fonts/Roboto-Light") as Font;
                break;

            case TextOverlayFonts.RobotoThin:
                txt.font = Resources.Load("Fonts/Roboto-Thin") as Font;
                break;

            case TextOverlayFonts.RobotoBold:
                txt.font = Resources.Load("Fonts/Roboto-Bold") as Font;
                break;
        }


        // Setting timer to duration makes the next Update pop the first word at once.
        timer = duration;
    }

	/// <summary>
	/// Keeps the previous duration, colour, font and textEffectsActive.
	/// </summary>
	public static void Display(string word) {
		
		if (!ENABLED) {
			return;
		}

		words.Clear();
        words.Push(word);
		
		timer = duration;
	}

	public static void Display(string[] array) {

		if (!ENABLED) {
			return;
		}

        words.Clear();

        for (int i = array.Length - 1; i >= 0; i--) {
            words.Push(array[i]);
        }
		
		timer = duration;
	}

    public static void Display(string[] array, 
                               float dur, 
                               TextOverlayFonts fontType, 
                               Color colA, 
                               Color colB,
								int colorCount = 6,
								float shake = 3) {

		if (!ENABLED) {
			return;
		}

        words.Clear();

        for (int i = array.Length - 1; i >= 0; i--) {
            words.Push(array[i]);
        }

        duration = dur;

        // textEffects
        txt.color = colA;
        colorA = colA;
        colorB = colB;
		colorChangeCount = colorCount;
		shakeOffset = shake;

        switch (fontType) {
            case TextOverlayFonts.RobotoLight:
                txt.font = Resources.Load("Fonts/Roboto-Light") as Font;
                break;

            case TextOverlayFonts.RobotoThin:
                txt.font = Resources.Load("Fonts/Roboto-Thin") as Font;
                break;

            case TextOverlayFonts.RobotoBold:
                txt.font = Resources.Load("Fonts/Roboto-Bold") as Font;
                break;
        }

        textEffectsActive = true;
        timer = duration;
    }

    private void TextEffects() {
        // The colour alternates every duration / colorChangeCount seconds. With a duration of 0.2
        // and 6 changes, a slot is about 0.033 s, so a timer of 0.05 gives 1.5 and colorB.
        float textFlashAnimFrame = (timer / (duration / colorChangeCount)) % 2;

        if (textFlashAnimFrame < 1.0f) {
            txt.color = colorA;
        } else {
            txt.color = colorB;
        }

        // The upper bound is exclusive for ints, so offsets run from -3 to 2 and from -2 to 1
        // before scaling by shakeOffset.
        int offx = Random.Range(-3, 3);
        int offy = Random.Range(-2, 2);
		txt.pixelOffset = new Vector2(offx * shakeOffset, offy * shakeOffset);
    }

    private void FitText() {
        // Example: a 1280-pixel-wide screen and a five-letter word give a size of 281.
        int fontPixelSize = (int)((Screen.width * 1.1f) / txt.text.Length);

        txt.fontSize = fontPixelSize;
    }

	public static void ShowBlackness(bool v) {

		GUITexture blackness = GameObject.Find("Blackness").guiTexture;
		blackness.enabled = v;
		// The inset spans twice the screen size in both directions around the object's position.
		blackness.pixelInset = new Rect(-Screen.width, -Screen.height, Screen.width * 2, Screen.height * 2);


	}
}
