/*
 * Tests the last level's ending: the delays after the boss dies, the movie trigger and its fading
 * screen, triggers that wait for LastLevel.CEOkilled, panes broken one after another, and the
 * final trigger with its forced camera turn. Movie builds the screen with its own separate
 * MovieTexture, the trigger holding the shared movie, and the flicker objects. Tests without a
 * boss set the static CEOkilled flag by hand.
 */
using UnityEngine;
using Xunit;

public class FinalLevelTests : SceneTest {
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets a fresh two-second movie.
	/// </summary>
	MovieTexture movie = new MovieTexture { duration = 2 };

	// The movie screen and a trigger that plays the movie on it.
	MovieTrigger Movie() {
		GameObject screen = Program.Make("Movie Screen");
		screen.AddComponent<MeshRenderer>().material.mainTexture = new MovieTexture();
		screen.AddComponent<AudioSource>();
		screen.AddComponent<MovieOverlay>();
		MovieTrigger trigger = Program.Make("Movie Trigger").AddComponent<MovieTrigger>();
		trigger.movie = movie;
		trigger.audio = new AudioClip();
		Program.Make("FlickeringBlackness").AddComponent<MeshRenderer>();
		Program.Make("Flicker").AddComponent<GeneralFlicker>();
		return trigger;
	}

	[Fact]
	public void BossDeathSetsTheFlagAfterHalfASecondAndPlaysTheMovieAfterOneAndAHalf() {
		Level();
		MovieTrigger trigger = Movie();
		Enemy boss = Guard(new Vector3(0, 0, 10), Vector3.forward);
		Program.Make("Last").AddComponent<LastLevel>().CEO = boss;
		KilledCEOScript killed = Program.Make("Killed").AddComponent<KilledCEOScript>();
		killed.CEO = boss;
		killed.trigger = trigger;
		Run(0.2f);
		// Time scale drops to 0.01 before the kill; the flag still flips between 0.45 and 0.55 s
		// of Run time, and the trigger is used up between 1.45 and 1.55 s.
		Time.timeScale = 0.01f;
		boss.Kill();
		Run(0.45f);
		Assert.False(LastLevel.CEOkilled);
		Run(0.1f);
		Assert.True(LastLevel.CEOkilled);
		Assert.True(GeneralFlicker.ENABLED);
		Run(0.9f);
		Assert.True(trigger);
		Assert.False(movie.isPlaying);
		Run(0.1f);
		Assert.False(trigger);
		Assert.True(movie.isPlaying);
		Assert.True(GameObject.Find("Movie Screen").audio.isPlaying);
	}

	[Fact]
	public void TriggersBeforeTheBossDiesDoNothingAndAfterFireOnce() {
		GameObject player = Level();
		MovieTrigger trigger = Movie();
		GameObject[] panes = { Program.Make("Pane 1"), Program.Make("Pane 2"), Program.Make("Pane 3") };
		foreach (GameObject pane in panes) pane.AddComponent<BreakGlass>();
		BreakGivenGlass breaker = Program.Make("Breaker").AddComponent<BreakGivenGlass>();
		breaker.GlassToBreak = panes;
		Program.Make("Last").AddComponent<LastLevel>();
		Run(0.1f);
		trigger.gameObject.SendMessage("OnTriggerEnter", player.collider);
		breaker.gameObject.SendMessage("OnTriggerEnter", player.collider);
		Run(0.5f);
		Assert.True(trigger && breaker && panes[0]);
		Assert.False(movie.isPlaying);

		LastLevel.CEOkilled = true;
		trigger.gameObject.SendMessage("OnTriggerEnter", player.collider);
		breaker.gameObject.SendMessage("OnTriggerEnter", player.collider);
		// The movie starts inside the SendMessage call itself, with no frame stepped.
		Assert.True(movie.isPlaying);
		movie.Stop();
		Engine.Step(0.05f);
		Assert.False(trigger);
		// The panes then go one at a time about 0.12 s apart: the first within 0.05 s, the second
		// by 0.17 s, the third by 0.29 s, when the breaker is gone too.
		Assert.False(panes[0]);
		Assert.True(panes[1]);
		Run(0.12f);
		Assert.False(panes[1]);
		Assert.True(panes[2]);
		Run(0.12f);
		Assert.False(panes[2]);
		Assert.False(breaker);
	}

