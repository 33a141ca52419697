/*
 * Drives guard AI in a built level through Guard(position, facing) and checks Enemy.CurrentState
 * over time: wandering to waypoints, spotting the player by cone, range and line of sight,
 * returning to Wander after losing sight, burst fire, turret mode, the effects of a kill, limb
 * hits, alerts by hearing range, and SpawnGroup spawning. Shots are seen by counting
 * BulletTrailEnemy components each frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuardTests : SceneTest {
	static readonly Vector3 Back = new Vector3(0, 0, -1);

	[Fact]
	public void GuardWandersToAWaypointThenSpotsAndShootsThePlayer() {
		GameObject player = Level();
		// The waypoint is about 3.2 units from the guard's start; after 3 s the guard must be
		// within 1.1 of it and still wandering.
		Program.BuildWaypoint(new Vector3(1, 0, 8));
		Enemy guard = Guard(new Vector3(0, 0, 5), Vector3.forward);
		Run(3);
		Assert.Equal(Enemy.AiState.Wander, guard.CurrentState);
		Assert.True(Vector3.Distance(guard.transform.position, new Vector3(1, 0, 8)) <= 1.1f);

		guard.transform.forward = player.transform.position - guard.transform.position;
		Run(0.5f);
		Assert.Equal(Enemy.AiState.Attack, guard.CurrentState);
		Run(1.2f);
		BulletTrailEnemy bullet = Found<BulletTrailEnemy>().First();
		Assert.Equal("EnemyBullet", bullet.tag);
		Assert.True(Vector3.Angle(bullet.rigidbody.velocity, player.transform.position - bullet.transform.position) < 20);
	}

	[Fact]
	public void GuardTurnsAsItWalksAndSeesThePlayerAheadOnItsPath() {
		Level();
		Program.BuildWaypoint(new Vector3(0, 0, 2));
		// From z 12 the player is beyond vision range, as the theory below shows, so only walking
		// toward the waypoint at z 2 brings it into sight; within 0.2 s the guard already faces
		// its path.
		Enemy guard = Guard(new Vector3(0, 0, 12), Vector3.forward);
		Run(0.2f);
		Assert.True(Vector3.Angle(guard.transform.forward, Back) < 1);
		Run(2);
		Assert.Equal(Enemy.AiState.Attack, guard.CurrentState);
	}

	[Theory]
	[InlineData(5f, 1f, false)] // the player is behind the guard
	[InlineData(12f, -1f, false)] // beyond its vision range
	[InlineData(6f, -1f, true)] // behind a wall
	public void GuardDoesNotSeeAPlayerOutOfItsConeRangeOrSight(float distance, float facing, bool wall) {
		Level();
		if (wall) {
			// The wall, 4 by 4 and 0.5 thick, stands at z 3 between the guard at z 6 and the
			// player.
			Box("Wall", "Level", new Vector3(0, 1, 3), new Vector3(4, 4, 0.5f));
		}
		Enemy guard = Guard(new Vector3(0, 0, distance), new Vector3(0, 0, facing));
		Run(1);
		Assert.Equal(Enemy.AiState.Wander, guard.CurrentState);
	}

	[Fact]
	public void GuardWandersAgainTwoSecondsAfterLosingSight() {
		Level();
		Enemy guard = Guard(new Vector3(0, 0, 6), Back);
		Run(0.5f);
		Assert.Equal(Enemy.AiState.Attack, guard.CurrentState);
		Box("Wall", "Level", new Vector3(0, 1, 3), new Vector3(4, 4, 0.5f));
		// The wall cuts sight; the state holds for 1.8 s but is Wander by 2.2 s, bracketing the
		// two-second delay.
		Run(1.8f);
		Assert.Equal(Enemy.AiState.Attack, guard.CurrentState);
		Run(0.4f);
		Assert.Equal(Enemy.AiState.Wander, guard.CurrentState);
	}

	[Fact]
	public void GuardFiresInBurstsOfThreeToFiveWithLongerPausesBetween() {
		Level();
		Guard(new Vector3(0, 0, 6), Back);
		List<float> shots = new List<float>();
		for (int frame = 0; frame < 60 * 8; frame++) {
			Engine.Step(1 / 60f);
			if (Found<BulletTrailEnemy>().Length > shots.Count) {
				shots.Add(Time.time);
			}
		}
		int burst = 1;
		List<int> bursts = new List<int>();
		// A gap of 0.6 s or more closes a burst: its count is stored and restarts at 1 for the
		// shot after the gap. For gaps short, short, long the stored burst is 3; the burst still
		// open at the end is never stored.
		for (int i = 1; i < shots.Count; i++) {
			float gap = shots[i] - shots[i - 1];
			Assert.True(gap >= 0.3f && gap < 0.45f || gap >= 0.6f && gap < 1.15f, "gap " + gap);
			if (gap >= 0.6f) {
				bursts.Add(burst);
				burst = 0;
			}
			burst++;
		}
		Assert.NotEmpty(bursts);
		Assert.All(bursts, b => Assert.InRange(b, 3, 5));
	}

	[Fact]
	public void TurretGuardIsNotRegisteredAndFiresAtItsTarget() {
		Level();
		Guard(Vector3.zero, Vector3.forward);
		// The first Guard call leaves guardPrefab set; it is then switched to TurretMode with a
		// target, so the second guard comes out as a turret.
		guardPrefab.GetComponent<Enemy>().CurrentState = Enemy.AiState.TurretMode;
		Transform target = Program.Make("Target").transform;
		target.position = new Vector3(10, 1, 6);
		guardPrefab.GetComponent<Enemy>().TurretTarget = target;
		Enemy turret = Guard(new Vector3(0, 0, 6), Vector3.forward);
		Assert.DoesNotContain(turret, MobManager.Enemies);
		Run(2);
		BulletTrailEnemy[] bullets = Found<BulletTrailEnemy>();
		Assert.InRange(bullets.Length, 3, 5);
		Assert.All(bullets, b => Assert.True(Vector3.Angle(b.rigidbody.velocity, target.position - b.transform.position) < 20));
	}

	[Fact]
	public void KilledGuardTurnsRedDropsItsGunAndGlassesIsCountedAndRemoved() {
		Application.SetLevels(4, "Title", "New First", "Bar", "Corridor", "ArtLobby");
		Level();
		GameObject.Find("ScriptsPlace").GetComponent<ComboManager>().ComboCutThreshold = 3;
		GUIText words = GameObject.Find("TextOverlay").GetComponent<GUIText>();
		GameObject spawns = Program.Make("Spawns", null, "Spawner");
		SpawnGroup group = spawns.AddComponent<SpawnGroup>();
		group.UnitsToBeSpawned = 2;
		group.spawnCooldown = 100;
		group.SpawnCount = 1;
		Enemy guard = Guard(new Vector3(0, 0, 6), Vector3.forward);
		Guard(new Vector3(3, 0, 6), Vector3.forward);
		guard.SpawnGroup = group;
		List<Enemy> killed = new List<Enemy>();
		// The listener is removed right after Kill, so finding the guard in killed shows
		// EnemyKilled is raised during Kill itself.
		System.Action<Enemy> listener = e => killed.Add(e);
		MobManager.EnemyKilled += listener;
		Run(0.1f);
		guard.Kill();
		MobManager.EnemyKilled -= listener;
		Engine.Step(1 / 60f);

		Assert.Equal(Enemy.AiState.Dead, guard.CurrentState);
		Assert.Same(Resources.Load("Materials/RED STUFF"), guard.GetComponentInChildren<SkinnedMeshRenderer>().material);
		Assert.Equal(LayerMask.NameToLayer("DeadBody"), guard.gameObject.layer);
		Assert.Equal(0, group.SpawnCount);
		Assert.Equal(new[] { guard }, killed);
		Assert.NotNull(GameObject.Find("Gun Pickup(Clone)"));
		Assert.NotNull(GameObject.Find("okulary(Clone)"));
		Assert.False(guard.Glasses.gameObject.activeSelf);
		Assert.Equal(" 3 ", words.text);
		Run(3);
		Assert.True(guard == null);
	}

	[Fact]
	public void PlayerBulletOnALimbKillsTheGuardAndOnADeadBodyHalvesTheBlood() {
		Level();
		Enemy guard = Guard(new Vector3(0, 0, 6), Vector3.forward);
		Engine.Step(1 / 60f);
		GameObject bullet = Program.Make("Bullet", null, "EnemyBullet");
		Collision hit = new Collision(bullet, new Vector3(0, 0, 10), new ContactPoint(new Vector3(0, 1, 6), Back));
		guard.ragdollRoot.SendMessage("OnCollisionEnter", hit);
		Assert.Equal(Enemy.AiState.Wander, guard.CurrentState);

		bullet.tag = "PlayerBullet";
		guard.ragdollRoot.SendMessage("OnCollisionEnter", hit);
		Assert.Equal(Enemy.AiState.Dead, guard.CurrentState);
		guard.ragdollRoot.SendMessage("OnCollisionEnter", hit);
		float[] blood = Found<ParticleSystem>().Select(p => p.emissionRate).ToArray();
		Assert.Equal(new[] { 10f, 5f }, blood);
	}

	[Fact]
	public void AttackAlertsWanderingAndIdleGuardsWithinHearingRange() {
		Level();
		Program.BuildWaypoint(new Vector3(20, 0, 20));
		Program.BuildWaypoint(new Vector3(40, 0, 40));
		Enemy attacker = Guard(new Vector3(0, 0, 6), Back);
		Enemy near = Guard(new Vector3(10, 0, 6), Vector3.forward);
		Enemy idle = Guard(new Vector3(5, 0, 8), Vector3.forward);
		Enemy far = Guard(new Vector3(70, 0, 6), Vector3.forward);
		Assert.Equal(new[] { attacker, near, idle, far }, MobManager.Enemies);
		Engine.Step(1 / 60f);
		idle.SetAiState(Enemy.AiState.Idle);
		attacker.SetAiState(Enemy.AiState.Attack);
		// The attacker alerts near (10 away) and idle (about 5.4 away) but not far, 70 away.
		Assert.Equal(Enemy.AiState.RunToPoint, near.CurrentState);
		Assert.Equal(Enemy.AiState.RunToPoint, idle.CurrentState);
		Assert.Equal(Enemy.AiState.Wander, far.CurrentState);

		// A shot alerts only those within its range.
		MobManager.AlertEnemies(new Vector3(70, 0, 40), 25);
		// far at (70, 0, 6) is 34 from (70, 0, 40), outside 25, but 14 from (70, 0, 20), inside;
		// (25, 0, 25) is about 7.1 from (20, 0, 20) and 21.2 from (40, 0, 40).
		Assert.Equal(Enemy.AiState.Wander, far.CurrentState);
		MobManager.AlertEnemies(new Vector3(70, 0, 20), 25);
		Assert.Equal(Enemy.AiState.RunToPoint, far.CurrentState);
		Assert.Equal(new Vector3(20, 0, 20), NavManager.GetClosestNavPoint(new Vector3(25, 0, 25)));

		Assert.False(MobManager.TheyAreAllDead);
		// A copy is iterated so the loop is not affected if Kill changes MobManager.Enemies.
		foreach (Enemy guard in MobManager.Enemies.ToList()) {
			guard.Kill();
		}
		Assert.True(MobManager.TheyAreAllDead);
	}

	[Fact]
	public void SpawnGroupSpawnsAfterEachCooldownUpToMaxUnitAtOnce() {
		GameObject player = Level();
		SpawnGroup group = Program.Make("Spawns", null, "Spawner").AddComponent<SpawnGroup>();
		guardPrefab = Program.BuildGuard(LayerMask.NameToLayer("Enemy"));
		group.EnemyObject = guardPrefab;
		group.UnitsToBeSpawned = 3;
		group.spawnCooldown = 1;
		// A spawner where the player stands weighs nothing in the choice.
		Program.Make("At player", group.transform).AddComponent<Spawner>().transform.position = player.transform.position;
		GameObject far = Program.Make("Far", group.transform);
		far.transform.position = new Vector3(0, 0, 30);
		far.AddComponent<Animation>().clip = "Spawn";
		far.AddComponent<Spawner>();

		Run(1.1f);
		Assert.Single(MobManager.Enemies);
		Assert.Same(group, MobManager.Enemies[0].SpawnGroup);
		Assert.Equal("Spawn", far.animation.playing);
		Run(3);
		// By 4.1 s only two units exist despite the one-second cooldown; a kill lets the third and
		// last appear within 0.1 s, after which nothing more spawns.
		Assert.Equal(2, MobManager.Enemies.Count);
		// Every guard stands at z 30, so the spawner at the player's position is never chosen.
		Assert.All(MobManager.Enemies, e => Assert.Equal(30, e.transform.position.z, 1));
		MobManager.Enemies[0].Kill();
		Run(0.1f);
		Assert.Equal(3, MobManager.Enemies.Count);
		Assert.Equal(0, group.UnitsToBeSpawned);
		Run(2);
		Assert.Equal(3, MobManager.Enemies.Count);
	}
}
