using UnityEngine;

/// <summary>
/// Launch data of a thrown or flying body: where and how fast it starts, its constant
/// acceleration, and where and when it hits.
/// </summary>
public class DynCollInitStruct
{
    public Vector3 init_pos;
    public Vector3 init_speed;
    public Vector3 acceleration;
    public Vector3 hit_pos;
    public float finish_time;
}
