/*
 * Drives Time.timeScale from player input each frame. Moving restores normal speed, standing still
 * slows time according to how far the camera turned, and shooting, aiming, throwing or
 * fastForwardTime set lower limits. Time.timeScale is stepped toward the target and the physics
 * step follows it. A smoothed soundScale maps the target onto the ambient, anvil and heartbeat
 * volumes, the pitch of other audio sources and the reverb filter. TripMode tweens the camera's
 * FOV and bloom when the player starts or stops moving.
 */
using UnityEngine;

public class TimeController : MonoBehaviour {

	public float GunFireTime;

    public float LookAroundSens;

	public float TimeAccelerateSpeed;
	public float TimeDecelerateSpeed;

    public float fastForwardTime = 0;

    public Quaternion prevCameraAngle = new Quaternion(0, 0, 0, 0);
    public Transform cameraAngle;
    public bool BalletMode;

    public AudioReverbFilter filtr_reverb;


	
    private float targetTime = 1;

    private GameObject _cameraObject;
    private Camera _camera;
    private GlowEffect _cameraGlow;
    private Bloom _cameraBloom;
    private bool _trip = false;

	void Start () {
		// Hides the first child mesh found. The camera components cached here are needed by
		// TripMode's callbacks.
		GetComponentInChildren<MeshRenderer>().enabled = false;

        _cameraObject = GameObject.Find("Main Camera");
        _camera = _cameraObject.GetComponent<Camera>();
        _cameraGlow = _cameraObject.GetComponent<GlowEffect>();
        _cameraBloom = _cameraObject.GetComponent<Bloom>();
	}


    private float soundScale = 1;
    private AudioSource heartbeat;
    private AudioSource ambient;
    private AudioSource anvil;

    /// <summary>
    /// Maps soundScale linearly from 0.01..1 onto out_min..out_max without clamping. With (0.7,
    /// 0.4), a soundScale of 1 gives 0.4 and 0.01 gives 0.7.
    /// </summary>
    float MapSoundScale(float out_min, float out_max)
    {
        return (soundScale - 0.01f)*(out_max - out_min)/0.99f + out_min;
    }

