/*
 * When an object tagged Player enters this trigger, sets ACTIVE on each of up to five assigned
 * TextTrigger references. Unassigned slots are skipped, and a repeat entry sets the same flags
 * again.
 */
using UnityEngine;

public class ActivateTextTrigger : MonoBehaviour {

	public TextTrigger text1;
	public TextTrigger text2;
	public TextTrigger text3;
	public TextTrigger text4;
	public TextTrigger text5;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void OnTriggerEnter(Collider col) {
		if(col.gameObject.tag == "Player") {
			if(text1 != null) {
				text1.ACTIVE = true;
			}
			if(text2 != null) {
				text2.ACTIVE = true;
			}
			if(text3 != null) {
				text3.ACTIVE = true;
			}
			if(text4 != null) {
				text4.ACTIVE = true;
			}
			if(text5 != null) {
				text5.ACTIVE = true;
			}
		}
	}
}
