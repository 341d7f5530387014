using UnityEngine;

[ExecuteInEditMode]
public class WaveScaleEffect : ImageEffectBase {

	public float m_WaveFactor;

	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		// Sent to the shader every render, so changes show on the next frame, in edit mode too.
		material.SetFloat("_WaveFactor", m_WaveFactor);
		Graphics.Blit(source, destination, material);
	}
}