	void Update () {
        Vector3 move = new Vector3(Input.GetAxis("Horizontal"),
                                              0,
                                              Input.GetAxis("Vertical"));

        bool ground = GetComponent<CharacterMotor>().grounded;
        float lastShootTime = GetComponent<shootBullets>().lastShootTime;

        bool isInMovement = move != Vector3.zero;
        bool balletMode = Input.GetKey(KeyCode.LeftShift);

        

        // The sound objects are instantiated from Resources on first use, and again whenever the
        // reference reads as null.
        if (ambient == null)
        {
            ambient = ((GameObject)Instantiate(Resources.Load("SFX/ambient"))).audio;
            ambient.tag = "IgnoreTimeScale";
        }

        if (anvil == null)
        {
            anvil = ((GameObject)Instantiate(Resources.Load("SFX/kowadlo"))).audio;
        }

        if (heartbeat == null)
        {
            heartbeat = ((GameObject)Instantiate(Resources.Load("SFX/heartbeat"))).audio;
        }
        


        // Degrees the camera turned since the previous frame.
        float cameraTurn = Quaternion.Angle(cameraAngle.rotation, prevCameraAngle);
        prevCameraAngle = cameraAngle.rotation;

        if (isInMovement) {
			// _trip limits TripMode to transitions, so tweens start only when movement starts or
			// stops.
			if (_trip) {
                TripMode(false);
            }
            targetTime = 1;
		} else {

            if (!_trip) {
                TripMode(true);
            }

		    if (ground)	{
		        if (balletMode) {
		            targetTime = 0.2f;
		        } else {
		            // Example: a 2 degree turn with a LookAroundSens of 20 gives 0.4, and no turn
		            // gives 0.
		            targetTime = Mathf.Min(cameraTurn*LookAroundSens/100, 1);		    
		        }
		    } else {
		        targetTime = 0.7f;
		    }
		}

        if (Input.GetMouseButton(0)
            || Input.GetMouseButton(1)
            || Input.GetKey(KeyCode.R)) {
            targetTime = Mathf.Max(targetTime, 0.3f);
		} else if (Time.time - lastShootTime < GunFireTime) {
            targetTime = Mathf.Max(targetTime, 0.2f);
        }

	    if (fastForwardTime > 0)
	    {
	        targetTime = 1;
            fastForwardTime -= Time.deltaTime;
        }


        if (GetComponent<shootBullets>().throwFlag) {
            targetTime = Mathf.Max(targetTime, 0.5f);
        }

		if (balletMode) {
			// A Lerp factor of 1 returns targetTime, so ballet mode jumps straight to the target.
			Time.timeScale = Mathf.Lerp (Time.timeScale, targetTime, 1f);
		} else {
		    
            
			if (Mathf.Abs(targetTime - Time.timeScale) > 0.0005) {
				if (targetTime > Time.timeScale) {
					// Steps by a fixed amount per frame: a TimeAccelerateSpeed of 5 adds 0.05. The
					// clamps keep the scale between 0.01 and 1.
					Time.timeScale = Mathf.Min(1,Time.timeScale + TimeAccelerateSpeed / 100);
				} else {
					Time.timeScale = Mathf.Max(0.01f, Time.timeScale - TimeDecelerateSpeed / 100);
				}
            }
        }

		// this should particularly fix the camera lag issue when time is slowed down
		Time.fixedDeltaTime = Mathf.Sqrt(Time.timeScale) * 0.008f;
		// Example: a timeScale of 0.25 gives a 0.004 s physics step and a 0.12 s frame cap.
		Time.maximumDeltaTime = Time.fixedDeltaTime * 30f;

        // Moves 10% of the way toward targetTime each frame, so audio lags the time scale. The
        // snap below ends the tail once the player is moving.
        soundScale = Mathf.Lerp(soundScale, targetTime, 0.1f);

        if (soundScale > 0.99f && isInMovement) {
            soundScale = 1;
        }

        ambient.volume = MapSoundScale(0.7f, 0.4f);

        anvil.volume = MapSoundScale(0, 1f);

        heartbeat.volume = MapSoundScale(0.3f, 0.9f);

        foreach (AudioSource source in FindObjectsOfType(typeof(AudioSource))) {
            if (source.tag != "IgnoreTimeScale") {
            // Sources tagged IgnoreTimeScale, such as ambient and the text shutter, keep their
            // pitch.
            source.pitch = MapSoundScale(0.4f, 1);
            }
        }


        // Reverb rises as time slows; MapSoundScale output is highest at slow time.
        filtr_reverb.dryLevel = MapSoundScale(40000, 0);
        filtr_reverb.decayTime = MapSoundScale(5, 0);
        filtr_reverb.reverbLevel = MapSoundScale(500, 0);
        filtr_reverb.roomHF = MapSoundScale(-2000, 0);


    }

    /// <summary>
    /// Tweens the field of view to 70 and bloom to 0.4 when activating, or to 69 and 0.5 when not.
    /// Each tween takes half a real second and applies values through ChangeFOV and ChangeBloom.
    /// </summary>
    private void TripMode(bool activate) {
        float time = 0.5f;
        float cameraFov = activate ? 70 : 69;

        float cameraBloom = activate ? 0.4f : 0.5f;

        iTween.ValueTo(gameObject, iTween.Hash("from", _camera.fieldOfView,
                                                   "to", cameraFov,
                                                   "time", time,
                                                   "onUpdate", "ChangeFOV",
                                                   "easetype", "easeoutcubic",
                                                   "ignoretimescale", true));

        iTween.ValueTo(gameObject, iTween.Hash("from", _cameraBloom.bloomIntensity,
                                                   "to", cameraBloom,
                                                   "time",time,
                                                   "onUpdate", "ChangeBloom",
                                                   "easetype", "easeoutcubic",
                                                   "ignoretimescale", true));
		

        _trip = activate;
    }

    private void ChangeFOV(float val) {
        _camera.fieldOfView = val;
    }

    private void ChangeBloom(float val) {
        _cameraBloom.bloomIntensity = val;
        _cameraBloom.lensflareIntensity = val;
    }
}
