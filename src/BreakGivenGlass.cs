/*
 * Once LastLevel.CEOkilled is set and the player enters the trigger, breaks the listed glass
 * objects in array order, one per 0.1 seconds of real time, and then destroys its own game object.
 */
using UnityEngine;

public class BreakGivenGlass : MonoBehaviour {

    public GameObject[] GlassToBreak;
    private int index;

    private float delay = 0.1f;
    private bool breaking;

    private float LastBreak;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if(breaking) {

            // realtimeSinceStartup ignores time scale. LastBreak starts at 0, so the first pane
            // breaks on the first frame after entry.
            if(Time.realtimeSinceStartup - LastBreak > delay) {
                GlassToBreak[index].GetComponent<BreakGlass>().BreakIt();
                index++;
                LastBreak = Time.realtimeSinceStartup;
            }

            // index has been incremented just before this check, so this runs right after the last
            // element breaks.
            if(index == GlassToBreak.Length) {
                breaking = false;
                index = 0;

                Destroy(gameObject);
            }
        }
	}

	private void OnTriggerEnter(Collider col) {
		if(LastLevel.CEOkilled && col.gameObject.tag == "Player") {
			breaking = true;
		}
	}
}
