/*
 * Passes every camera frame through the inherited material with the ramp texture bound, rebinding
 * it each frame so a changed ramp shows on the next render.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Color Correction (Ramp)")]

public class ColorCorrectionEffect : ImageEffectBase
{
	public Texture textureRamp;
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetTexture ("_RampTex", textureRamp);
		Graphics.Blit (source, destination, material);
	}
}