	[Fact]
	public void MovieFadesInHoldsAndFadesOutOnRealTimeFollowingPlayerSpeedAndMouse() {
		GameObject player = Level();
		MovieTrigger trigger = Movie();
		Renderer screen = GameObject.Find("Movie Screen").renderer;
		Run(0.1f);
		LastLevel.CEOkilled = true;
		trigger.Activate();
		Time.timeScale = 0.01f;
		Run(0.2f);
		Assert.Equal(0.4f, screen.material.color.a, 1);
		Run(0.8f);
		Assert.Equal(0.8f, screen.material.color.a, 2);
		Assert.Same(movie, screen.material.mainTexture);

		Input.SetAxis("Mouse X", 1);
		// Moving 0.1 a frame with the mouse held shifts the screen's texture offset and dims it to
		// 0.4.
		for (int i = 0; i < 30; i++) {
			player.transform.position += new Vector3(0, 0, 0.1f);
			Engine.Step(1 / 60f);
		}
		Assert.True(screen.material.mainTextureOffset.x > 0);
		Assert.Equal(0.4f, screen.material.color.a, 1);
		Input.SetAxis("Mouse X", 0);
		Run(0.3f);
		Assert.Equal(0.4f, screen.material.color.a, 1);
		Run(0.3f);
		// This is 2.1 s after Activate, past the movie's two seconds, while at 1.8 s the alpha was
		// still 0.4; the screen's audio has stopped as well.
		Assert.Equal(0, screen.material.color.a);
		Assert.False(screen.audio.isPlaying);
	}

	[Fact]
	public void FinalTriggerShowsTheScreenAndPinsThePlayerAndForcedLookTurnsTheCamera() {
		GameObject player = Level();
		MovieTrigger trigger = Movie();
		GameObject screen = Program.Make("Screen");
		screen.AddComponent<MeshRenderer>().material.color = new Color(0, 0, 0, 1);
		FinalScript final = Program.Make("Final").AddComponent<FinalScript>();
		final.movie = trigger;
		final.delay = 0.5f;
		ForcePlayerLook look = Program.Make("Look").AddComponent<ForcePlayerLook>();
		Run(0.1f);

		final.gameObject.SendMessage("OnTriggerEnter", player.collider);
		Assert.Equal(1, screen.renderer.material.color.r);
		Assert.Equal(0, player.GetComponent<CharacterMotor>().movement.gravity);
		Assert.Equal(0.5f, GameObject.Find("Main Camera").GetComponent<GlowEffect>().glowTint.r);
		// The player is moved away, and 0.6 s later, past the 0.5 s delay, is back at (0, 1, 0).
		player.transform.position = new Vector3(0, 5, 5);
		Run(0.6f);
		Assert.False(GameObject.Find("ScriptsPlace").GetComponent<LevelEnder>().isEndLevel);
		Assert.True(player.transform.position == new Vector3(0, 1, 0));
		Assert.True(GameObject.Find("Blackness").guiTexture.enabled);

		// Looking a little up and left, the camera turns the short way: halfway is (45, -2.5, 0).
		Transform camera = GameObject.Find("Main Camera").transform;
		camera.rotation = Quaternion.Euler(-10, -20, 0);
		look.gameObject.SendMessage("OnTriggerEnter", player.collider);
		Run(0.6f);
		Assert.True(Quaternion.Angle(camera.rotation, Quaternion.Euler(45, -2.5f, 0)) < 3);
		Run(0.7f);
		Assert.True(Quaternion.Angle(camera.rotation, Quaternion.Euler(100, 15, 0)) < 1);
		// After the turn the player's own look and movement are off, and the look limit allows a
		// full downward pitch of -90.
		Assert.False(player.GetComponent<MouseLook>().enabled);
		Assert.False(player.GetComponent<CharacterMotor>().canControl);
		Assert.Equal(-90, player.GetComponent<MouseLook>().minimumY);
	}
}
