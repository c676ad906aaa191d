/*
 * Base for camera image effects. Start turns the component off when the platform lacks image
 * effect support or the shader is missing or unsupported. The material is created from the shader
 * on first access and destroyed when the component is disabled, so it is rebuilt on next use.
 */
using UnityEngine;

[AddComponentMenu("")]
[RequireComponent(typeof(Camera))]
public class FXMakerImageEffectBase : MonoBehaviour
{
    public Shader shader;
    Material m_Material;

    protected void Start()
    {
        // Disable if we don't support image effects
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        // Disable the image effect if the shader can't
        // run on the users graphics card
        if (!shader || !shader.isSupported)
        {
            enabled = false;
        }
    }
    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                // Hidden, not saved with the scene, and not freed by unused-asset unloading, so
                // OnDisable must destroy it.
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    protected void OnDisable()
    {
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
    }
}
