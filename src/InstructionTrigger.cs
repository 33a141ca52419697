/*
 * On player entry, passes its inspector-set message, durations, font, color, delay and knowledge
 * key to InstructionsOverlay.Display. It then destroys its own game object, so each trigger fires
 * only once.
 */
using UnityEngine;

public class InstructionTrigger : MonoBehaviour {

    public string message;
    public TextOverlayFonts font;

    public float textDisplayDuration = 2;
    public float textFadeInDuration = 0.3f;
    public Color color = new Color(1, 1, 1, 1);
    public string relatedPlayerKnowledge = string.Empty;

    public float delay;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider col) {
        if(col.gameObject.tag == "Player") {
            InstructionsOverlay.Display(message, textDisplayDuration, textFadeInDuration, font, color, delay, relatedPlayerKnowledge);
            Destroy(gameObject);
        }
    }
}
