/*
 * Plays a movie texture with its audio as a fading overlay on this object's material, started
 * through static Play methods so other scripts need no reference. State is static, so Start must
 * have run on one instance before Play, which uses the stored movie, audio source and player
 * controller. Update times playback in real seconds, fades alpha in over movieFadeDuration, holds
 * it, fades it out before the movie ends, then stops the audio and clears isPlaying. The peak
 * alpha is scaled by fadeModifier, which follows the player's speed.
 */
using UnityEngine;

public class MovieOverlay : MonoBehaviour {
	public float movieFadeDuration = 0.4f;
	public float movieFadeValue = 0.8f;
	
	private static MovieTexture movie;
	private static AudioSource audio;
	private static CharacterController player;
	public static float timer = 100;
	private float realTimeCounter;
	public static float fadeModifier = 1;
	private static bool isPlaying;
	private static bool once = false;
	private static bool playnextframe = false;
	private static int framestoplay = -10;
	void Start () {
		if (renderer.material.mainTexture is MovieTexture) {
			movie = (MovieTexture)renderer.material.mainTexture;
		}
		audio = gameObject.GetComponent<AudioSource>();
		player = GameObject.FindWithTag("Player").GetComponent<CharacterController>();
	}
	
	void Update () {
		if(!once){
			renderer.material.SetTexture("_MainTex", movie);
			once = true;
		}
		
		
		framestoplay--;
		if(framestoplay == 0){
			playnextframe = false;
		}
		
		// While idle the alpha is forced to 0 so the overlay stays invisible.
		if(!isPlaying){
			if(renderer.material.color.a != 0f){
				renderer.material.color = new Color (renderer.material.color.r, 
    		                                             renderer.material.color.g,
        		                                      	 renderer.material.color.b, 
            		                                     0);
			}
		}
		
		if(isPlaying){
			VideoOffset();
			FadeOnFocus();
			// With the defaults 0.4 and 0.8 and fadeModifier 1, timer 0.2 gives alpha 0.5 × 0.8 =
			// 0.4; for a 10-second movie 0.8 holds until 9.6, and timer 9.8 gives 0.4 again.
			if(timer < movieFadeDuration) {
				float alpha = timer/movieFadeDuration;
				renderer.material.color = new Color (renderer.material.color.r, 
    		                                             renderer.material.color.g,
        		                                      	 renderer.material.color.b, 
            		                                     alpha*movieFadeValue*fadeModifier);
			} else if(timer < movie.duration - movieFadeDuration) {
				renderer.material.color = new Color (renderer.material.color.r, 
    		                                             renderer.material.color.g,
        		                                      	 renderer.material.color.b, 
            		                                     movieFadeValue*fadeModifier);
			} else if(timer < movie.duration) {
				float alpha = 1-(timer-movie.duration+movieFadeDuration)/movieFadeDuration;
				renderer.material.color = new Color (renderer.material.color.r, 
    		                                             renderer.material.color.g,
        		                                      	 renderer.material.color.b, 
            		                                     alpha*movieFadeValue*fadeModifier);
			} else if(renderer.material.color.a != 0f || audio.isPlaying){
				renderer.material.color = new Color (renderer.material.color.r, 
    		                                             renderer.material.color.g,
        		                                      	 renderer.material.color.b, 
            		                                     0);
				audio.Stop();
			} else{
				isPlaying = false;
			}
			// Adding the real-time difference keeps the fades independent of Time.timeScale;
			// realTimeCounter is refreshed every frame, playing or not, so the first step after
			// Play is one frame long.
			timer += Time.realtimeSinceStartup - realTimeCounter;
		}
		realTimeCounter = Time.realtimeSinceStartup;
	}
	
	// Slowly shift the movieTexture against mouse offset
	void VideoOffset() {
		float drag = 2.0f * Time.deltaTime;
		var pos = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
		
		// Slowly shift the movieTexture
		if(pos.x > 0) {
			// The new offset is the gap between the mouse delta and the current offset times 2 ×
			// deltaTime, replacing the offset rather than adding to it.
			Vector2 Off = renderer.material.GetTextureOffset("_MainTex");
			Off = new Vector2((pos.x - Off.x) * drag, (pos.y - Off.y) * drag);
			renderer.material.SetTextureOffset("_MainTex", Off);
		}
	}
	
	// Fade effect modifier according to player speed
	void FadeOnFocus(){
		float stretchFactor = 0.2f;
		// fadeModifier moves a fifth of the way to the speed-based target each frame, e.g. from 1
		// toward 0.5 it goes 0.9, then 0.82.
		fadeModifier = fadeModifier + ((CalculateFadeModifier() - fadeModifier) * stretchFactor);
	}
	
	public static void Play(){
		
		
		
		movie.Stop();
		movie.Play();
		
		audio.Stop();
		audio.Play();
		
		timer = 0;
		isPlaying = true;
		
		fadeModifier = CalculateFadeModifier();
	}
	/// <summary>
	/// Clearing once makes the next Update put the new movie on _MainTex.
	/// </summary>
	public static void Play(MovieTexture mov, AudioClip aud){
		
		once = false;
		playnextframe = true;
		framestoplay = 1;
		 
		movie = mov;
		audio.clip = aud;
		
		movie.Stop();
		movie.Play();
		
		audio.Stop();
		audio.Play();
		
		timer = 0;
		isPlaying = true;
		
		fadeModifier = CalculateFadeModifier();
		fadeModifier = 1;
	}
	
	private static float CalculateFadeModifier(){
		// Speed 0 gives 1, speed 6 gives 0.5, speed 12 gives 0, and faster speeds give values
		// below 0.
		return 1 - player.velocity.magnitude/12;
	}
}
