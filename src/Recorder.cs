using UnityEngine;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

/// <summary>
/// Ring buffer of downsampled camera frames, replayed on a GUITexture after combos, after the last
/// kill, or on demand.
/// </summary>
public class Recorder : MonoBehaviour {
	public Camera RecordingCam; // record this camera into frames
	public GUITexture DisplayTexture; // display the playback on this

	public int FrameCount = 250; // how many frames to store
	public int FrameDistanceInMs = 40; // time between captured frames in milliseconds
	public int RecordingDownsample = 3; // how much to shrink the captured frames by
	public int PlaybackUpsample = 2; // how much to enlarge the frames for display

	public bool PlaybackAfterLastEnemy = true; // playback the last second at the end
	public float DelayAfterLastEnemy = 0.5f;

	public bool PlaybackAfterCombo = true; // playback mode varies in degree based on combo count
	public float DelayAfterCombo = 0.7f;

	public bool Loop = true; // whether to continuously loop the playback
	public bool StopOnFire = true; // whether to stop playback when the user fires

	public float DisplayPlaybackAlpha = 0.4f;
	public float FadeInTime = 0.3f;
	public float FadeOutTime = 2f;

	public float PlaybackSpeedup = 1.5f;

	private List<RenderTexture> renderTextures = new List<RenderTexture> ();
	private int currentRecordingFrame = 0; 
	private float lastFrameTime;
	private bool captureThisFrame = false;
	private bool isPlayback = false;
	private bool hidingDisplay = false;
	private int currentPlayingFrame = 0;
	private float lastPlayedFrameTime = 0;
	private int playbackEndFrame = -1;
	private bool cycleBufferFilled = false;
	private float lastDisplaySwitchTime = 0;
	private float displayStartAlpha = 0;
	private int playbackStartFrame = 0;

	private int lastKillFrame = 0;
	private bool doneShowingMurders = false;
	private bool theyAreAllDead = false;
	private float theMomentTheyDied = 0;

	private bool showCombo = false;
	private float theMomentComboEnded = 0;

	private int frameWidth;
	private int frameHeight;

	private ComboManager Combo;

	private RenderTexture previousTexture;
	
	void Start () {
		Debug.Log ("Recoreder start");
		if (rigidbody) {
			rigidbody.freezeRotation = true;
		}

		Transform obj = transform;

		// With downsample 3, a 1920x1080 screen records 640x360 frames.
		frameWidth = Screen.width / RecordingDownsample;
		frameHeight = Screen.height / RecordingDownsample;
		// Precalculate frames. Note that ideally we should trigger these calculations on demand instead
		
		for (int i = 0; i < FrameCount; ++i) {
			// All textures are allocated up front; 250 frames at 640x360 with depth stay resident
			// for the whole level.
			renderTextures.Add (new RenderTexture (frameWidth, frameHeight, 16, RenderTextureFormat.ARGB32));
		}


		// check if this object is in the hierarchy of objects containing one that has the "combo" script
		if (PlaybackAfterCombo) {
			// Walks to the root of the hierarchy; ComboManager must sit on the root object or the
			// subscriptions below throw.
			while (obj.parent != null) {
				obj = obj.parent;
			}

			Combo = obj.GetComponent<ComboManager>();

			Combo.ComboStart += delegate() {
				// Steps back 300 ms worth of frames (7 at 40 ms) and wraps into range; the double
				// modulo keeps negative values positive, e.g. frame 3 gives (3-7)%250+250 = 246.
				playbackStartFrame = ((currentRecordingFrame - 300 / FrameDistanceInMs) % FrameCount + FrameCount) % FrameCount;
				// Before the buffer has wrapped, a wrapped index points at never-written frames,
				// so playback starts at 0 instead.
				if (playbackStartFrame > currentRecordingFrame && !cycleBufferFilled) {
					playbackStartFrame = 0;
				}
			};

			Combo.ComboEnd += delegate() {
				// Ends about 300 ms after the last combo kill, wrapped into the ring.
				playbackEndFrame = (lastKillFrame + 300 / FrameDistanceInMs) % FrameCount;
				showCombo = true;
				theMomentComboEnded = Time.realtimeSinceStartup;
			};

			Combo.ComboLevelUp += delegate() {
				lastKillFrame = currentRecordingFrame;
			};

		}


		
	}



	/// <summary>
	/// Restores the render target saved in OnPreRender and advances the ring index, marking the
	/// buffer full on first wrap.
	/// </summary>
	void CaptureFrame() {
		lastFrameTime = Time.time;
		RenderTexture.active = previousTexture;

		currentRecordingFrame++;
		if (currentRecordingFrame >= renderTextures.Count) {
			currentRecordingFrame = 0;
			cycleBufferFilled = true;
		}
		
		captureThisFrame = false;
		
	}
	
	void OnPreRender() {

		// Captures only when not replaying and at least FrameDistanceInMs has passed in scaled
		// time, so slow motion records fewer frames per real second.
		captureThisFrame = !isPlayback && Time.time - lastFrameTime > FrameDistanceInMs / 1000.0f;
		
		if (captureThisFrame) {
			// render the camera's view to our target RenderTexture in memory
			previousTexture = RenderTexture.active;
			// Redirects this camera's render into the current ring slot; OnPostRender must restore
			// the previous target.
			RenderTexture.active = renderTextures [currentRecordingFrame];
		}
		
	}
	
