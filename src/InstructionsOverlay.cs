/*
 * Shows instruction text through one static GUIText that Start takes from this object. Display
 * sets the text, fits its font size and records the time shown; Update then sets the alpha each
 * frame once the delay has passed, pulsing or solid. A text tied to a knowledge key stays
 * invisible while PlayerKnowledgeBase holds true for that key. Display does nothing until Start
 * has run and set ENABLED.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstructionsOverlay : MonoBehaviour {

	public static bool started=false;
	public static GUIText txt;
	public static float delay = 0;
	public static float shownTime = -1000;
	public static float textDisplayDuration = 620;
	public static float textFadeInDuration = 0.3f;
	public static float timer = 100;
	public static float realTimeCounter;
	public static Color color = new Color(1,1,1,0);
	private static int initialSize;
	public static bool pulsate = true;
	public static string RelatedPlayerKnowledge = string.Empty;

	public static Dictionary<string, bool> PlayerKnowledgeBase = new Dictionary<string, bool>()
	{
		{"knowsGUNTHROW",false}
	};

    public static bool ENABLED = false;

	void Start () {
		realTimeCounter = Time.realtimeSinceStartup;
		txt = this.GetComponent<GUIText>();
		txt.color = color;
        initialSize = txt.fontSize;
        ENABLED = true;
	}
	
	// Update is called once per frame
	void Update () {

		// Real time is used, so the delay and pulse run even when Time.timeScale slows the game.
		if (Time.realtimeSinceStartup - shownTime > delay)
		{
			if (pulsate)
				txt.color = new Color(1,1,1,0.7f + Mathf.Sin(Time.realtimeSinceStartup*10)*0.3f);
			else
				txt.color = new Color(1,1,1,1);

			// Hides the text once the player has the related knowledge; an empty key never hides
			// it.
			if(RelatedPlayerKnowledge != string.Empty && PlayerKnowledgeBase.ContainsKey(RelatedPlayerKnowledge) && PlayerKnowledgeBase[RelatedPlayerKnowledge])
			{
				txt.color = new Color(1,1,1,0);
			}
		}

	}

	public static void SetPlayerKnowledge(string knowledge, bool state = true)
	{
		// Adds the key if missing, otherwise overwrites it.
		PlayerKnowledgeBase[knowledge] = state;
	}

	public static void Display(string textString)
	{
        // Calls made before Start has run are ignored.
        if (ENABLED)
        {
            txt.text = textString;
            FitText();
            timer = 0;
            delay = 0;
            Debug.Log("Displaying instructions: " + textString);
            shownTime = Time.realtimeSinceStartup;
            txt.color = new Color(1, 1, 1, 0);
        }
	}

	public static void Display(string textString, float textDisplayTime , float textFadeInTime , TextOverlayFonts fontType , Color col, float Delay, string relatedPlayerKnowledge = "")
	{
        if (ENABLED)
        {
            RelatedPlayerKnowledge = relatedPlayerKnowledge;
            txt.text = textString;
            FitText();
            shownTime = Time.realtimeSinceStartup;
            delay = Delay;
            textDisplayDuration = textDisplayTime;
            textFadeInDuration = textFadeInTime;
            color = col;

            switch (fontType)
            {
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
            timer = 0;
            txt.color = new Color(1, 1, 1, 0);
        }
	}

    private static void FitText()
    {
        // Shrinks long text only: on a 1920 px wide screen 1.7*1920/80 characters gives 40, used
        // if below the starting size; short text keeps the starting size.
        int desiredSize = (int)(Screen.width * 1.7f / txt.text.Length);
        if (desiredSize < initialSize)
        {
            txt.fontSize = desiredSize;
        }
        else
        {
            txt.fontSize = initialSize;
        }
    }

}
