/// <summary>
/// Fonts TextOverlay and InstructionsOverlay load by name; the order matters, as the title and
/// end screens pick one by casting 0 to 2.
/// </summary>
public enum TextOverlayFonts {
	RobotoLight,
	RobotoThin,
	RobotoBold
}
