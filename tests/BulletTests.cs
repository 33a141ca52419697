/*
 * Runs bullet and impact scripts through a built scene: trail length and hiding, wall and glass
 * impact effects, a real gun shot, glass slowdown and breaking, and several prop scripts. Each
 * test makes objects with Program.Make, adds components, advances time with Run or Engine.Step,
 * and asserts on transforms, renderers and lifetimes, where a destroyed object tests false or
 * equals null. Hit fakes a collision with the same contact and normal every time, so impact
 * positions can be checked exactly.
 */
using UnityEngine;
using Xunit;

public class BulletTests : SceneTest {
	/// <summary>
	/// The contact is fixed at (0, 1, 5) with normal (0, 0, -1); the particle check below expects
	/// (0, 1, 5.01), 0.01 from the contact against that normal.
	/// </summary>
	static Collision Hit(GameObject by, Vector3 velocity) {
		return new Collision(by, velocity, new ContactPoint(new Vector3(0, 1, 5), new Vector3(0, 0, -1)));
	}

	[Fact]
	public void TrailGrowsWithDistanceAndShrinksAwayAfterAHitThatHidesTheBullet() {
		GameObject bullet = Program.Make("Bullet");
		// At 3 units a second the bullet covers 1.2 units in the first 0.4 s, and 1.2 / 2.4 = 0.5
		// lies inside the 0.4–0.6 band checked below.
		bullet.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 3);
		bullet.AddComponent<SphereCollider>();
		bullet.AddComponent<MeshRenderer>();
		BulletTrail trail = bullet.AddComponent<BulletTrail>();
		BulletBehaviour timed = Program.Make("Timed").AddComponent<BulletBehaviour>();
		Run(0.4f);
		Transform drawn = GameObject.Find("BulletTrail(Clone)").transform;
		Assert.Equal(trail.milage / 2.4f, drawn.localScale.z, 3);
		Assert.True(drawn.localScale.z > 0.4f && drawn.localScale.z < 0.6f);
		Run(0.12f);
		Assert.False(bullet.collider.enabled);
		Run(0.1f);
		Assert.True(bullet.collider.enabled);
		Run(0.3f);
		// By 0.92 s the bullet has gone about 2.76 units, past 2.4, and the scale is held at
		// exactly 1 rather than growing further.
		Assert.Equal(1, drawn.localScale.z);
		Assert.True(timed);

		// The checks right after the send show the hit is handled before SendMessage returns; the
		// trail then shrinks below 0.7 within 0.1 s, is gone by 0.5 s, and the bullet 0.6 s later.
		bullet.SendMessage("OnCollisionEnter", Hit(Program.Make("Wall"), Vector3.zero));
		Assert.False(bullet.renderer.enabled);
		Assert.False(bullet.collider.enabled);
		Run(0.1f);
		Assert.True(drawn.localScale.z < 0.7f);
		Run(0.4f);
		Assert.False(drawn);
		Assert.False(timed);
		Run(0.6f);
		Assert.False(bullet);

