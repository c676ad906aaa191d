using UnityEngine;

/// <summary>
/// Keeps the particle effects under a UI object the size the UI is drawn at: when the object's
/// scale on screen has changed since the last check, the particles' start size and speed follow.
/// </summary>
public class ParticleScaler : MonoBehaviour
{
    private float mAppliedScale = 1f;

    public void CheckAndApplyScale()
    {
        float scale = transform.lossyScale.x;
        if (scale <= 0f || Mathf.Approximately(scale, mAppliedScale))
        {
            return;
        }
        float ratio = scale / mAppliedScale;
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.startSize *= ratio;
            particle.startSpeed *= ratio;
        }
        mAppliedScale = scale;
    }
}
