/*
 * Main registers the build's levels, builds the shared level objects, two waypoints and a guard
 * copied from a prefab, then steps frames until thirty seconds pass or another level loads. Before
 * each Engine.Step it sets the simulated player's axis, position and mouse button from the guard's
 * distance and state and from the hint text. After each step it prints changes in guard state,
 * overlay text and visible hints. Every builder creates its objects through Make, and all building
 * must come before any lookup by name.
 */
using UnityEngine;

/// <summary>
/// Plays the engine's part for the level "New First": builds the objects the scripts look up, runs
/// frames at 60 per second and feeds input, and prints what a player would see.
/// </summary>
public static class Program {
	/// <summary>
	/// Real seconds per frame; Engine.Step multiplies it by Time.timeScale to get Time.deltaTime.
	/// </summary>
	const float Frame = 1 / 60f;

	/// <summary>
	/// With a parent, the object is moved onto the parent's world position, so a child starts at
	/// its parent's origin: the camera starts at the player's (0, 1, 0) before it is raised to (0,
	/// 1.6, 0).
	/// </summary>
	public static GameObject Make(string name, Transform parent = null, string tag = "Untagged") {
		GameObject g = new GameObject(name);
		g.tag = tag;
		if (parent != null) {
			g.transform.parent = parent;
			g.transform.position = parent.position;
		}
		return g;
	}

	public static void Main() {
		// Marks index 1, "New First", as loaded; the frame loop stops once a script loads any
		// other index.
		Application.SetLevels(1, "Title", "New First", "Bar", "Corridor", "ArtLobby", "CEO Apartment", "Final");
		UnityEngine.Random.seed = 7;
		GameObject player = BuildLevel();
		// These lookups by name succeed only because BuildLevel has already made both overlays.
		GUIText words = GameObject.Find("TextOverlay").GetComponent<GUIText>();
		GUIText hints = GameObject.Find("InstructionsOverlay").GetComponent<GUIText>();
		BuildWaypoint(new Vector3(-1, 0, 9));
		BuildWaypoint(new Vector3(1, 0, 10));

		// Only this copy, at (0, 0, 18) and turned to face -z toward the player, takes part in
		// frames; the prefab stays out of the scene.
		Enemy guard = (Object.Instantiate(BuildGuard(LayerMask.NameToLayer("Enemy")), new Vector3(0, 0, 18), Quaternion.LookRotation(Vector3.forward * -1, Vector3.up)) as GameObject).GetComponent<Enemy>();

		string shown = "", hint = "", state = "";
		int loaded = Application.loadedLevel;
		System.Console.WriteLine("Level loaded: " + Application.loadedLevelName);
		// At most 60 * 30 = 1800 frames, which is thirty real seconds.
		for (int frame = 0; frame < 60 * 30 && Application.loadedLevel == loaded; frame++) {
			// The player: clicks once to lock the cursor, walks up to the guard, then takes it down.
			bool walking = guard && Vector3.Distance(player.transform.position, guard.transform.position + Vector3.up) > 2.2f;
			// Walking lasts while the guard exists and lies more than 2.2 from a point one unit
			// above its origin: at the start, (0, 1, 0) to (0, 1, 18) is 18.
			Input.SetAxis("Vertical", walking ? 1 : 0);
			if (walking) {
				// At time scale 1 this adds 3 / 60 = 0.05 along the player's forward each frame.
				player.transform.position += player.transform.forward * 3 * Time.deltaTime;
			}
			// A click is wanted on frame 30, beside a guard that is not dead, or while the hint
			// reads "click for next level".
			bool click = frame == 30 || (!walking && guard && guard.CurrentState != Enemy.AiState.Dead) || hints.text == "click for next level";
			// The button is pressed only while it is up, so a click wanted over many frames
			// alternates press and release, and GetMouseButtonDown sees a new press every other
			// frame.
			Input.SetMouseButton(0, click && !Input.GetMouseButton(0));
			Engine.Step(Frame);

			if (guard && guard.CurrentState.ToString() != state) {
				state = guard.CurrentState.ToString();
				System.Console.WriteLine("Guard: " + state);
			}
			// Only non-empty text that differs from the last frame's is printed, so text that
			// comes back after a blank frame prints again.
			if (words.text != shown && words.text != "") {
				System.Console.WriteLine("TextOverlay: " + words.text);
			}
			shown = words.text;
			// A hint prints only while visible, so a hint that changes while hidden prints once
			// its alpha rises above zero.
			if (hints.text != hint && hints.color.a > 0) {
				hint = hints.text;
				System.Console.WriteLine("Hint: " + hint);
			}
		}
		System.Console.WriteLine("Level loaded: " + Application.loadedLevelName);
	}

