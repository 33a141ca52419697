// Replacements for the standard-asset image effects GlowEffect, ColorCorrectionCurves,
// GrayscaleEffect and Bloom: renderer parts, so here plain components holding what the game sets.
using UnityEngine;

public class GlowEffect : MonoBehaviour
{
	public Color glowTint = new Color(0.25f, 0.25f, 0.25f, 0);
}

public class ColorCorrectionCurves : MonoBehaviour
{
	public AnimationCurve redChannel, greenChannel, blueChannel, zCurve;

	// The renderer would bake the curves here; without one there is nothing to bake.
	public void UpdateParameters() { }
}

public class GrayscaleEffect : MonoBehaviour
{
	public float rampOffset;
}

public class Bloom : MonoBehaviour
{
	public float bloomIntensity = 0.5f, lensflareIntensity;
}
