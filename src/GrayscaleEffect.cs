/*
 * Blits every camera frame through the inherited material, rebinding the ramp texture and its
 * offset each frame so inspector edits show on the next render.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Grayscale")]
public class GrayscaleEffect : ImageEffectBase
{
	public Texture textureRamp;
	public float rampOffset;

	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		material.SetTexture ("_RampTex", textureRamp);
		material.SetFloat ("_RampOffset", rampOffset);
		Graphics.Blit (source, destination, material);
	}
}
