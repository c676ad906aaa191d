/*
 * Camera image effect that each frame hands the ramp texture and offset to the shader's material
 * and blits the source image through it to the destination.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FXMakerGrayscaleEffect : FXMakerImageEffectBase
{
    public Texture textureRamp;
    public float rampOffset;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetTexture("_RampTex", textureRamp);
        material.SetFloat("_RampOffset", rampOffset);
        Graphics.Blit(source, destination, material);
    }
}
