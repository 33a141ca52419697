/*
 * Starts MovieOverlay with this movie and audio when the Player-tagged object enters, or stays
 * inside if ActivateOnStay is set, but only once LastLevel.CEOkilled is true; it then destroys
 * itself.
 */
using UnityEngine;

public class MovieTrigger : MonoBehaviour {
	public MovieTexture movie;
	public AudioClip audio;
	public bool ActivateOnStay = false;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void Activate(){
		if(LastLevel.CEOkilled){
			MovieOverlay.Play (movie, audio);
			Destroy(this.gameObject);
		}
	}
	void OnTriggerStay(Collider col){
		if(ActivateOnStay && col.gameObject.tag == "Player"){
			Activate ();
		}
	}
	void OnTriggerEnter(Collider col){
		if(col.gameObject.tag == "Player"){
			Activate ();
		}
	}
}