	// What every level holds: the managers, the player, the overlays, the crosshair and the blackness.
	public static GameObject BuildLevel() {
		BuildManagers();
		GameObject player = BuildPlayer(LayerMask.NameToLayer("Level"), LayerMask.NameToLayer("Enemy"));
		BuildTextOverlay();
		BuildInstructionsOverlay();
		Make("celownik").AddComponent<GUITexture>();
		Make("Blackness").AddComponent<GUITexture>().enabled = false;
		return player;
	}

	// The managers of a level, on "ScriptsPlace"; they come first in a level.
	public static GameObject BuildManagers() {
		GameObject scripts = Make("ScriptsPlace");
		scripts.AddComponent<AudioSource>();
		scripts.AddComponent<LevelEnder>().isEndLevel = false;
		scripts.AddComponent<MobManager>();
		scripts.AddComponent<NavManager>();
		ComboManager combo = scripts.AddComponent<ComboManager>();
		combo.ComboCountFont = Resources.Load("Fonts/Roboto-Bold") as Font;
		combo.ComboCutFont = Resources.Load("Fonts/Roboto-Thin") as Font;
		scripts.AddComponent<MusicManager>();
		return scripts;
	}

	// The player "Ziomboy" at (0, 1, 0) facing +z, with the camera, the gun in hand and the hitbox.
	public static GameObject BuildPlayer(int level, int enemies) {
		GameObject player = Make("Ziomboy", null, "Player");
		player.layer = LayerMask.NameToLayer("PlayerController");
		player.transform.position = new Vector3(0, 1, 0);
		player.AddComponent<CharacterController>();
		player.AddComponent<CharacterMotor>();
		player.AddComponent<MouseLook>();
		player.AddComponent<MeshRenderer>();
		GameObject camera = Make("Main Camera", player.transform, "MainCamera");
		camera.transform.position = new Vector3(0, 1.6f, 0);
		camera.AddComponent<Camera>();
		camera.AddComponent<GlowEffect>();
		camera.AddComponent<ColorCorrectionCurves>();
		camera.AddComponent<GrayscaleEffect>().enabled = false;
		camera.AddComponent<Bloom>();
		camera.AddComponent<MouseLook>();
		camera.AddComponent<CameraAction>();
		camera.AddComponent<GlowHitter>();
		camera.AddComponent<LevelBeginner>();
		camera.AddComponent<CameraShaker>();
		Make("HITBOX", player.transform).AddComponent<PlayerHitByBullet>();

		GameObject gun = Make("Pistolet", camera.transform);
		GameObject grip = Make("Rekojesc", gun.transform);
		Make("Spust", grip.transform).AddComponent<Animation>();
		grip.AddComponent<Animation>();
		GameObject top = Make("Gora", gun.transform);
		top.AddComponent<MeshRenderer>();
		top.AddComponent<Animation>();
		GameObject flash = Make("Flash", gun.transform);
		flash.AddComponent<MeshRenderer>();
		flash.AddComponent<Animation>();
		GameObject bullet = Make("Bullet");
		// The bullet is made a prefab before its scripts are added, so it never runs in the scene
		// itself and serves shootBullets only as a template.
		Engine.MakePrefab(bullet);
		bullet.AddComponent<Rigidbody>();
		bullet.AddComponent<SphereCollider>();
		bullet.AddComponent<BulletBehaviour>();

		TimeController time = player.AddComponent<TimeController>();
		time.GunFireTime = 0.3f;
		time.LookAroundSens = 5;
		time.TimeAccelerateSpeed = 10;
		time.TimeDecelerateSpeed = 5;
		time.cameraAngle = camera.transform;
		time.filtr_reverb = player.AddComponent<AudioReverbFilter>();
		shootBullets gunScript = player.AddComponent<shootBullets>();
		gunScript.TimeBetweenFire = 0.2f;
		gunScript.force = 30;
		gunScript.bulletPrefab = bullet;
		gunScript.gunEnd = flash.transform;
		gunScript.gunGun = grip;
		gunScript.gunTop = top;
		gunScript.muzzleFlash = flash;
		gunScript.muzzleLight = flash.AddComponent<Light>();
		gunScript.Gun = gun.transform;
		gunScript.gunShotSound = gun.AddComponent<AudioSource>();
		gunScript.timeControllerPlayer = time;
		// One bit per layer: if "Level" were 8 and "Enemy" 9, hitMask would be 256 | 512 = 768 and
		// EnemiesLayer would be 512.
		gunScript.hitMask = (1 << level) | (1 << enemies);
		gunScript.EnemiesLayer = 1 << enemies;
		return player;
	}