	void OnPostRender() {
		if (captureThisFrame) {
			CaptureFrame ();
		}
	}
	
	void AppearDisplay() {
		hidingDisplay = false;
		displayStartAlpha = DisplayTexture.color.a;
		lastDisplaySwitchTime = Time.realtimeSinceStartup;
	}
	
	/// Make the display disappear
	void HideDisplay() {
		hidingDisplay = true;
		displayStartAlpha = DisplayTexture.color.a;
		lastDisplaySwitchTime = Time.realtimeSinceStartup;
	}
	
	void UpdateDisplayPosition() {

		if (!hidingDisplay) {
			// Alpha lerps from wherever it was when the switch happened, so an interrupted fade
			// continues smoothly; Lerp clamps once the fade time is over.
			DisplayTexture.color = new Color(DisplayTexture.color.r, DisplayTexture.color.g, DisplayTexture.color.b, 
			                                 Mathf.Lerp (displayStartAlpha, DisplayPlaybackAlpha, 
			           (Time.realtimeSinceStartup - lastDisplaySwitchTime) / FadeInTime)
			);
		} else {
			DisplayTexture.color = new Color(DisplayTexture.color.r, DisplayTexture.color.g, DisplayTexture.color.b, 
			                                 Mathf.Lerp (displayStartAlpha, 0f, 
			                                            (Time.realtimeSinceStartup - lastDisplaySwitchTime) / FadeOutTime)
			                                 );
		}
	}
	
	void Update() {

		bool startPlayback = false;

		// Holding O triggers playback; Playback ignores repeat calls while already playing.
		if (Input.GetKey (KeyCode.O)) {
				startPlayback = true;
		}

		// playback after end of round
		if (PlaybackAfterLastEnemy && !doneShowingMurders) {
			if (!theyAreAllDead && MobManager.TheyAreAllDead) {
				theMomentTheyDied = Time.realtimeSinceStartup;
				theyAreAllDead = true;
			}
			// Real time is used so the delay is unaffected by slow motion.
			if (theyAreAllDead && (Time.realtimeSinceStartup - theMomentTheyDied) > DelayAfterLastEnemy) {
				doneShowingMurders = true;
				startPlayback = true;
			}
		}

		// playback after combo
		if (PlaybackAfterCombo && showCombo && (Time.realtimeSinceStartup - theMomentComboEnded) > DelayAfterCombo) {
				startPlayback = true;
				showCombo = false;
		}

		if (startPlayback) {
			Playback ();
		}

		UpdateDisplayPosition ();
		
		if (!isPlayback) {
			return;
		}
		

		if (Input.GetButtonDown ("Fire1")) {
			isPlayback = false;
			HideDisplay();
		}
		
		// Frames advance on real time, 1.5x faster than recorded: 40 ms / 1.5 ≈ 26.7 ms per frame.
		if (Time.realtimeSinceStartup - lastPlayedFrameTime > FrameDistanceInMs / 1000f / PlaybackSpeedup) {
			if (renderTextures [currentPlayingFrame] == null) {
				Debug.Log("Null render texture at index " + currentPlayingFrame);
			} else {
				DisplayTexture.texture = renderTextures [currentPlayingFrame];
			}
			lastPlayedFrameTime = Time.realtimeSinceStartup;
			currentPlayingFrame++;
			
			// If we're just about to reach the last user playback frame (best at front) and not looping, hide the display
			if (currentPlayingFrame % renderTextures.Count == playbackEndFrame && !Loop) {
				HideDisplay();
			}
			
			// when reached the end of playable frames set the player to not playing mode
			if (currentPlayingFrame == currentRecordingFrame) {
				playbackEndFrame = -1;
				isPlayback = false;
				// stop the display if we're not looping
				if (!Loop) {
					HideDisplay();
				} else {
					// or restart playback before hiding it if we are looping
					Playback();
				}
			}
			// Wraps the play index around the ring.
			if (currentPlayingFrame >= renderTextures.Count) {
				currentPlayingFrame = 0;
			}
		}
		
		
	}
	
	void Playback() {
		// play back the recorded frames (if there are any)...
		if (isPlayback) {
			return;
		}

		// Centers the enlarged frame on the GUITexture position.
		DisplayTexture.pixelInset = new Rect (-frameWidth/2 * PlaybackUpsample, 
		                                      - frameHeight/2 * PlaybackUpsample,
		                                      frameWidth * PlaybackUpsample,
		                                      frameHeight * PlaybackUpsample
		                                      );

		Debug.Log ("Starting playback");


		
		isPlayback = true;
		AppearDisplay ();
		
		// A combo start frame takes priority and is consumed once; otherwise play from the oldest
		// frame, the one after the write index when the buffer is full.
		if (playbackStartFrame != 0) {
			currentPlayingFrame = playbackStartFrame;
			if (currentPlayingFrame > currentRecordingFrame && !cycleBufferFilled) {
				currentPlayingFrame = 0;
			}
			playbackStartFrame = 0;
		} else if (cycleBufferFilled) {
			currentPlayingFrame = (currentRecordingFrame + 1) % renderTextures.Count;
		} else {
			currentPlayingFrame = 0;
		}
		
	}
}
