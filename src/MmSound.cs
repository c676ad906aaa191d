/*
 * Marks a sound area in the editor with a green circle of m_radius. The circle is drawn in the
 * object's local space, so the object's position, rotation and local scale all apply to it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏中的音效区域
/// </summary>
public class MmSound : MonoBehaviour
{
    public string m_sound = null;
    public float m_radius = 0f;
    public bool m_loop = false;

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            Gizmos.color = Color.green;
            Matrix4x4 mt = new Matrix4x4();
            mt.SetTRS(transform.position, transform.rotation, transform.localScale);
            Gizmos.matrix = mt;

            ToolUtility.DrawRound2D(Vector3.zero, m_radius);
        }
    }

    /// <summary>
    /// 绑定地图单元格
    /// </summary>
    /// <param name="_cs_list"></param>
    public void Bound(List<ClientSprite> _cs_list)
    {
    }
}
