/*
 * Holds one monster spawn point's settings as serialized Inspector data; the component itself runs
 * no logic and draws no gizmo.
 */
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 游戏中的出怪点
/// </summary>
public class MmMonsterNode : MonoBehaviour
{
	public int id = 0;

    public bool isBoss = false;

    public int group_id = 0;

    public MonsterBornType born_type;

    public int born_type_arg1 = 0;

    /// <summary>
    /// area_id and area_pos are saved with the scene but hidden in the Inspector.
    /// </summary>
    [HideInInspector]
    public int area_id = 0;

    [HideInInspector]
    public Vector3 area_pos = Vector3.zero;

    public float area_radius = 0f;
    public float born_indev_time = 0f;
    public float born_delay_time = 0f;
    public int born_group_id;

    public int wave_id;
    public bool ShowHIO = false;
    public bool ShowAni = false;
    public float HpReOffset = 0f;

	void Awake () {

	}
	
	void Update () {
	
	}

	public void OnDrawGizmos()
	{
        
	}
}
