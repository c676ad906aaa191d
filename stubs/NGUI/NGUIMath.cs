// Stand-in for NGUI's NGUIMath: the bounds of a hierarchy's widgets and spring interpolation.
using UnityEngine;

public static class NGUIMath
{
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(trans, trans);
    }

    // The bounds of the active widgets under content (itself included), in relativeTo's space.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        if (content == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool found = false;
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            foreach (Vector3 corner in w.localCorners)
            {
                Vector3 world = w.transform.TransformPoint(corner);
                Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(world) : world;
                if (found) b.Encapsulate(p);
                else { b = new Bounds(p, Vector3.zero); found = true; }
            }
        }
        return b;
    }

    // Moves towards the target by a share that grows with strength and time, whatever the frame rate.
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        return 1f - Mathf.Pow(1f - Mathf.Clamp01(strength * 0.001f), ms);
    }

    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        return Mathf.Lerp(from, to, SpringLerp(strength, deltaTime));
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }
}
