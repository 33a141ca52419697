/*
 * Holds one static music source that others start and stop through Play and Stop, which act only
 * while music is on. Holding P and pressing M toggles it, off by default, and Update stops any
 * playing music while it is off.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	
	static AudioSource music = null;
	
	// Use this for initialization
	void Start () {
		music = audio;	
		music.Stop ();
	}
	
	// Update is called once per frame
	static bool playable;
	void Update() {
		if(Input.GetKey(KeyCode.P) && Input.GetKeyDown (KeyCode.M)){
			playable = !playable;
			TextOverlay.Display("Music: "+(playable? "ON" : "OFF"));
		}
		if(!playable && music.isPlaying){
			music.Stop();
		}
	}
	
	public static void Play() {
		if(playable && !music.isPlaying){
			music.Play ();
		}
	}
	
	public static void Stop() {
		if(playable && music.isPlaying){
			music.Stop ();
		}
	}
}
