/*
 * Checks combo counting and the kill replay. Rig builds the text overlay and a ComboManager on
 * ScriptsPlace with a one-second time threshold, and logs ComboStart, ComboLevelUp and ComboEnd
 * into events so their order can be asserted. RenderProbe records which render texture is active
 * as the camera prepares each frame, so replay tests can name a ring slot by its index in
 * drawnInto and compare it with what the display shows.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Captures which render texture the camera draws into, frame by frame, as a renderer would.
/// </summary>
public class RenderProbe : MonoBehaviour {
	public List<RenderTexture> drawnInto = new List<RenderTexture>();

	void OnPreRender() {
		if (RenderTexture.active != null) drawnInto.Add(RenderTexture.active);
	}
}

public class ComboTests : SceneTest {
	ComboManager combo;
	List<string> events = new List<string>();

	GUIText Rig(int cutThreshold) {
		GUIText text = Program.BuildTextOverlay();
		combo = Program.Make("ScriptsPlace").AddComponent<ComboManager>();
		combo.gameObject.AddComponent<MobManager>();
		combo.ComboCutThreshold = cutThreshold;
		combo.ComboTimeThreshold = 1;
		combo.ComboCountFont = Resources.Load("Fonts/Roboto-Bold") as Font;
		combo.ComboCutFont = Resources.Load("Fonts/Roboto-Thin") as Font;
		combo.ComboStart += () => events.Add("start");
		combo.ComboLevelUp += () => events.Add("up");
		combo.ComboEnd += () => events.Add("end");
		Engine.Step(1 / 60f);
		return text;
	}

	[Fact]
	public void KillsWithinTheThresholdMakeOneComboCountedAndEndedWithAPhrase() {
		GUIText text = Rig(2);
		// The second kill comes 0.6 s after the first, inside the one-second threshold, so both
		// count in one combo of 2; a further 1 s without kills ends it.
		int kills = counter.HowManyKills();
		MobManager.KillEnemy(null);
		Run(0.1f);
		Assert.Equal("", text.text);
		Run(0.5f);
		MobManager.KillEnemy(null);
		Run(0.1f);
		Assert.Equal("2", text.text);
		Assert.Same(combo.ComboCountFont, text.font);
		Assert.Equal(kills + 2, counter.HowManyKills());
		Run(1);
		Assert.Equal(new[] { "start", "up", "up", "end" }, events);
		Assert.NotEqual("", text.text);
		Assert.NotEqual("2", text.text);
		Assert.Same(combo.ComboCutFont, text.font);
		Assert.Equal(0, combo.ComboLevel);
	}

	[Fact]
	public void ComboBelowTheCutThresholdEndsWithoutAPhrase() {
		GUIText text = Rig(3);
		MobManager.KillEnemy(null);
		MobManager.KillEnemy(null);
		// Run(1.2f) passes the one-second threshold, so the third kill starts a new combo; the
		// first, stopping at level 2 under the cut threshold 3, raises no end event.
		Run(1.2f);
		MobManager.KillEnemy(null);
		Run(0.1f);
		Assert.Equal(new[] { "start", "up", "up", "start", "up" }, events);
		Assert.Equal("", text.text);
	}

	// The camera under the combo manager records into a ring of FrameCount textures.
	Recorder Camera(GUITexture display, int frames) {
		GameObject camera = Program.Make("Main Camera", combo.transform, "MainCamera");
		camera.AddComponent<Camera>();
		Recorder recorder = camera.AddComponent<Recorder>();
		recorder.RecordingCam = camera.camera;
		recorder.DisplayTexture = display;
		recorder.FrameCount = frames;
		camera.AddComponent<RenderProbe>();
		return recorder;
	}

	[Fact]
	public void ReplayPlaysTheRingFromAfterTheWriteIndexLoopingUntilFire() {
		Rig(1);
		GUITexture display = Program.Make("Replay").AddComponent<GUITexture>();
		Recorder recorder = Camera(display, 5);
		Run(1.1f);
		List<RenderTexture> drawn = recorder.GetComponent<RenderProbe>().drawnInto;
		// With five textures reused in order, the first ten writes form two identical runs of
		// five.
		Assert.Equal(drawn.GetRange(0, 5), drawn.GetRange(5, 5));
		int written = drawn.Count, next = written % 5;

		Input.SetKey(KeyCode.O, true);
		Engine.Step(1 / 60f);
		Input.SetKey(KeyCode.O, false);
		List<int> shown = new List<int>();
		for (int i = 0; i < 60; i++) {
			Engine.Step(1 / 60f);
			int slot = drawn.IndexOf(display.texture as RenderTexture);
			if (shown.Count == 0 || shown[shown.Count - 1] != slot) shown.Add(slot);
		}
		List<int> expected = new List<int>();
		// Playback starts one past next and skips slot next on each lap unless next is 0: for next
		// 2 the order is 3, 4, 0, 1, 3, 4, 0, 1, and for next 0 it is 1, 2, 3, 4, 0, 1, 2, 3.
		for (int slot = (next + 1) % 5; expected.Count < 8; slot = (slot + 1) % 5) {
			if (slot != next || next == 0) expected.Add(slot);
		}
		Assert.Equal(expected, shown.GetRange(0, 8));
		Assert.Equal(recorder.DisplayPlaybackAlpha, display.color.a, 3);
		// No frames are written while the replay plays.
		Assert.Equal(written, drawn.Count);

		Click();
		Run(1);
		Assert.InRange(display.color.a, 0.15f, 0.25f);
		Assert.True(drawn.Count > written);
	}

	[Fact]
	public void ReplayStartsAfterTheLastGuardDiesAndFromJustBeforeACombo() {
		Rig(1);
		GUITexture display = Program.Make("Replay").AddComponent<GUITexture>();
		Recorder recorder = Camera(display, 20);
		recorder.Loop = false;
		Program.Make("Ziomboy", null, "Player");
		Enemy guard = Guard(new Vector3(0, 0, 50), Vector3.forward);
		Run(1.5f);
		List<RenderTexture> drawn = recorder.GetComponent<RenderProbe>().drawnInto;
		int written = drawn.Count;
		MobManager.KillEnemy(guard);
		Run(1.6f);
		for (int i = 0; i < 20 && display.texture == null; i++) {
			Engine.Step(1 / 60f);
		}
		// The first 20 entries of drawn are the ring slots in order, so (written - 7) % 20 names
		// the slot written seven frames before the kill; for 91 writes that is slot 4.
		Assert.Same(drawn[(written - 7) % 20], display.texture);

		Run(2);
		Assert.True(display.color.a < 0.1f);
		guard.Health = 0;
		Run(0.4f);
		Assert.True(display.color.a < 0.1f);
		Run(0.5f);
		Assert.True(display.color.a > 0.3f);
	}
}
