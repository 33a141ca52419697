/*
 * Checks the title, intro, end and debug screens. It covers word and clip sequencing on the title,
 * loading the first level, placing the logo, and the end message with its page-opening click. It
 * also covers the debug keys, used with P held, for god mode, level jumps and music. Level loading
 * goes through Application.SetLevels, and results are read from Application.loadedLevel,
 * loadedLevelName and openedURL.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScreenTests : SceneTest {
	[Fact]
	public void TitleWordsAlternateWithTheirClipsAndAClickStartsTheGame() {
		Application.SetLevels(0, "Title", "New First");
		GUIText words = Program.BuildTextOverlay();
		GUIText hint = Program.BuildInstructionsOverlay();
		AudioSource sound = Program.Make("Title").AddComponent<AudioSource>();
		sound.gameObject.AddComponent<TEXTSCENE_script>();
		List<string> shown = new List<string>();
		List<AudioClip> clips = new List<AudioClip>();
		// 130 frames at 60 per second, just over two seconds, enough for two SUPER HOT rounds.
		for (int i = 0; i < 130; i++) {
			Engine.Step(1 / 60f);
			if (words.text != "" && (shown.Count == 0 || shown[shown.Count - 1] != words.text)) {
				shown.Add(words.text);
				// SUPER must be set in the thin font and HOT in the bold one.
				Assert.Same(Resources.Load(words.text == "SUPER" ? "Fonts/Roboto-Thin" : "Fonts/Roboto-Bold"), words.font);
			}
			// Clips are recorded like the words, once per change of the last one-shot.
			if (sound.lastOneShot != null && (clips.Count == 0 || clips[clips.Count - 1] != sound.lastOneShot)) clips.Add(sound.lastOneShot);
		}
		Assert.Equal(new[] { "SUPER", "HOT", "SUPER", "HOT" }, shown);
		Assert.Equal(new[] { "super2", "hot2", "super2", "hot2" }, clips.ConvertAll(c => c.name));
		Assert.Equal("CLICK TO START", hint.text);
		// A click locks the cursor and loads index 1.
		Click();
		Assert.True(Screen.lockCursor);
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void Fire1LoadsTheFirstLevel() {
		// Bar sits at index 1, so reaching New First shows that the load goes by name rather than
		// to the next index.
		Application.SetLevels(0, "Title", "Bar", "New First");
		Program.Make("Title").AddComponent<ClickToPlay>();
		Run(0.5f);
		Assert.Equal(0, Application.loadedLevel);
		Click();
		Assert.Equal("New First", Application.loadedLevelName);
	}

	[Fact]
	public void IntroLogoIsPlacedFromTheScreenAndHiddenForGoodByW() {
		GUITexture logo = Program.Make("Logo").AddComponent<GUITexture>();
		logo.pixelInset = new Rect(0, 0, 200, 100);
		Program.Make("Intro").AddComponent<Intro>().Logo = logo;
		Engine.Step(1 / 60f);
		// From a 200 by 100 inset, the Intro is expected to set x to 440 and y to 260.
		Assert.Equal(440, logo.pixelInset.x);
		Assert.Equal(260, logo.pixelInset.y);
		// After W the Intro must leave the logo alone: re-enabled by the test, it is still enabled
		// and in place 0.2 s later.
		Input.SetKey(KeyCode.W, true);
		Engine.Step(1 / 60f);
		Input.SetKey(KeyCode.W, false);
		logo.enabled = true;
		Run(0.2f);
		Assert.True(logo.enabled);
		Assert.Equal(440, logo.pixelInset.x);
	}

	[Fact]
	public void EndScreenShowsTheMessageCentredAndAClickOpensTheCampaign() {
		GUIText words = Program.BuildTextOverlay();
		GUIText hint = Program.BuildInstructionsOverlay();
		Program.Make("End").AddComponent<ENDSCENE_script>();
		Run(0.1f);
		// The end message is centred both by its anchor and by a viewport position of (0.5, 0.5),
		// and the text overlay's blue channel is 0.4.
		Assert.StartsWith("HUNGRY FOR MORE?", hint.text);
		Assert.Equal(TextAnchor.MiddleCenter, hint.anchor);
		Assert.True(hint.transform.position == new Vector3(0.5f, 0.5f, 0));
		Assert.Equal(0.4f, words.color.b, 3);
		Assert.Null(Application.openedURL);
		// The button held for three frames opens the page once.
		System.IO.TextWriter output = System.Console.Out;
		System.IO.StringWriter written = new System.IO.StringWriter();
		System.Console.SetOut(written);
		Input.SetMouseButton(0, true);
		Run(3 / 60f);
		System.Console.SetOut(output);
		Assert.True(Screen.lockCursor);
		Assert.Equal("https://crowdfunding.example/projects/campaign", Application.openedURL);
		// Exactly one OpenURL line must be written despite the three held frames.
		Assert.Single(written.ToString().Split('\n'), line => line.StartsWith("OpenURL:"));
	}

	/// <summary>
	/// Debug keys need P held together with the key; the extra frame after release lets both keys
	/// read as up before the next Press.
	/// </summary>
	static void Press(KeyCode key) {
		Input.SetKey(KeyCode.P, true);
		Input.SetKey(key, true);
		Engine.Step(1 / 60f);
		Input.SetKey(key, false);
		Input.SetKey(KeyCode.P, false);
		Engine.Step(1 / 60f);
	}

	[Fact]
	public void DebugKeysToggleGodModeAndLoadLevels() {
		Application.SetLevels(1, "Title", "New First", "Bar", "Corridor", "ArtLobby", "CEO Apartment", "Final");
		Level();
		GUIText words = GameObject.Find("TextOverlay").GetComponent<GUIText>();
		GameObject.Find("ScriptsPlace").AddComponent<MasterDebug>();
		Engine.Step(1 / 60f);
		Press(KeyCode.G);
		Assert.True(GameObject.Find("HITBOX").GetComponent<PlayerHitByBullet>().isAFuckingGod);
		Assert.Equal("GodMode: ON", words.text);
		Press(KeyCode.G);
		Assert.False(GameObject.Find("HITBOX").GetComponent<PlayerHitByBullet>().isAFuckingGod);
		// G alone, without P, is held for a frame, and the message is still GodMode: OFF.
		Input.SetKey(KeyCode.G, true);
		Engine.Step(1 / 60f);
		Assert.Equal("GodMode: OFF", words.text);

		// Knowledge set before jumping to level 4 must survive the jump, while Alpha0, back to the
		// title, must empty it.
		InstructionsOverlay.SetPlayerKnowledge("knowsWSAD", true);
		Press(KeyCode.Alpha4);
		Assert.Equal("ArtLobby", Application.loadedLevelName);
		Assert.True(InstructionsOverlay.PlayerKnowledgeBase["knowsWSAD"]);
		// The loaded scene is new, so the player and MasterDebug are built again.
		Level();
		GameObject.Find("ScriptsPlace").AddComponent<MasterDebug>();
		Engine.Step(1 / 60f);
		Press(KeyCode.Alpha0);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Empty(InstructionsOverlay.PlayerKnowledgeBase);
	}

	[Fact]
	public void MusicKeyTogglesMusicThatPlaysOnKillsAndStopsAtTheLevelsEnd() {
		Level(true);
		AudioSource music = GameObject.Find("ScriptsPlace").audio;
		Enemy first = Guard(new Vector3(0, 0, 10), Vector3.forward);
		Enemy second = Guard(new Vector3(3, 0, 10), Vector3.forward);
		Run(0.1f);
		Press(KeyCode.M);
		string said = GameObject.Find("TextOverlay").GetComponent<GUIText>().text;
		// The music setting may start either way, so one more press is made if the first turned it
		// off.
		if (said == "Music: OFF") {
			Press(KeyCode.M);
			said = GameObject.Find("TextOverlay").GetComponent<GUIText>().text;
		}
		Assert.Equal("Music: ON", said);
		// With music on, nothing plays until a guard is killed; the last guard's death ends the
		// level and stops it.
		Assert.False(music.isPlaying);
		first.Kill();
		Engine.Step(1 / 60f);
		Assert.True(music.isPlaying);
		second.Kill();
		Run(0.1f);
		Assert.False(music.isPlaying);
		// A final press flips the setting once more.
		Press(KeyCode.M);
	}

	[Fact]
	public void UnlockFlagSaysLockedUntilUnlocked() {
		// unlocked is static, so it is set explicitly before the check.
		scripts.unlocked = false;
		Assert.True(scripts.isLocked());
		scripts.unlock();
		Assert.False(scripts.isLocked());
	}
}
