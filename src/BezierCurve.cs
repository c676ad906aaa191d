using UnityEngine;

/// <summary>
/// A path through its BezierPoint children in order, one cubic segment between each two points
/// (from a point's second handle to the next one's first).
/// </summary>
public class BezierCurve : MonoBehaviour
{
    /// <summary>
    /// The position at t along the whole path, 0 at the first point and 1 at the last; each
    /// segment takes an equal share of t.
    /// </summary>
    public Vector3 GetPointAt(float t)
    {
        BezierPoint[] points = GetComponentsInChildren<BezierPoint>();
        if (points.Length == 0)
        {
            return transform.position;
        }
        if (points.Length == 1)
        {
            return points[0].transform.position;
        }
        t = Mathf.Clamp01(t);
        int segments = points.Length - 1;
        int index = Mathf.Min(Mathf.FloorToInt(t * segments), segments - 1);
        float u = t * segments - index;
        BezierPoint from = points[index];
        BezierPoint to = points[index + 1];
        Vector3 p0 = from.transform.position;
        Vector3 p1 = from.GlobalHandle2;
        Vector3 p2 = to.GlobalHandle1;
        Vector3 p3 = to.transform.position;
        float v = 1f - u;
        return v * v * v * p0 + 3f * v * v * u * p1 + 3f * v * u * u * p2 + u * u * u * p3;
    }
}
