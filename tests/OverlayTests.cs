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
			if (shown.Count == 0 || shown[shown.Count - 1] != text.text) {
				shown.Add(text.text);
				at.Add(Time.realtimeSinceStartup);
			}
		}
		Assert.Equal(new[] { "SUPER", "HOT", "" }, shown);
		Assert.InRange(at[1] - at[0], 0.5f, 0.55f);
		Assert.InRange(at[2] - at[1], 0.5f, 0.55f);
		Assert.Same(Resources.Load("Fonts/Roboto-Bold"), text.font);
		Assert.Equal(1280 * 1.1f / 3, text.fontSize, 0);
	}
}
