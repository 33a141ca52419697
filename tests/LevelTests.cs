/*
 * Checks how a level starts, ends and moves on: the opening colour-curve fade and glow, the end
 * sequence after the last guard falls, and the cases where that ending must not run. Each test
 * builds its objects, advances time with Run or Engine.Step, then asserts on component state.
 * Application.SetLevels gives the current index and the scene list before the scene is built, and
 * the end-of-level clicks then move through that list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest {
	[Fact]
	public void LevelStartFadesTheRedCurveInOverTwoSecondsThenTextFlashesGlow() {
		GameObject camera = Program.Make("Main Camera");
		GlowEffect glow = camera.AddComponent<GlowEffect>();
		ColorCorrectionCurves curves = camera.AddComponent<ColorCorrectionCurves>();
		camera.AddComponent<GlowHitter>();
		camera.AddComponent<LevelBeginner>();
		Program.BuildTextOverlay();
		// Game time is slowed to 0.01, so the checks below only hold if the fade follows real
		// time; at that scale half a second of game time would barely start it.
		Time.timeScale = 0.01f;
		Run(0.5f);
		// Half a second into a two-second fade gives 0.5 / 2 = 0.25; precision 1 allows one
		// decimal of slack for frame timing.
		Assert.Equal(0.25f, curves.zCurve.Evaluate(0), 1);
		Assert.Equal(1, curves.redChannel.Evaluate(0.6f));
		Assert.True(curves.enabled);
		// At 2.1 seconds in total the fade is over, so the component is expected to be off and the
		// curve back at full value.
		Run(1.6f);
		Assert.False(curves.enabled);
		Assert.Equal(1, curves.zCurve.Evaluate(0));
		TextOverlay.Display(new[] { "GO" }, 0.3f, TextOverlayFonts.RobotoBold, new Color(1, 1, 1, 1));
		Engine.Step(1 / 60f);
		// A fresh word is expected to give the glow a soft hit: 0.05 is the same tint that the
		// soft hit sets in PlayerTests.
		Assert.Equal(0.05f, glow.glowTint.r, 2);
	}

	/// <summary>
	/// Level 1 of three scenes moves to 2; level 2 is the last index, so the next one wraps to 0.
	/// </summary>
	[Theory]
	[InlineData(1, 2)]
	[InlineData(2, 0)]
	public void LastGuardDownEndsTheLevelAndAClickLoadsTheNext(int level, int next) {
		Application.SetLevels(level, "Title", "New First", "Bar");
		GameObject player = Level(true);
		Enemy guard = Guard(new Vector3(0, 0, 10), Vector3.forward);
		Run(0.5f);
		// The kill happens with an armed player, which the thrown-gun check at the end relies on.
		player.GetComponent<shootBullets>().PickupGun();
		Run(0.5f);
		guard.Kill();
		GUIText words = GameObject.Find("TextOverlay").GetComponent<GUIText>();
		List<string> shown = new List<string>();
		// About 1.7 seconds of frames; only non-empty words that differ from the last recorded one
		// are kept, so each word counts once however many frames it stays.
		for (int i = 0; i < 100; i++) {
			Engine.Step(1 / 60f);
			if (words.text != "" && (shown.Count == 0 || shown.Last() != words.text)) shown.Add(words.text);
		}
		// Words before the first SUPER are skipped, so any earlier text cannot shift the expected
		// SUPER, HOT, SUPER order.
		Assert.Equal(new[] { "SUPER", "HOT", "SUPER" }, shown.SkipWhile(w => w != "SUPER").Take(3));
		Assert.True(GameObject.Find("super2(Clone)").audio.isPlaying && GameObject.Find("hot2(Clone)").audio.isPlaying);
		// While the words run, the player is expected to be frozen: crosshair hidden, control off,
		// the god-mode flag set, and the gun thrown or about to be.
		Assert.False(GameObject.Find("celownik").guiTexture.enabled);
		Assert.False(player.GetComponent<CharacterMotor>().canControl);
		Assert.True(GameObject.Find("HITBOX").GetComponent<PlayerHitByBullet>().isAFuckingGod);
		Assert.True(player.GetComponent<shootBullets>().throwFlag || GameObject.Find("Gun Throwaway(Clone)"));

		// The first click must not load anything yet; only after the instruction text appears does
		// a second click move to the next index.
		Click();
		Assert.Equal(level, Application.loadedLevel);
		Run(0.5f);
		Assert.Equal("click for next level", GameObject.Find("InstructionsOverlay").GetComponent<GUIText>().text);
		Click();
		Assert.Equal(next, Application.loadedLevel);
		// The player object belongs to the old scene, so it should be gone after the load.
		Assert.Null(GameObject.Find("Ziomboy"));
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void LevelDoesNotEndWhileUnitsAreLeftOrOnAnEndLevel(bool unitsLeft, bool endLevel) {
		Level(true);
		GameObject.Find("ScriptsPlace").GetComponent<LevelEnder>().isEndLevel = endLevel;
		SpawnGroup group = Program.Make("Spawns", null, "Spawner").AddComponent<SpawnGroup>();
		// Either one unit still waiting to spawn or the end-level flag must keep the ending from
		// starting.
		group.UnitsToBeSpawned = unitsLeft ? 1 : 0;
		// A cooldown of 100 stops the waiting unit from spawning during the 3 seconds run below,
		// so it still counts as left.
		group.spawnCooldown = 100;
		Enemy guard = Guard(new Vector3(0, 0, 10), Vector3.forward);
		Run(0.1f);
		guard.Kill();
		Run(3);
		// Three seconds after the kill the overlay is still enabled and no SUPER clip exists,
		// which shows that the ending did not run.
		Assert.True(TextOverlay.ENABLED);
		Assert.Null(GameObject.Find("super2(Clone)"));
	}
}
