/*
 * Checks the player's gun, takedowns and deaths, and the slow motion that follows movement, using
 * Level() for a ready scene with the player and overlays. Shots, throws and pickups are driven
 * through mouse and key state set on Input and held for single frames. The results are read back
 * from shootBullets, Enemy, the overlays and the camera effects. Several tests set Time.timeScale
 * low or watch it change, to check that camera effects follow real time and that time moves toward
 * a target set by what the player does.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest {
	[Fact]
	public void FirstClickLocksTheCursorThenEachClickFiresAPlayerBulletAndAlertsGuardsNearby() {
		shootBullets gun = Level().GetComponent<shootBullets>();
		Enemy near = Guard(new Vector3(0, 0, 20), Vector3.forward);
		Enemy far = Guard(new Vector3(0, 0, 30), Vector3.forward);
		// A wall with Decals stands at z 10, short of both guards.
		Box("Wall", "Level", new Vector3(0, 1, 10), new Vector3(4, 4, 0.5f)).AddComponent<Decals>();
		Engine.Step(1 / 60f);
		gun.PickupGun();
		int rounds = gun.ilosc_naboi;
		// Ammo after a pickup is expected to fall between 3 and 6.
		Assert.InRange(rounds, 3, 6);
		// The first click only locks the cursor; no bullet may exist yet.
		Click();
		Assert.True(Screen.lockCursor);
		Assert.Empty(Found<BulletBehaviour>());

		Run(0.4f);
		Click();
		BulletBehaviour bullet = Found<BulletBehaviour>().Single();
		Assert.Equal("PlayerBullet", bullet.tag);
		Assert.Equal(rounds - 1, gun.ilosc_naboi);
		Assert.True(Vector3.Angle(bullet.rigidbody.velocity, Vector3.forward) < 1);
		Assert.True(gun.gunShotSound.isPlaying);
		Assert.True(gun.muzzleFlash.renderer.enabled);
		// Only the guard at 20 units is expected to hear the shot and run to it; the one at 30
		// keeps wandering.
		Assert.Equal(Enemy.AiState.RunToPoint, near.CurrentState);
		Assert.Equal(Enemy.AiState.Wander, far.CurrentState);
		Run(1);
		// One second later the bullet object is expected to be gone.
		Assert.Empty(Found<BulletBehaviour>());
	}

	[Fact]
	public void EmptyGunShowsATauntAndThrowsItselfAfterAMoment() {
		shootBullets gun = ArmedPlayer();
		// With zero rounds a click shows one of the taunt words instead of firing.
		gun.ilosc_naboi = 0;
		Input.SetMouseButton(0, true);
		Engine.Step(1 / 60f);
		Input.SetMouseButton(0, false);
		string[] taunts = { " NO ", "I'M", "ALL", "THIS", " I " };
		Assert.Contains(GameObject.Find("TextOverlay").GetComponent<GUIText>().text, taunts);
		// At 0.1 s the gun is still held; by 0.2 s it is gone and thrown at over 5 units per
		// second.
		Run(0.1f);
		Assert.True(gun.isGunVisible);
		Run(0.1f);
		Assert.False(gun.isGunVisible);
		GameObject thrown = GameObject.Find("Gun Throwaway(Clone)");
		Assert.True(thrown.rigidbody.velocity.magnitude > 5);
	}

	[Fact]
	public void ThrowNeedsAThirdOfTheFireIntervalSinceTheLastShot() {
		shootBullets gun = ArmedPlayer();
		Input.SetMouseButton(0, true);
		Engine.Step(1 / 60f);
		Input.SetMouseButton(0, false);
		// R on the frame after a shot comes too soon, so the gun must stay visible.
		Input.SetKey(KeyCode.R, true);
		Engine.Step(1 / 60f);
		Input.SetKey(KeyCode.R, false);
		Assert.True(gun.isGunVisible);
		// After 0.1 s the right mouse button does throw, leaving zero rounds.
		Run(0.1f);
		Click(1);
		Assert.False(gun.isGunVisible);
		Assert.Equal(0, gun.ilosc_naboi);

		// The pickup hint shows while the gun is lost.
		InstructionsOverlay.SetPlayerKnowledge("knowsGUNPICKUP", false);
		Engine.Step(1 / 60f);
		GUIText hint = GameObject.Find("InstructionsOverlay").GetComponent<GUIText>();
		Assert.StartsWith("TAKE DOWN AN ENEMY", hint.text);
		Assert.True(hint.color.a > 0);
	}

	[Theory]
	[InlineData(2.5f, true)]
	[InlineData(4f, false)]
	public void ClickWithoutAGunTakesDownAGuardWithinThreeUnits(float distance, bool takenDown) {
		GameObject player = Level();
		Enemy guard = Guard(new Vector3(0, 0, distance), Vector3.forward);
		Engine.Step(1 / 60f);
		// The first click locks the cursor; the second, 0.4 s later, is the takedown.
		Click();
		Run(0.4f);
		Click();
		Run(0.3f);
		shootBullets gun = player.GetComponent<shootBullets>();
		Assert.Equal(takenDown, guard.CurrentState == Enemy.AiState.Dead);
		Assert.Equal(takenDown, gun.isGunVisible);
		// A takedown moves the player forward past z 1 and hands over the gun directly, so no
		// pickup object appears in either case.
		Assert.Equal(takenDown, player.transform.position.z > 1);
		Assert.Null(GameObject.Find("Gun Pickup(Clone)"));
	}

	[Fact]
	public void GunAKilledGuardDropsIsPickedUpOnceAndRemoved() {
		GameObject player = Level();
		Enemy guard = Guard(new Vector3(0, 0, 6), Vector3.forward);
		Engine.Step(1 / 60f);
		GameObject bullet = Program.Make("Bullet", null, "PlayerBullet");
		// A PlayerBullet hitting the ragdoll root kills the guard, which is expected to drop a Gun
		// Pickup with a gunpickupcollider zone.
		guard.ragdollRoot.SendMessage("OnCollisionEnter", new Collision(bullet, Vector3.forward, new ContactPoint(new Vector3(0, 1, 6), -Vector3.forward)));
		GameObject pickup = GameObject.Find("Gun Pickup(Clone)");
		GameObject zone = Found<gunpickupcollider>().Single().gameObject;
		Run(0.2f);
		// While a gun is already held, standing in the zone must leave the pickup in place.
		player.GetComponent<shootBullets>().PickupGun();
		zone.SendMessage("OnTriggerStay", player.collider);
		Engine.Step(1 / 60f);
		Assert.True(pickup);

		// After a throw and a 0.2 s wait, the same zone picks the gun up and the pickup object is
		// destroyed.
		player.GetComponent<shootBullets>().ThrowGun();
		Run(0.2f);
		zone.SendMessage("OnTriggerStay", player.collider);
		Engine.Step(1 / 60f);
		Assert.False(pickup);
		Assert.True(player.GetComponent<shootBullets>().isGunVisible);
	}

	[Fact]
	public void TimeSlowsWhenThePlayerStandsStillAndAudioFollows() {
		GameObject player = Level();
		Run(0.5f);
		Assert.Equal(1, Time.timeScale);
		// A zero vertical axis means standing still; one frame later time has dropped from 1 to
		// 0.95.
		Input.SetAxis("Vertical", 0);
		Engine.Step(1 / 60f);
		Assert.Equal(0.95f, Time.timeScale, 3);
		// After a second of standing still, time reaches 0.01, and fixedDeltaTime follows at 0.08
		// times that, 0.0008.
		Run(1);
		Assert.Equal(0.01f, Time.timeScale, 3);
		Assert.Equal(0.0008f, Time.fixedDeltaTime, 5);
		// The gun sound slows with time, but the overlay's audio stays at pitch 1 and the reverb
		// dry level rises.
		Assert.True(player.GetComponent<shootBullets>().gunShotSound.pitch < 0.5f);
		Assert.Equal(1, GameObject.Find("TextOverlay").audio.pitch);
		Assert.True(player.GetComponent<AudioReverbFilter>().dryLevel > 30000);
		// Standing still widens the view and lowers the bloom.
		Assert.Equal(70, GameObject.Find("Main Camera").camera.fieldOfView, 1);
		Assert.Equal(0.4f, GameObject.Find("Main Camera").GetComponent<Bloom>().bloomIntensity, 2);
	}

	/// <summary>
	/// Targets while standing still: LeftShift held 0.2, off the ground 0.7, fire held 0.3, just
	/// shot 0.2, throwing 0.5, fast-forward 1, and turning the camera 0.5.
	/// </summary>
	[Theory]
	[InlineData("ballet", 0.2f)]
	[InlineData("air", 0.7f)]
	[InlineData("firing", 0.3f)]
	[InlineData("shot", 0.2f)]
	[InlineData("throwing", 0.5f)]
	[InlineData("fastforward", 1f)]
	[InlineData("turning", 0.5f)]
	public void StandingStillTimeStepsToTheTargetOfWhatThePlayerDoes(string doing, float target) {
		GameObject player = Level();
		Input.SetAxis("Vertical", 0);
		Engine.Step(1 / 60f);
		Input.SetKey(KeyCode.LeftShift, doing == "ballet");
		player.GetComponent<CharacterMotor>().grounded = doing != "air";
		Input.SetMouseButton(0, doing == "firing");
		Transform camera = GameObject.Find("Main Camera").transform;
		for (int frame = 0; frame < 60; frame++) {
			// Shot, throw, fast-forward and turning are re-applied every frame, so the state holds
			// across all 60 frames, one second, before time is read.
			if (doing == "shot") player.GetComponent<shootBullets>().lastShootTime = Time.time;
			if (doing == "throwing") player.GetComponent<shootBullets>().throwFlag = true;
			if (doing == "fastforward") player.GetComponent<TimeController>().fastForwardTime = 1;
			if (doing == "turning") camera.rotation = Quaternion.Euler(0, frame * 10, 0);
			Engine.Step(1 / 60f);
		}
		Assert.Equal(target, Time.timeScale, 2);
	}

	[Fact]
	public void EnemyBulletKillsThePlayerAndTheLevelRestartsAfterTheGreyRamp() {
		// Current index 2 must be reloaded after death, not advanced.
		Application.SetLevels(2, "Title", "New First", "Bar");
		GameObject player = Level();
		Engine.Step(1 / 60f);
		GameObject bullet = Program.Make("Bullet", null, "EnemyBullet");
		bullet.AddComponent<SphereCollider>();
		bullet.AddComponent<BulletTrailEnemy>();
		Transform camera = GameObject.Find("Main Camera").transform;
		Vector3 seen = camera.position;
		// The enemy bullet enters the HITBOX trigger: look and movement switch off at once and the
		// grayscale effect turns on.
		GameObject.Find("HITBOX").SendMessage("OnTriggerEnter", bullet.collider);
		Assert.False(player.GetComponent<MouseLook>().enabled);
		Assert.False(player.GetComponent<CharacterMotor>().enabled);
		Assert.True(camera.GetComponent<GrayscaleEffect>().enabled);
		Run(0.4f);
		// 0.4 s in, the grey ramp is expected near its middle and the camera has moved.
		Assert.InRange(camera.GetComponent<GrayscaleEffect>().rampOffset, 0.4f, 0.6f);
		Assert.NotEqual(seen, camera.position);
		Run(0.5f);
		// By 0.9 s the scene is reloaded: the player object is gone and index 2 is loaded again.
		Assert.Null(GameObject.Find("Ziomboy"));
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void GodModeIgnoresBulletsButNotAFall() {
		Application.SetLevels(1, "Title", "New First");
		GameObject player = Level();
		Engine.Step(1 / 60f);
		GameObject bullet = Program.Make("Bullet", null, "EnemyBullet");
		bullet.AddComponent<SphereCollider>();
		bullet.AddComponent<BulletTrailEnemy>();
		GameObject.Find("HITBOX").GetComponent<PlayerHitByBullet>().isAFuckingGod = true;
		GameObject.Find("HITBOX").SendMessage("OnTriggerEnter", bullet.collider);
		Run(1);
		// One second after the hit, look control is still on, so the bullet was ignored.
		Assert.True(player.GetComponent<MouseLook>().enabled);
		// Held below the fall height, the death plays once: one ramp and one camera move.
		Transform camera = GameObject.Find("Main Camera").transform;
		// The camera offset from the player is taken before the fall, so the fall itself cancels
		// out of the later check.
		Vector3 seen = camera.position - player.transform.position;
		player.transform.position = new Vector3(0, -4, 0);
		Run(0.4f);
		Assert.InRange(camera.GetComponent<GrayscaleEffect>().rampOffset, 0.4f, 0.6f);
		Run(0.3f);
		// Only the camera's death move counts toward the 1.1 to 1.35 range, since the player's own
		// position is subtracted.
		Assert.InRange((camera.position - player.transform.position - seen).magnitude, 1.1f, 1.35f);
		Run(0.3f);
		Assert.Null(GameObject.Find("Ziomboy"));
	}

	[Fact]
	public void CameraEffectsRunOnRealTimeEvenWhenTimeAlmostStops() {
		GameObject camera = Program.Make("Main Camera", null, "MainCamera");
		GlowEffect glow = camera.AddComponent<GlowEffect>();
		camera.AddComponent<CameraShaker>();
		camera.AddComponent<GlowHitter>();
		CameraAction action = camera.AddComponent<CameraAction>();
		Engine.Step(1 / 60f);
		// Time is set almost to a stop after the first frame; the move, the shake and the glow
		// fades below must still finish in real time.
		Time.timeScale = 0.01f;

		// Move to z 1 over 0.5 s; it must be done by 0.6 s.
		action.Move(new Vector3(0, 0, 1), 0.5f);
		CameraShaker.Shake(0.3f, 2, 1);
		Run(0.1f);
		Assert.True(Quaternion.Angle(Quaternion.identity, camera.transform.rotation) > 0.1f);
		Run(0.5f);
		Assert.Equal(1, camera.transform.position.z, 3);
		// The shake is over and the camera is back where it was.
		Assert.True(Quaternion.Angle(Quaternion.identity, camera.transform.rotation) < 0.01f);
		// Two rotations taken 0.2 s apart must match exactly, so nothing keeps nudging the camera
		// after the shake.
		Quaternion still = camera.transform.rotation;
		Run(0.2f);
		Assert.True(still.eulerAngles == camera.transform.rotation.eulerAngles);

		// Soft, normal and hard glow hits fade out over half a second.
		GlowHitter.HitSoftly();
		// Each hit sets the red tint outright: 0.05, 0.2, then 0.5, with the hard hit replacing
		// the earlier values.
		Assert.Equal(0.05f, glow.glowTint.r, 3);
		GlowHitter.Hit();
		Assert.Equal(0.2f, glow.glowTint.r, 3);
		GlowHitter.HitHard();
		Assert.Equal(0.5f, glow.glowTint.r, 3);
		Run(0.25f);
		// Halfway through a half-second fade from 0.5 the tint is expected near 0.25, inside the
		// 0.2 to 0.26 window.
		Assert.InRange(glow.glowTint.r, 0.2f, 0.26f);
		Run(0.3f);
		// 0.55 s after the hard hit the fade is complete and alpha is 0.
		Assert.Equal(0, glow.glowTint.a);
	}

	[Fact]
	public void FlickerPulsesTheBlacknessUntilResetAndMakeAllBlackBlacksItOut() {
		// Glow components are present because the flicker is also expected to raise the glow tint.
		Program.Make("Main Camera").AddComponent<GlowEffect>().gameObject.AddComponent<GlowHitter>();
		Renderer blackness = Program.Make("FlickeringBlackness").AddComponent<MeshRenderer>();
		GeneralFlicker flicker = Program.Make("Flicker").AddComponent<GeneralFlicker>();
		Engine.Step(1 / 60f);
		// Flickering starts from the static ENABLED flag, not from the component instance.
		GeneralFlicker.ENABLED = true;
		for (int frame = 0; frame < 30; frame++) {
			Engine.Step(1 / 60f);
			// On every frame while flickering, the blackness alpha stays between 0.25 and 0.75.
			Assert.InRange(blackness.material.color.a, 0.25f, 0.75f);
		}
		Assert.True(GameObject.Find("Main Camera").GetComponent<GlowEffect>().glowTint.r > 0);
		// Reset brings alpha to 0 within 0.1 s; MakeAllBlack then raises it to 1.
		flicker.Reset();
		Run(0.1f);
		Assert.Equal(0, blackness.material.color.a);
		flicker.MakeAllBlack();
		Run(0.1f);
		Assert.Equal(1, blackness.material.color.a);
	}
}
