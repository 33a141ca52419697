/*
 * Checks the two on-screen text layers. TextOverlay runs timed word sequences with colour flips
 * and shake, and can cover the screen with blackness. Triggers start words or hints when the
 * player walks in. InstructionsOverlay shows delayed, pulsing hints that the player's recorded
 * knowledge can suppress. Each test builds its overlay through Program and steps the engine once
 * before driving it with Display calls or trigger messages, then samples the GUIText frame by
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class OverlayTests : SceneTest {
	[Fact]
	public void TextOverlayShowsEachWordForItsDurationThenClears() {
		GUIText text = Program.BuildTextOverlay();
		Engine.Step(0.02f);
		TextOverlay.Display(new[] { "SUPER", "HOT" }, 0.5f, TextOverlayFonts.RobotoBold, new Color(1, 0, 0, 1));
		List<string> shown = new List<string>();
		List<float> at = new List<float>();
		for (int i = 0; i < 100; i++) {
			Engine.Step(0.02f);
			// A new entry is recorded only when the text changes, together with the real time of
			// the change, so the list holds each word once plus the final empty text.
			if (shown.Count == 0 || shown[shown.Count - 1] != text.text) {
				shown.Add(text.text);
				at.Add(Time.realtimeSinceStartup);
			}
		}
		Assert.Equal(new[] { "SUPER", "HOT", "" }, shown);
		// Each word lasts 0.5 s; with 0.02 s steps the change can land a couple of steps late,
		// hence the 0.5 to 0.55 window.
		Assert.InRange(at[1] - at[0], 0.5f, 0.55f);
		Assert.InRange(at[2] - at[1], 0.5f, 0.55f);
		Assert.Same(Resources.Load("Fonts/Roboto-Bold"), text.font);
		// 1280 × 1.1 / 3 ≈ 469.3; precision 0 compares to the nearest whole number.
		Assert.Equal(1280 * 1.1f / 3, text.fontSize, 0);
	}
}

public class OverlayRuleTests : SceneTest {
	[Fact]
	public void WordsWithEffectsFlipColoursAndShakeAndBlacknessCoversTheScreen() {
		GUIText text = Program.BuildTextOverlay();
		GUITexture blackness = Program.Make("Blackness").AddComponent<GUITexture>();
		Engine.Step(0.02f);
		Color black = new Color(0, 0, 0, 1), white = new Color(1, 1, 1, 1);
		// White text with black as the second colour and trailing arguments 6 and 2; the loop
		// expects offsets within -6 to 4, always in even steps.
		TextOverlay.Display(new[] { "CUT" }, 0.6f, TextOverlayFonts.RobotoThin, white, black, 6, 2);
		bool sawBlack = false, sawWhite = false, shook = false;
		for (int i = 0; i < 25; i++) {
			Engine.Step(0.02f);
			// The three flags only ever turn on, so together they show that both colours and a
			// non-zero offset appeared at some point in the 0.5 s sampled.
			sawBlack |= text.color.r == 0;
			sawWhite |= text.color.r == 1;
			shook |= text.pixelOffset.x != 0;
			Assert.Equal(0, text.pixelOffset.x % 2);
			Assert.InRange(text.pixelOffset.x, -6, 4);
		}
		Assert.True(sawBlack && sawWhite && shook);

		TextOverlay.ShowBlackness(true);
		Assert.True(blackness.enabled);
		// Expected insets are fixed pixel values: 2560 wide, twice the 1280 used in the font-size
		// formulas, and placed at y -720.
		Assert.Equal(2560, blackness.pixelInset.width);
		Assert.Equal(-720, blackness.pixelInset.y);
	}

	[Fact]
	public void TextTriggerFiresOnceForThePlayerOnlyWhileArmed() {
		GUIText text = Program.BuildTextOverlay();
		GameObject player = Program.Make("Ziomboy", null, "Player");
		player.AddComponent<CharacterController>();
		GameObject other = Program.Make("Crate");
		other.AddComponent<BoxCollider>();
		TextTrigger trigger = Program.Make("Text").AddComponent<TextTrigger>();
		trigger.words = new[] { "MIND", "THE", "GUARDS" };
		// The trigger starts disarmed; only the player touching ActivateTextTrigger should arm it.
		trigger.ACTIVE = false;
		ActivateTextTrigger arming = Program.Make("Arm").AddComponent<ActivateTextTrigger>();
		arming.text1 = trigger;
		Engine.Step(0.02f);

		// Each wrong pairing is tried first: the player on the disarmed trigger and a crate on the
		// arming zone must both leave the text empty.
		trigger.gameObject.SendMessage("OnTriggerEnter", player.collider);
		arming.gameObject.SendMessage("OnTriggerEnter", other.collider);
		Engine.Step(0.02f);
		Assert.Equal("", text.text);
		arming.gameObject.SendMessage("OnTriggerEnter", player.collider);
		// Now armed, the trigger must still ignore a non-player collider.
		trigger.gameObject.SendMessage("OnTriggerEnter", other.collider);
		Engine.Step(0.02f);
		Assert.Equal("", text.text);
		trigger.gameObject.SendMessage("OnTriggerEnter", player.collider);
		Engine.Step(0.02f);
		Assert.Equal("MIND", text.text);
		// A destroyed Unity object compares false, so this checks that the trigger removed itself
		// after firing once.
		Assert.False(trigger);
	}

	[Fact]
	public void HintShowsAfterItsDelayPulsingAndShrunkToFitOnce() {
		GUIText hint = Program.BuildInstructionsOverlay();
		GameObject player = Program.Make("Ziomboy", null, "Player");
		player.AddComponent<CharacterController>();
		InstructionTrigger trigger = Program.Make("Hint").AddComponent<InstructionTrigger>();
		trigger.message = "HOLD LEFT SHIFT TO STOP TIME AND LOOK AROUND WITHOUT ANY HURRY";
		trigger.delay = 0.5f;
		trigger.relatedPlayerKnowledge = "knowsBALLET";
		InstructionsOverlay.SetPlayerKnowledge("knowsBALLET", false);
		Engine.Step(0.02f);
		trigger.gameObject.SendMessage("OnTriggerEnter", player.collider);
		Engine.Step(0.02f);
		Assert.Equal(trigger.message, hint.text);
		// 1280 × 1.7 = 2176; divided by the 62 characters of the message that gives 35.1, cast
		// down to 35, below the 40 asserted next.
		Assert.Equal((int)(1280 * 1.7f / trigger.message.Length), hint.fontSize);
		Assert.True(hint.fontSize < 40);
		Assert.False(trigger);
		// 0.42 s after entering is still before the 0.5 s delay, so the hint must be fully
		// transparent.
		Run(0.4f, 0.02f);
		Assert.Equal(0, hint.color.a);
		// By 0.62 s the hint is showing; over the next 0.8 s its alpha must never drop below 0.3
		// and must vary by more than 0.3, which is the pulse.
		Run(0.2f, 0.02f);
		float least = 1, most = 0;
		for (int i = 0; i < 40; i++) {
			Engine.Step(0.02f);
			least = Mathf.Min(least, hint.color.a);
			most = Mathf.Max(most, hint.color.a);
		}
		Assert.True(least > 0.3f && most - least > 0.3f);
	}

	[Fact]
	public void HintStaysHiddenOnceThePlayerHasMovedForIt() {
		GUIText hint = Program.BuildInstructionsOverlay();
		// InputChecker is expected to mark knowsWSAD once movement input arrives, which hides the
		// hint.
		Program.Make("Input").AddComponent<InputChecker>();
		InstructionsOverlay.SetPlayerKnowledge("knowsWSAD", false);
		Engine.Step(0.02f);
		InstructionsOverlay.Display("USE WSAD TO MOVE", 2, 0.3f, TextOverlayFonts.RobotoLight, new Color(1, 1, 1, 1), 0, "knowsWSAD");
		Run(0.2f, 0.02f);
		Assert.True(hint.color.a > 0);
		// A non-zero horizontal axis is the movement; within 0.2 s the hint alpha must reach 0.
		Input.SetAxis("Horizontal", -1);
		Run(0.2f, 0.02f);
		Assert.Equal(0, hint.color.a);
	}
}
