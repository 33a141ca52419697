/*
 * When the player enters the trigger, records the camera's rotation and turns the camera over 1.2
 * seconds of real time to fixed Euler angles. Mouse look and player control are switched off.
 * doing is never cleared, so Update keeps reapplying the target rotation and these locks on every
 * frame after the turn ends.
 */
using UnityEngine;

public class ForcePlayerLook : MonoBehaviour {

	public Transform target;

	private Quaternion goal;
	private bool doing;
	private float timeStarted;
	private Vector3 startRotation;

	private float animationTime = 1.2f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if(doing) {
			Transform cam = GameObject.Find("Main Camera").transform;
			// This is the fraction of the turn elapsed: 0.6 s in gives 0.5. It is clamped to 0 to
			// 1 so the camera holds the final angle once time runs past.
			float lerper = (Time.realtimeSinceStartup - timeStarted)/animationTime;
			if(lerper > 1) {
				lerper = 1;
			}
			if(lerper < 0) {
				lerper = 0;
			}
			
			// Each Euler angle moves linearly toward (100, 15, 0); from x = 10, halfway gives 55.
			cam.rotation = Quaternion.Euler(new Vector3(startRotation.x + (100 - startRotation.x) * lerper, startRotation.y + (15 - startRotation.y) * lerper, startRotation.z + (0 - startRotation.z) * lerper));
			// The player's vertical limits are widened to ±90 every frame even though its
			// MouseLook is disabled just below.
			GameObject.FindWithTag("Player").GetComponent<MouseLook>().minimumX = -90;
			GameObject.FindWithTag("Player").GetComponent<MouseLook>().maximumX = 90;

			GameObject.FindWithTag("Player").GetComponent<MouseLook>().enabled = false;
			GameObject.Find("Main Camera").GetComponent<MouseLook>().enabled = false;
			// The player body's rotation is reset to identity each frame, so only the camera's
			// rotation carries the forced view.
			GameObject.FindWithTag("Player").transform.rotation = Quaternion.Euler(0, 0, 0);

			GameObject.FindWithTag("Player").GetComponent<CharacterMotor>().canControl = false;
			
		}
	}
	
	void OnTriggerEnter(Collider col) {
		if(col.gameObject.tag == "Player") {
			Transform cam = GameObject.Find("Main Camera").transform;

			doing = true;
			startRotation = cam.rotation.eulerAngles;
			// eulerAngles run 0 to 360; past 180 they count as negative, so a start of 350 turns
			// from -10 the short way.
			if(startRotation.x > 180) startRotation.x -= 360;
			if(startRotation.y > 180) startRotation.y -= 360;
			if(startRotation.z > 180) startRotation.z -= 360;
			// Update measures progress from this timestamp, so the turn starts on the next frame.
			timeStarted = Time.realtimeSinceStartup;
			GameObject.FindWithTag("Player").GetComponent<MouseLook>().minimumY = -90;

			col.gameObject.GetComponent<MouseLook>().enabled = false;
			GameObject.Find("Main Camera").GetComponent<MouseLook>().enabled = false;
			GameObject.FindWithTag("Player").GetComponent<CharacterMotor>().canControl = false;

		}
	}
}
