using UnityEngine;

/// <summary>
/// A point of a BezierCurve with its two handles, given in the point's own space, so turning the
/// point turns the curve's tangent through it.
/// </summary>
public class BezierPoint : MonoBehaviour
{
    public Vector3 handle1;
    public Vector3 handle2;

    public Vector3 GlobalHandle1
    {
        get { return transform.TransformPoint(handle1); }
    }

    public Vector3 GlobalHandle2
    {
        get { return transform.TransformPoint(handle2); }
    }
}
