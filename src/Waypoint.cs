/*
 * Marks a path point in the editor with a solid sphere in its chosen colour and radius, and
 * carries a camera node and a hidden access index that defaults to -1.
 */
using UnityEngine;

/// <summary>
/// 路径点
/// </summary>
public class Waypoint : MonoBehaviour
{
    /// <summary>
    /// 镜头节点
    /// </summary>
    public GameObject camera_node;

	public Color color = new Color(1.0f, 0,0);
    
    /// <summary>
    /// 半径
    /// </summary>
    public float radius = 0.25f;

    /// <summary>
    /// 存取点
    /// </summary>
    [HideInInspector]
    public int AccessIndex = -1;//存取点

    public void OnDrawGizmos()
    {
        Gizmos.color = color;

        Gizmos.DrawSphere(transform.position, radius);
    }
}