	public static NavPoint BuildWaypoint(Vector3 at) {
		GameObject point = Make("NavPoint");
		point.transform.position = at;
		return point.AddComponent<NavPoint>();
	}

	public static GUIText BuildTextOverlay() {
		GUIText words = Make("TextOverlay").AddComponent<GUIText>();
		words.gameObject.AddComponent<AudioSource>();
		words.gameObject.AddComponent<TextOverlay>();
		return words;
	}

	public static GUIText BuildInstructionsOverlay() {
		GUIText hints = Make("InstructionsOverlay").AddComponent<GUIText>();
		hints.fontSize = 40;
		hints.gameObject.AddComponent<InstructionsOverlay>();
		return hints;
	}

	// A guard as its prefab holds it: body, ragdoll root with the glasses, gun and muzzle flash.
	public static GameObject BuildGuard(int layer) {
		GameObject guard = Make("Guard");
		// Engine.Copy remaps references inside this tree, such as ragdollRoot and GunModel, to the
		// copy's own objects. EnemyBullet lies outside the tree, so every copy shares that one
		// prefab.
		Engine.MakePrefab(guard);
		guard.layer = layer;
		BoxCollider box = guard.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(0.8f, 2, 0.8f);
		guard.AddComponent<NavMeshAgent>();
		guard.AddComponent<Animator>();
		Transform root = Make("Root", guard.transform).transform;
		root.gameObject.AddComponent<Rigidbody>();
		// The innermost Make runs first, so the chain Root, Spine1, Spine2, Neck, okulary grows
		// outward from Root.
		Make("okulary", Make("Neck", Make("Spine2", Make("Spine1", root).transform).transform).transform);
		Make("Body", guard.transform).AddComponent<SkinnedMeshRenderer>();
		GameObject gun = Make("Gun", guard.transform);
		gun.AddComponent<MeshRenderer>();
		GameObject flash = Make("Flash", gun.transform);
		flash.AddComponent<MeshRenderer>();
		flash.AddComponent<Animation>();
		GameObject bullet = Make("EnemyBullet");
		Engine.MakePrefab(bullet);
		bullet.AddComponent<Rigidbody>();
		bullet.AddComponent<SphereCollider>();
		bullet.AddComponent<BulletTrailEnemy>();

		Enemy enemy = guard.AddComponent<Enemy>();
		enemy.ragdollRoot = root.gameObject;
		enemy.GunModel = gun.transform;
		enemy.GunEnd = flash.transform;
		enemy.muzzleFlash = flash;
		enemy.muzzleLight = flash.AddComponent<Light>();
		enemy.Bullet = bullet.transform;
		enemy.shotSound = guard.AddComponent<AudioSource>();
		enemy.shotSound1 = guard.AddComponent<AudioSource>();
		enemy.shotSound2 = guard.AddComponent<AudioSource>();
		enemy.Splat1 = guard.AddComponent<AudioSource>();
		enemy.NeckCrack = guard.AddComponent<AudioSource>();
		return guard;
	}
}
