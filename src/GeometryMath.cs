/*
 * Overlap tests between a circle and an axis-aligned rectangle, and between a sphere and an
 * axis-aligned box, by clamping the centre onto the shape.
 */
using UnityEngine;

public class GeometryMath
{
    /// <summary>
    /// 圆与轴对齐矩形是否相交(平面)
    /// </summary>
    /// <returns>圆心到矩形的最近距离不超过半径时为真</returns>
    /// <param name="_center">矩形中心</param>
    /// <param name="_half_size">矩形半宽、半高</param>
    /// <param name="_point">圆心</param>
    /// <param name="_radius">圆半径</param>
    public static bool gm_round_rect_test2d(Vector2 _center, Vector2 _half_size, Vector2 _point, float _radius)
    {
        Vector2 min = _center - _half_size;
        Vector2 max = _center + _half_size;
        // Clamping each axis gives the nearest point of the rectangle; e.g. centre (0,0), half
        // (1,1), point (3,0), radius 2: closest (1,0), squared distance 4 <= 4, so touching counts
        // as true.
        Vector2 closest = new Vector2(Mathf.Clamp(_point.x, min.x, max.x), Mathf.Clamp(_point.y, min.y, max.y));
        return (closest - _point).sqrMagnitude <= _radius * _radius;
    }

    /// <summary>
    /// 球与轴对齐盒子是否相交
    /// </summary>
    /// <returns>球心到盒子的最近距离不超过半径时为真</returns>
    /// <param name="_center">盒子中心</param>
    /// <param name="_half_size">盒子三个方向的半长</param>
    /// <param name="_point">球心</param>
    /// <param name="_radius">球半径</param>
    public static bool gm_round_rect_test3d(Vector3 _center, Vector3 _half_size, Vector3 _point, float _radius)
    {
        Vector3 min = _center - _half_size;
        Vector3 max = _center + _half_size;
        Vector3 closest = new Vector3(Mathf.Clamp(_point.x, min.x, max.x), Mathf.Clamp(_point.y, min.y, max.y), Mathf.Clamp(_point.z, min.z, max.z));
        // A centre inside the box clamps to itself, distance 0, so the test is true for any
        // radius.
        return (closest - _point).sqrMagnitude <= _radius * _radius;
    }
}
