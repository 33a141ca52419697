/*
 * Controls the player's weapon. Each frame, Update eases the gun between hidden (90°) and held
 * (0°), reads input and sends clicks to Firing. An unarmed click takes down an enemy within 3
 * units, which grants a gun and slides the player toward the body. An armed click fires a physics
 * bullet, or on an empty gun shows a taunt and schedules a throw. Throwing hides the gun, and
 * UpdateGunRotation spawns the thrown prop once it rotates past 45°. throwFlag, isGunVisible and
 * takedownOver gate these paths.
 */
using UnityEngine;

public class shootBullets : MonoBehaviour {

	public float TimeBetweenFire;
	public GameObject bulletPrefab;
	public Transform gunEnd;
	public float force;
	public float lastShootTime;
	public LayerMask hitMask;
	/// <summary>
	/// Shots left in the held gun. ShowGun sets it to 3–6, FireGun takes one per shot and ThrowGun
	/// zeroes it.
	/// </summary>
	public int ilosc_naboi;
	public GameObject gunGun;
	public GameObject gunTop;
	GameObject gunTrigger;
	GameObject mainCamera;
	public GameObject muzzleFlash;
	public Light muzzleLight;
	public Transform Gun;
	public GameObject PlayerPickupZone;
	public LayerMask EnemiesLayer;
	/// <summary>
	/// Set by ThrowGun and cleared once the spawned prop leaves UpdateGunRotation. While set,
	/// PickupGun refuses.
	/// </summary>
	public bool throwFlag;
	/// <summary>
	/// Angle in degrees about the left axis, where 90 is hidden and 0 is held. Start rotates Gun by
	/// 90 so the transform matches this value.
	/// </summary>
	private float gunRotationCurrent = 90;
	private float gunRotationDest = 90;
	public bool isGunVisible;
	
	private Vector3 destPosition = Vector3.zero;
	private Vector3 enemyPosition = Vector3.zero;
	/// <summary>
	/// A positive value means sliding toward the taken-down enemy. Between 0 and -0.1 the time
	/// controller is re-enabled. Below -0.1, takedownOver becomes true.
	/// </summary>
	public float takedownTimeLeft = 0;

	public AudioSource gunShotSound;
	private AudioSource gunNoAmmoSound;
	private AudioSource gunPickupSound;
	private AudioSource gunThrowawaySound;

	public TimeController timeControllerPlayer;

	private GameObject _camera;
	private CameraAction _cameraAction;

	private bool hadGunOnce = false;
	public bool takedownOver = true;
	private bool justThrownOne = false;
	/// <summary>
	/// Zero means no throw is pending. Otherwise Update throws once Time.time passes this value.
	/// </summary>
	private float timeOfForcedThrowAway = 0;

	void Start () {
		_camera = GameObject.Find("Main Camera");
		_camera.camera.enabled = false;
		_cameraAction = _camera.GetComponent<CameraAction>();
		muzzleFlash.renderer.enabled = false;
		muzzleLight.enabled = false;

		Gun.Rotate(Vector3.left, 90);
		destPosition = transform.position;

		isGunVisible = false;

		gunNoAmmoSound = (Instantiate(Resources.Load("SFX/gunNoAmmoSound")) as GameObject).audio;
		gunPickupSound = (Instantiate(Resources.Load("SFX/gunPickupSound")) as GameObject).audio;
		gunThrowawaySound = (Instantiate(Resources.Load("SFX/gunThrowawaySound")) as GameObject).audio;
		
		gunTop.renderer.enabled = true;
		HideGun();

	}
	
	void OnGUI () {
		GUI.Label(new Rect(10,Screen.height-25, 200, 20), "September 2013 Prototype");
	}

	public void ShowGun() {
		if( !GameObject.Find("ScriptsPlace").GetComponent<LevelEnder>().isEndLevel ) {
			GlowHitter.Hit();

			// Only the second and later guns mark pickup as known. The first gun just sets
			// hadGunOnce.
			if( hadGunOnce) {
				InstructionsOverlay.SetPlayerKnowledge("knowsGUNPICKUP", true);
			}
			hadGunOnce = true;
			
			// Random.value * 3 rounds to 0–3, so the gun holds 3–6 rounds. For example, 0.6 * 3 =
			// 1.8 rounds to 2, giving 5.
			ilosc_naboi = (int) Mathf.Round( Random.value * 3 ) + 3 ;
			gunRotationDest = 0;
			isGunVisible = true;
			throwFlag = false;
			gunTop.animation.Play("shot_gora");
			gunGun.animation.Rewind("shot");
			muzzleFlash.animation.Rewind("Shot_flesh");
			
		}
	}
	
	public void HideGun() {
		gunRotationDest = 90;
		isGunVisible = false;
		gunGun.animation.Stop();
		gunTop.animation.Stop();
	}
	
	public bool PickupGun() {
		// Returns false without changing state while a gun is held or a thrown one is still
		// rotating away.
		if( !throwFlag && !isGunVisible ) {
			ShowGun();
			gunPickupSound.Play();
			timeOfForcedThrowAway = 0;
			return true;
		}else{
			return false;
		}
	}
	
