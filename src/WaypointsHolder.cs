using UnityEngine;

/// <summary>
/// The path of a fight map: its Waypoint children in order.
/// </summary>
public class WaypointsHolder : MonoBehaviour
{
    public Waypoint[] wayPoints;

    void Awake()
    {
        if (wayPoints == null || wayPoints.Length == 0)
        {
            wayPoints = GetComponentsInChildren<Waypoint>();
        }
    }
}
