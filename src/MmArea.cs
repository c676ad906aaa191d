/*
 * Marks one fight area. Awake derives the id from the object name when it is unset, gathers child
 * walls and monster nodes, pushes the area id, spawn timing, radius and position into each node,
 * hides the nodes and counts them as life. Start hides the area until ChangeStage(ACTIVE) shows
 * it. In edit mode the gizmo scales the Area child to the radius and draws the boss ring.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// MM boss area.
/// </summary>
public class MmArea : MonoBehaviour
{
    //ID from area_name
    public int id;
    [HideInInspector] public int life;
	[HideInInspector] public MmMonsterNode[] monster_node_list;
	
	
	public int level = 1;
	public AreaType atype;
	public float radius;
	public float boss_radius;
	public CameraMode camera_mode;
	
	public float camera_height;
	
	
	//Camera--------------
    public Vector3 camera_pos = new Vector3(5.93f, 6.33f, -3.05f);
    public Vector3 camera_rot = new Vector3(44.66f, -61.95f, 0);
    
	
		
	public float born_indev_time =0.3f;
	public float born_delay_time = -1;
	
	
	private Status m_stage;
	private GameObject m_area;
    private CgClip m_camera_ani;
	
	//___________________________
	public enum AreaType
	{
		NORMAL,
		BOSS,
	}
	
	public enum Status
	{
		DUMMY,
		ACTIVE,
		DEAD,
	}
	
	public enum CameraMode
	{
		NULL,
		SIMPLE,	//fix vert camera
		DETAIL,	//target locked camera
	}
	
	//使用墙壁---------------
	private List<MmWall> m_wall_list = new List<MmWall>();
	
	private void Awake()
	{
		//init 
        if (id == 0)
        {
            // Drops the first four characters and parses the rest, so "Area12" gives id 12. A name
            // shorter than four characters throws ArgumentOutOfRangeException, and a non-numeric
            // rest leaves id at 0.
            string prefix = name.Remove(0, 4);
            int num = 1;
            if (int.TryParse(prefix, out num))
            {
                id = num;
            }
        }

		// GetComponentsInChildren returns only active components, so inactive walls are not
		// collected.
		foreach (MmWall mw in GetComponentsInChildren<MmWall>())
		{
			m_wall_list.Add(mw);
		}
		monster_node_list = GetComponentsInChildren<MmMonsterNode>();
		for (int i = 0; i < monster_node_list.Length; i++)
		{
			monster_node_list[i].area_id = id;
			monster_node_list[i].born_delay_time = born_delay_time;
			monster_node_list[i].born_indev_time = born_indev_time;
			monster_node_list[i].gameObject.SetActive(false);
			// A boss_radius above 2 overrides radius. For example, with radius 4, a boss_radius of
			// 1.5 gives nodes 4, and a boss_radius of 6 gives them 6.
			if (boss_radius > 2.0f)
			{
				monster_node_list[i].area_radius = boss_radius;
			}
			else
			{
				monster_node_list[i].area_radius = radius;
			}
			
			monster_node_list[i].area_pos = transform.position;
		}



        //camera ani
        m_camera_ani = GetComponentInChildren<CgClip>();
		
		// life starts at the number of monster nodes.
		life = monster_node_list.Length;
		
	}
	
	void Start()
	{
		// Awake has already run, so the nodes are set up while the area stays hidden until
		// ChangeStage(ACTIVE).
		gameObject.SetActive(false);
		
	}

	void Update()
	{

	}


	/// <summary>
	/// Raises the draw gizmos event.
	/// </summary>
	public void OnDrawGizmos()
	{
		#region 编辑模式下 
		if (!Application.isPlaying)
		{
			Gizmos.color = Color.green;
			if (m_area == null)
			{
				// A child named Area must exist, or .gameObject throws NullReferenceException.
				m_area = transform.Find("Area").gameObject;
				m_area.transform.localPosition = Vector3.zero;
			}
			
			// Scales the Area child to the diameter on x and z and keeps it flat on y, so radius 3
			// gives 6 by 0.1 by 6.
			m_area.transform.localScale = new Vector3(radius*2, 0.1f, radius*2);
			
			if (boss_radius > 0 && boss_radius > 0)
			{
				// The gizmo matrix carries the area's position, rotation and scale, so the ring is
				// drawn at local zero.
				Matrix4x4 mm = new Matrix4x4();
				mm.SetTRS(transform.position, 
				          transform.rotation, 
				          transform.localScale);
				Gizmos.matrix = mm;
				Gizmos.color = Color.yellow;
				ToolUtility.DrawRound2D(Vector3.zero, boss_radius);
			}
		}
		
		#endregion
	}


	/// <summary>
	/// Changes the stage.
	/// </summary>
	/// <param name="_stage">_stage.</param>
	public void ChangeStage(Status _stage, bool _need_ani = true)
	{
		m_stage = _stage;
		switch (m_stage)
		{
		case Status.ACTIVE:
			// The camera clip plays at most once, because the reference is cleared after the first
			// activation.
			if (_need_ani && m_camera_ani != null)
			{
				m_camera_ani.BeginAction();
			}
			m_camera_ani = null;
			// In play mode m_area is set only here, so the Area child is hidden and the walls fade
			// in only on the first activation.
			if (m_area == null)
			{
				m_area = transform.Find("Area").gameObject;
				m_area.SetActive(false);
				for (int i = 0; i < m_wall_list.Count; i++)
				{
					m_wall_list[i].FadeIn();
				}
			}
			gameObject.SetActive(true);
			switch (camera_mode)
			{
			case CameraMode.NULL:
				break;
			case CameraMode.SIMPLE:
			    // SIMPLE mode moves the camera sub offset to camera_height, with 1.0 as the second
			    // argument.
			    MainCamera.GetSingle().GetFightLogic().ChangeSubOffset(camera_height, 1.0f);
			    break;
			case CameraMode.DETAIL:
				break;
			}
			break;
		case Status.DEAD:
			// DEAD fades the walls out but leaves the area object active.
			for (int i = 0; i < m_wall_list.Count; i++)
			{
				m_wall_list[i].FadeOut();
			}
			// Only boss areas reset the sub offset to 0.
			if (atype == AreaType.BOSS)
			{
            	MainCamera.GetSingle().GetFightLogic().ChangeSubOffset(0, 1.0f);
			}
			break;
		}
	}
}