	private void UpdateGunRotation() {
		// Covers 10·dt of the remaining gap each frame. At 60 fps, hiding-to-held moves 15°, then
		// 12.5°, then ever smaller steps.
		float deltaGunRotation = (gunRotationDest - gunRotationCurrent) * Time.deltaTime * 10f;
		Gun.Rotate(Vector3.left, deltaGunRotation);
		gunRotationCurrent += deltaGunRotation;
		if( takedownTimeLeft > 0 ) {
			// Moves 20·dt of the remaining distance (a third per frame at 60 fps). destPosition
			// keeps the player's own height.
			transform.Translate((destPosition - transform.position) * Time.deltaTime * 20f, Space.World);
			takedownTimeLeft -= Time.deltaTime;
		}else if( takedownTimeLeft > -0.1f ) {
			timeControllerPlayer.enabled = true;
			takedownTimeLeft -= Time.deltaTime;
		}else{
			takedownOver = true;
		}
	
		// The prop is spawned only after the hiding gun passes 45°, so it appears as the held gun
		// leaves view.
		if(throwFlag && gunRotationCurrent > 45) {
			throwFlag = false;
			Vector3 axis = Vector3.Cross(gunEnd.forward, Vector3.up);
			GameObject thrownGun = Instantiate(Resources.Load("Prefabs/Gun Throwaway"), mainCamera.transform.position, mainCamera.transform.rotation ) as GameObject;
			// Aim is tilted 35° about the horizontal axis across it, then applied as a 10-unit
			// impulse.
			thrownGun.rigidbody.AddForce(Quaternion.AngleAxis(-35.0f, axis) * gunEnd.forward * 10.0f, ForceMode.Impulse);
			thrownGun.rigidbody.AddTorque(new Vector3(2f, 3f, 1f));
			Destroy(thrownGun, 3f);
			gunThrowawaySound.Play();
		}
	}
			
