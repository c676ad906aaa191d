using UnityEngine;

/// <summary>
/// A direction as two angles in radians: h_rad turning from +z towards +x around the vertical,
/// v_rad raised above the horizontal.
/// </summary>
public struct CombineRad
{
    public float h_rad;
    public float v_rad;

    public CombineRad(float h, float v)
    {
        h_rad = h;
        v_rad = v;
    }

    public Vector3 to_vector()
    {
        float horizontal = Mathf.Cos(v_rad);
        return new Vector3(horizontal * Mathf.Sin(h_rad), Mathf.Sin(v_rad), horizontal * Mathf.Cos(h_rad));
    }
}
