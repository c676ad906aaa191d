/*
 * Marks a trigger area for the editor with a yellow circle of radius around the object's position,
 * and switches its own GameObject off as soon as play starts.
 */
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 游戏中的单机触发区域
/// </summary>
public class MmTriger : MonoBehaviour
{
    public float radius = 0f;
    public string msg;

    GameObject m_area = null;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        // Start runs once when play begins, so the area is deactivated at that point.
        gameObject.SetActive(false);
    }

    public void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            Gizmos.color = Color.yellow;
            ToolUtility.DrawRound2D(transform.position, radius);
        }
    }
}
