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
	public float[] zRamp = new float[256];

	// Bakes the depth curve into the ramp the renderer would sample.
	public void UpdateParameters()
	{
		for (int i = 0; i < zRamp.Length; i++) zRamp[i] = zCurve.Evaluate(i / 255f);
	}
}

public class GrayscaleEffect : MonoBehaviour
{
	public float rampOffset;
}

public class Bloom : MonoBehaviour
{
	public float bloomIntensity = 0.5f, lensflareIntensity;
}
