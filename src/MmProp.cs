/*
 * Draws editor gizmos for prop placement points and provides the circle helper the other marker
 * components share. ToolUtility.DrawRound2D approximates a flat circle on the XZ plane with 36
 * line segments. MmProp sets the gizmo matrix to its own transform, then picks a shape and colour
 * from PropType.
 */
using UnityEngine;

using System.Collections.Generic;

public class ToolUtility
{
    private static int mc_rad_indev_num = 36;
    /// <summary>
    /// With 36 segments, each step is 2π/36 radians, which is 10 degrees.
    /// </summary>
    private static float m_rad_unit = Mathf.PI * 2f / mc_rad_indev_num;
    public static void DrawRound2D(Vector3 _center, float _radius)
    {
        List<Vector3> list = new List<Vector3>();
        for(int i = 0; i < mc_rad_indev_num; ++i)
        {
            Vector3 temp = new Vector3();
            // Sin on x and cos on z put the first point (i = 0) at center + (0, 0, radius), and
            // later points go round through +x. y stays at the center's height.
            temp.x = Mathf.Sin(m_rad_unit * i) * _radius;
            temp.z = Mathf.Cos(m_rad_unit * i) * _radius;

            temp += _center;
            
            list.Add(temp);
        }

        for (int i = 0; i < list.Count; ++i )
        {
            if(i > 0)
                Gizmos.DrawLine(list[i - 1], list[i]);
        }

        // Closes the loop from the 36th point back to the first.
        Gizmos.DrawLine(list[list.Count - 1], list[0]);
    }
}

/// <summary>
/// 道具出现点
/// </summary>
public class MmProp : MonoBehaviour
{
    public CorePropType PropType;
    public float radius = 0f;
    public int m_hp = 0;

    public Vector3 m_box_pos = Vector3.zero;
    public Vector3 m_box_size = Vector3.zero;

    public MapTowerFx m_tower_fx;
    public bool zc_home_team = true;

	void Start () {
	
	}

	void Update () {
	
	}

	public void OnDrawGizmos()
	{
		if(!Application.isPlaying)
		{
            Matrix4x4 mt = new Matrix4x4();
            // Local scale goes into the matrix, so box and circle sizes are multiplied by the
            // object's own scale. Vector3.zero below means the object's origin.
            mt.SetTRS(transform.position, transform.rotation, transform.localScale);
            Gizmos.matrix = mt;

            // Prop types not listed here draw nothing.
            switch(PropType)
            {
                case CorePropType.BLOCK:
                case CorePropType.STATIC_BLOCK:
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawWireCube(m_box_pos, m_box_size);
                    break;
                case CorePropType.TOWER:
                case CorePropType.ZCRES:
                    Gizmos.color = Color.green;
            		ToolUtility.DrawRound2D(Vector3.zero, radius);
                    break;
                case CorePropType.ZCRES_HOME:
                    // Home points are coloured by team: blue when zc_home_team is set, red
                    // otherwise.
                    if(zc_home_team)
                    {
                        Gizmos.color = Color.blue;
                    }
                    else
                    {
                        Gizmos.color = Color.red;
                    }
                    ToolUtility.DrawRound2D(Vector3.zero, radius);
                    break;
            }
		}
	}
}