	void Update () {
		if(!isGunVisible && hadGunOnce) {
			InstructionsOverlay.Display("TAKE DOWN AN ENEMY OR GET A GUN FROM THE FLOOR ", 2f, 0.3f, TextOverlayFonts.RobotoThin, new Color(1f, 1f, 1f, 1f), 0f, "knowsGUNPICKUP");
		}
		_camera.camera.enabled = true;
		
		gunTop.renderer.enabled = true;
		// The lookup repeats every frame until the object exists.
		if(gunTrigger == null) {
			gunTrigger = GameObject.Find("Pistolet/Rekojesc/Spust");
		}
		if(mainCamera == null){
			mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		}
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5F, 0.5F, 0));
		Debug.DrawRay(ray.origin, ray.direction.normalized * 5f, Color.red);
		Debug.DrawRay(transform.position, ray.direction.normalized * 5f, Color.green);
		UpdateGunRotation();
		if(Input.GetMouseButton(0)) {
			// The first click only locks the cursor. Setting lastShootTime ahead delays the next
			// shot to 2·TimeBetweenFire − 0.02 s; with 0.3 that is 0.58 s.
			if(! Screen.lockCursor) {
				Screen.lockCursor = true;
				lastShootTime = Time.time + TimeBetweenFire - 0.02f;
			}else if(takedownOver && Time.time - lastShootTime > TimeBetweenFire){
				Firing(ray);	
			}
		}

		// Because lastShootTime also moves on takedowns and empty clicks, the flash is cleared 0.2
		// s after any of them.
		if( Time.time - lastShootTime > 0.2f ) {
			muzzleFlash.renderer.enabled = false;
			muzzleLight.enabled = false;
			muzzleFlash.animation.Stop();
		}

		if( Input.GetMouseButton(1) || Input.GetKey(KeyCode.R) ) {
			ThrowGun();
		}else{
			// Releasing the throw input re-arms ThrowGun, so one press throws at most once.
			justThrownOne = false;
		}

		if( timeOfForcedThrowAway != 0 && timeOfForcedThrowAway < Time.time ) {
			ThrowGun();
			timeOfForcedThrowAway = 0;
		}

	}

	public void ThrowGun() {
		// A throw is refused within a third of TimeBetweenFire after the last shot.
		if( isGunVisible && Time.time - lastShootTime > TimeBetweenFire / 3f && !justThrownOne ) {
			throwFlag = true;
			HideGun();
			ilosc_naboi = 0;
			justThrownOne = true;
			InstructionsOverlay.SetPlayerKnowledge("knowsGUNTHROW", true);
		}
	}

	void Firing (Ray ray)
	{
		if(!isGunVisible) {
			RaycastHit hit = new RaycastHit();
			// Only EnemiesLayer colliders within 3 units count.
			if (Physics.Raycast(ray, out hit, 3.0f, EnemiesLayer)) {
				takedownOver = false;
				lastShootTime = Time.time;
				ShowGun();
				hit.collider.gameObject.GetComponent<Enemy>().Kill(true); 
				// The push direction is the horizontal line from the player to the enemy, turned
				// 45° about up.
				Vector3 direction = Quaternion.AngleAxis(45.0f, Vector3.up) * (hit.transform.position - transform.position).normalized;
				hit.collider.gameObject.GetComponent<Enemy>().takeDownKicker(direction, hit.point);
				enemyPosition = hit.collider.gameObject.transform.position;
				destPosition = enemyPosition;
				destPosition.y = transform.position.y;
				// This gives 0.5 s of sliding, then 0.1 s before takedownOver is set again.
				takedownTimeLeft = 0.5f;
				timeControllerPlayer.fastForwardTime = 0.5f;
				InstructionsOverlay.SetPlayerKnowledge("knowsTAKEDOWN", true);
				GlowHitter.HitHard();
			}
		}else{
			// lastShootTime updates on dry clicks too, so they follow the fire rate and delay
			// throws.
			lastShootTime = Time.time;
			if(ilosc_naboi > 0) {
				FireGun();
			}else{

				gunGun.animation.Play("no_amo_pistolet");
				gunTrigger.animation.Play ("Shot_spust");
				
				string[][] taunts = new string[][] {
					new string[] { " NO ", "AMMO" }, 
					new string[] { " NO ", "BULLETS" }, 
					new string[] { "I'M", "EMPTY" }, 
					new string[] { "ALL", "GONE" },
					new string[] { "THIS", "THING", " IS ", "EMPTY" },
					new string[] { " I ", "AM", "OUT" } };

				// The upper bound is exclusive, so any of the six taunts can be chosen.
				int tauntIndex = Random.Range(0, taunts.Length);

				TextOverlay.Display(taunts[tauntIndex], 0.4f, TextOverlayFonts.RobotoThin, new Color(1f,1f,1f,1f));


				gunNoAmmoSound.Play();
				
				// The throw is scheduled only once, 0.12 s later. PickupGun clears it.
				if(timeOfForcedThrowAway == 0) {
					timeOfForcedThrowAway = Time.time + 0.12f;
				}

			}
		}
	}

	void FireGun() {
		InstructionsOverlay.SetPlayerKnowledge("knowsSHOOTING", true);
		ilosc_naboi -= 1;
		Transform cameraTransform = Camera.main.transform;
		RaycastHit hit = new RaycastHit();
		gunShotSound.Play();
		Vector3 flyTarget;


		if (Physics.Raycast(Camera.main.ViewportPointToRay(new Vector3(0.5F, 0.5F, 0)), out hit, 500f, hitMask))
		{
			// For hits within 2 units, the shot aims at a point 20 units ahead of the camera
			// instead of the hit point.
			if(Vector3.Distance(transform.position, hit.point) > 2.0f) {
				flyTarget = (hit.point - gunEnd.transform.position).normalized;
			}else{
				flyTarget = (cameraTransform.position + cameraTransform.forward * 20f - gunEnd.transform.position).normalized;
			}
		}else{
			flyTarget = (cameraTransform.position + cameraTransform.forward * 200f - gunEnd.transform.position).normalized;
		}
		GameObject bullet = Instantiate(bulletPrefab, gunEnd.position, Quaternion.LookRotation(flyTarget, Vector3.up)) as GameObject;

		bullet.rigidbody.AddForce(flyTarget * force, ForceMode.Impulse);

		RaycastHit wallHit;
		// A 2-unit ray from the muzzle checks for Level geometry directly in front of it.
		bool overLapHit = Physics.Raycast(new Ray(gunEnd.position, flyTarget), out wallHit, 2f, 1 << LayerMask.NameToLayer("Level"));
		if(overLapHit) {
			Debug.Log("Hits wall");
			NavMeshHit navHit;
			Vector3 decalHitPos = wallHit.point + flyTarget * 0.5f;
			// The decal is placed only if a navmesh point lies within 2 units of a spot 0.5 units
			// past the wall. The bullet then ignores that wall's collider.
			NavMesh.SamplePosition(decalHitPos, out navHit, 2f, int.MaxValue);
			if(navHit.hit) {
				wallHit.collider.gameObject.GetComponent<Decals>().SpawnDecal(wallHit.point, wallHit.normal);
				Physics.IgnoreCollision(bullet.collider, wallHit.collider);
			}
		}

		// Enemies within 25 units of the muzzle are alerted.
		MobManager.AlertEnemies(gunEnd.transform.position, 25f);
		
		bullet.tag = "PlayerBullet";
		
		
		// The last round plays the empty-top animation instead of the normal one.
		if (ilosc_naboi == 0) {
			gunGun.animation.Play("Shot");
			gunTop.animation.Play("no_amo_gora");
		}else{
			gunGun.animation.Play("Shot");
			gunTop.animation.Play("shot_gora");
		}
		muzzleFlash.renderer.enabled = true;
		// Rewinding restarts the flash animation on every shot, even if it is still playing.
		muzzleFlash.animation.Rewind();
		muzzleFlash.animation.Play("Shot_flesh");

		muzzleLight.enabled = true;
	}
}
