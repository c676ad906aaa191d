/*
 * Stand-in for the engine's standard image effects (PostEffectsBase, Blur, FastBloom): camera
 * components that keep the values set on them. There is no renderer, so nothing is drawn.
 */
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
	protected bool isSupported = true;

	public virtual bool CheckResources()
	{
		return isSupported;
	}

	protected bool CheckSupport(bool needDepth)
	{
		isSupported = true;
		return isSupported;
	}

	// Hands back the material when it already uses the shader, else a new one; no shader turns the effect off.
	protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
	{
		if (s == null)
		{
			enabled = false;
			isSupported = false;
			return null;
		}
		if (m2Create != null && m2Create.shader == s)
			return m2Create;
		return new Material(s);
	}
}

public class Blur : PostEffectsBase
{
	public int downsample = 1;
	public float blurSize = 3f;
	public int blurIterations = 2;
}

public class FastBloom : PostEffectsBase
{
}
