/*
 * Sends this object's forward direction and a clamped intensity to global shader values for
 * projected plane shadows, at Start or whenever Apply is called.
 */
using UnityEngine;

public class PlaneShadowSettings : MonoBehaviour
{
    public float intensity = 0.2f;

    public void Apply()
    {
        Vector3 f = this.transform.forward;
        Shader.SetGlobalVector("_ShadowProjDir", new Vector4(f.x, f.y, f.z, 1.0f));
        Shader.SetGlobalFloat("_ShadowIntensity", Mathf.Clamp(this.intensity, 0.05f, 1.0f));
    }

    void Start()
    {
        this.Apply();
    }
}