		// An enemy's bullet inherits the hit and its origin.
		GameObject enemyBullet = Program.Make("Enemy Bullet");
		enemyBullet.transform.position = new Vector3(1, 2, 3);
		enemyBullet.AddComponent<SphereCollider>();
		BulletTrailEnemy enemyTrail = enemyBullet.AddComponent<BulletTrailEnemy>();
		Assert.True(enemyTrail.originPoint == new Vector3(1, 2, 3));
		Engine.Step(1 / 60f);
		enemyBullet.SendMessage("OnCollisionEnter", Hit(Program.Make("Wall"), Vector3.zero));
		Assert.False(enemyBullet.collider.enabled);
	}

	[Theory]
	[InlineData("Wall", true)]
	[InlineData("Glass", false)]
	public void BulletHitLeavesParticlesAndADecalButGlassGetsNoDecal(string name, bool decal) {
		GameObject wall = Program.Make(name);
		wall.AddComponent<Decals>();
		Engine.Step(1 / 60f);
		// An untagged crate leaves no particles; the next hit, from an object named Bullet and
		// tagged EnemyBullet, does.
		wall.SendMessage("OnCollisionEnter", Hit(Program.Make("Crate"), Vector3.zero));
		Assert.Null(GameObject.Find("WallParticles(Clone)"));

		wall.SendMessage("OnCollisionEnter", Hit(Program.Make("Bullet", null, "EnemyBullet"), Vector3.zero));
		GameObject particles = GameObject.Find("WallParticles(Clone)");
		Assert.True(particles.transform.position == new Vector3(0, 1, 5.01f));
		Assert.Equal(decal, GameObject.Find("WallDecal(Clone)") != null);
		Run(5.1f);
		Assert.False(particles);
		Assert.Equal(decal, GameObject.Find("WallDecal(Clone)") != null);
	}

	[Fact]
	public void ShotAtAWallCloseToTheMuzzleLeavesADecalOnIt() {
		shootBullets gun = ArmedPlayer();
		// The wall's centre is 1.75 units past the muzzle and it is 0.5 thick, so its near face is
		// 1.5 units away.
		Box("Wall", "Level", gun.gunEnd.position + new Vector3(0, 0, 1.75f), new Vector3(4, 4, 0.5f)).AddComponent<Decals>();
		Click();
		Assert.Equal("PlayerBullet", Found<BulletBehaviour>()[0].tag);
		Assert.NotNull(GameObject.Find("WallParticles(Clone)"));
		Assert.NotNull(GameObject.Find("WallDecal(Clone)"));
	}

	[Theory]
	[InlineData(5f, 1f, true, false, true)] // fast enough
	[InlineData(3f, 1f, true, false, false)] // too slow
	[InlineData(3f, 2f, false, true, true)] // heavy enough
	public void GlassSlowsABodyAndBreaksBySpeedOrImpulse(float speed, float mass, bool byVelocity, bool byImpulse, bool breaks) {
		// Slowdown 0.5 halves the speed in every case. By velocity, 5 beats the break velocity 4
		// and 3 does not; by impulse, mass 2 times speed 3 gives 6, over 5, while the halved speed
		// (2 × 1.5 = 3) would not break it.
		BreakGlass pane = Program.Make("Pane").AddComponent<BreakGlass>();
		pane.SlowdownCoefficient = 0.5f;
		pane.BreakByVelocity = byVelocity;
		pane.BreakVelocity = 4;
		pane.BreakByImpulse = byImpulse;
		pane.BreakImpulse = 5;
		Rigidbody body = Program.Make("Body").AddComponent<Rigidbody>();
		body.mass = mass;
		body.velocity = new Vector3(0, 0, speed);
		body.gameObject.AddComponent<GlassBreaker>();
		Engine.Step(1 / 60f);
		body.gameObject.SendMessage("OnCollisionEnter", Hit(pane.gameObject, body.velocity));
		Engine.Step(1 / 60f);
		Assert.Equal(speed / 2, body.velocity.z, 3);
		Assert.Equal(breaks, !pane);
	}

	[Fact]
	public void PropsDriftScrollFollowSpinAndFade() {
		GameObject player = Program.Make("Ziomboy");
		player.transform.position = new Vector3(4, 1, 2);
		Transform cloud = Program.Make("Cloud").AddComponent<CloudLight>().transform;
		Renderer sky = Program.Make("Sky").AddComponent<MeshRenderer>();
		sky.material.mainTexture = new Texture();
		sky.gameObject.AddComponent<Skybox>();
		Transform sound1 = Program.Make("Sound 1").AddComponent<Sound1>().transform;
		Transform sound2 = Program.Make("Sound 2").AddComponent<Sound2>().transform;
		Transform spinner = Program.Make("Spinner").AddComponent<asfasf>().transform;
		GameObject body = Program.Make("Body");
		body.AddComponent<Rigidbody>();
		firstEnemyThrower thrower = body.AddComponent<firstEnemyThrower>();
		thrower.renderer = body.AddComponent<SkinnedMeshRenderer>();
		EnemyMaterialScript fade = Program.Make("Dead").AddComponent<EnemyMaterialScript>();
		fade.gameObject.AddComponent<MeshRenderer>();
		Engine.Step(1 / 60f);
		fade.AnimateDeath();
		Run(2);

		Assert.True(Vector3.Distance(cloud.position, new Vector3(3.1f, 0, 5.4f) * Time.time) < 1e-3f);
		Assert.Equal(Time.time * 0.5f, sky.material.mainTextureOffset.y, 4);
		Assert.Equal(TextureWrapMode.Repeat, sky.material.mainTexture.wrapMode);
		Assert.True(sound1.position == player.transform.position && sound2.position == player.transform.position);
		Assert.InRange(spinner.rotation.eulerAngles.x, 0.15f, 0.25f);
		Assert.True(body.rigidbody.velocity == new Vector3(0, 0, -700));
		Assert.Equal(Time.time * 0.75f, thrower.renderer.material.GetFloat("_Cutoff"), 1);
		Assert.Equal(2 * 0.75f, fade.renderer.material.GetFloat("_Cutoff"), 1);
	}
}
