/*
 * Drives a fight camera rig made of a parent node, a base layer, a skill layer and a child camera
 * node. The class is not a component, so outside code must call it each frame. Enter creates a
 * helper object at the followed target. Each Update moves the helper toward the target at a capped
 * speed, and any change in the helper's position restarts a short rotation blend toward the
 * direction from the first waypoint to the second. While that blend runs, the parent node is
 * placed at the helper, turned and offset. OffsetUpdate separately blends z offsets on the three
 * layers. Enter must run before Update or QuickGo.
 */
using UnityEngine;
using GameCore;

public class CameraFightLogic  {
	private bool m_lock = false;                //是否延期置换主角相机参数
    private float m_self_speed = 8.0f;          //防止打断的移动速度

    private bool m_run = false;                 //运行开启
	private GameObject m_self_go = null;        //私有引导体
	private Transform m_par_node = null;        //实际作用物
	private Transform m_base_node = null;       //基本坐标组
	private Transform m_skill_node = null;      //技能坐标组
	private Transform m_son_node = null;        //相机作用物
	private Transform m_target = null;          //主角
	private WaypointsHolder m_holder = null;    //战斗路径
	private int m_index = 0;                    //拨付路线的下标

	private Quaternion m_fight_target_qot;      //目标角度
    private Quaternion m_fight_begin_rot;       //起始角度
    private Quaternion m_fight_current_rot;     //当前角度
    private Vector3 m_current_pos = new Vector3(5.93f, 6.33f, -3.05f);
    private Vector3 m_current_rot = new Vector3(44.66f,-61.95f,0f);
    private float m_fight_rot_time = 0.1f;      //旋转时间
	private float m_fight_rot_tick = 0;         //剩余时间
    /// <summary>
    /// Starts at a far point, so the first UpdateWay call records the helper's position and starts
    /// a rotation blend unless the helper sits exactly there.
    /// </summary>
    private Vector3 m_target_record = new Vector3(99999f, 0f, 0f);            //目标记录

    private float m_base_z_offset = 0f;         //初始Z做偏移
    private float m_z_offset = 0f;              //z轴向偏移
	private float m_target_z_offset = 0f;       //目标z轴向偏移
	private float m_begin_z_offset = 0f;        //初始z药向偏移
	/// <summary>
	/// Each tick counts down seconds. A value of -1 marks its blend as idle, and OffsetUpdate runs
	/// only a blend whose tick is above zero.
	/// </summary>
	private float m_z_offset_tick = -1;         //剩余时间
	private float m_z_offset_time = 1f;         //偏移时间

	private float m_target_base = 0f;           //目标基本偏移
	private float m_begin_base = 0f;            //初始偏移
	private float m_base_tick = -1;             //剩余时间
	private float m_base_time = 1f;             //偏移时间

	private float m_target_skill = 0f;          //目标技能偏移
	private float m_begin_skill = 0f;           //初始偏移
	private float m_skill_tick = -1;            //剩余时间
	private float m_skill_time = 1f;            //偏移时间

	private bool m_init = false;                //初始化
	public CameraFightLogic(Transform _par_trans,Transform _son_trans,Transform _base_layer,Transform _skill_layer)
	{
		m_par_node = _par_trans;
		m_base_node = _base_layer;
		m_skill_node = _skill_layer;
		m_son_node = _son_trans;
        // LookRotation(forward) is the identity rotation. The first UpdateWay call replaces it
        // with the waypoint direction when a holder is given.
        m_fight_target_qot = Quaternion.LookRotation(Vector3.forward);
		m_init = false;
    }
	Vector3 m_default_pos{
		get{
			return MainCamera.GetSingle().GetTargetTrans(CameraMode.FIGHT).localPosition;
		}
	}
	Vector3 m_default_rot{
		get{
			return MainCamera.GetSingle().GetTargetTrans(CameraMode.FIGHT).localEulerAngles;
		}
	}
	//进战斗
	public void Enter(Transform _target, WaypointsHolder _wh)
	{
        if (m_self_go == null)
        {
            m_self_go = new GameObject();
            m_self_go.name = "FightCameraTarget";
        }

        // The chase speed comes from the CameraSpeed entry of the base table. float.Parse throws
        // if that text is not a number.
        m_self_speed = float.Parse(StaticDatar.G.m_base_dic["CameraSpeed"].val);

		m_target = _target;
		m_holder = _wh;
		m_current_pos = m_default_pos;
		m_current_rot = m_default_rot;
		if(m_par_node != null){
			// Translate runs before Rotate, so the position offset follows the axes of the fight
			// rotation, and the extra euler turn only tilts the node in place.
			m_par_node.position = m_target.position;
			m_par_node.rotation = m_fight_current_rot;
			m_par_node.Translate(m_current_pos,Space.Self);
			m_par_node.Rotate(m_current_rot,Space.Self);
        }

        // Cancels any rotation blend left from an earlier fight. The helper starts on the target,
        // so nothing is chased until the target moves.
        m_fight_rot_tick = -1;
		
		m_self_go.transform.position = m_target.position;
		m_init = false;
		m_run = true;
    }

	//详细参数调整
	public void UpdateDetailInfo(Vector3 _pos,Vector3 _rot,float t,bool isLocal = true)
	{
		//相机位置
		iTween.MoveTo(m_son_node.gameObject,iTween.Hash(
			"position", _pos,"time",t,"islocal",isLocal,"delay",0,"easetype","easeOutCubic"
		));
		iTween.RotateTo(m_son_node.gameObject,iTween.Hash(
		    "rotation", _rot,"time",t,"islocal",isLocal,"delay",0,"easetype","easeOutCubic"
		));
	}
	//详细参数调整方式2
	public void UpdateDetailInfo2(Vector3 _pos, Vector3 _rot, float t,bool isLocal = true)
	{
		//相机位置
		TweenPosition tp = TweenPosition.Begin(m_son_node.gameObject, t, _pos, !isLocal);
        
        // When isLocal is false, the world rotation is converted to one relative to the parent,
        // since TweenRotation drives the local rotation.
        TweenRotation tr = TweenRotation.Begin(m_son_node.gameObject, 
            t, isLocal? Quaternion.Euler(_rot):(Quaternion.Inverse(m_son_node.parent.rotation) * Quaternion.Euler(_rot)));
        tr.quaternionLerp = true;
    }

	//离开战斗
	public void Leave()
	{
		m_base_tick = m_skill_tick = -1;

		// With m_run false, Update does nothing until Enter runs again.
		m_son_node.transform.localPosition = m_base_node.transform.localPosition = m_skill_node.transform.localPosition = Vector3.zero;
		m_son_node.transform.localRotation = Quaternion.identity;

		m_run = false;
	}
	
	//偏移变动
	public void OffsetUpdate()
	{
		//基础层参数
		if(m_base_tick > 0){
			m_base_tick -= Time.deltaTime;
			if(m_base_tick <= 0){
				m_base_tick = -1;
				m_base_node.transform.localPosition = new Vector3(0,0,m_target_base);
			}else{
				// Fraction elapsed: with m_base_time 1 and 0.25 s left, copy is 0.75, so the node
				// sits three quarters of the way to its target.
				float copy = 1 - m_base_tick/m_base_time;
				float target = Mathf.Lerp(m_begin_base,m_target_base,copy);
				m_base_node.transform.localPosition = new Vector3(0,0,target);
			}
		}

		//技能层参数
		if(m_skill_tick > 0){
			m_skill_tick -= Time.deltaTime;
			if(m_skill_tick <= 0){
				m_skill_tick = -1;
				m_skill_node.transform.localPosition = new Vector3(0,0,m_target_skill);
			}else{
				float copy = 1 - m_skill_tick/m_skill_time;
				float target = Mathf.Lerp(m_begin_skill,m_target_skill,copy);
				m_skill_node.transform.localPosition = new Vector3(0,0,target);
			}
		}

        //特殊片段的偏移检测
		if(m_z_offset_tick > 0){
			m_z_offset_tick -= Time.deltaTime;
			if(m_z_offset_tick <= 0){
				m_z_offset_tick = -1;
				m_z_offset = m_target_z_offset;
				m_son_node.transform.localPosition = new Vector3(0,0,m_z_offset);
			}else{
            //正常切换
				float copy = 1 - m_z_offset_tick/m_z_offset_time;
				m_z_offset = Mathf.Lerp(m_begin_z_offset,m_target_z_offset,copy);
				// While this blend runs, the camera node's local position becomes (0, 0, z) each
				// frame. This overrides any x and y set by UpdateDetailInfo.
				m_son_node.transform.localPosition = new Vector3(0,0,m_z_offset);
			}
		}
	}

    //直接切换
    public void QuickGo(Vector3 _epos)
    {
        // Jumps the target and the helper to _epos, so there is no chase, but the changed position
        // still starts a rotation blend through UpdateWay. It does not check m_run or nulls, so
        // Enter must have run first.
        m_target.position = _epos;

        m_self_go.transform.position = m_target.position;

        UpdateWay(m_self_go.transform, m_holder);

        if (m_fight_rot_tick > 0)
        {
            m_fight_rot_tick -= Time.deltaTime;

            if (m_fight_rot_tick <= 0)
            {
                m_fight_current_rot = m_fight_target_qot;
                m_fight_rot_tick = -1;
            }
            else
            {
                m_fight_current_rot = Quaternion.Lerp(m_fight_begin_rot, m_fight_target_qot, 1 - m_fight_rot_tick / m_fight_rot_time);
            }
            m_par_node.position = m_self_go.transform.position;
            m_par_node.rotation = m_fight_current_rot;
            m_par_node.Translate(m_current_pos,Space.Self);
            m_par_node.Rotate(m_current_rot,Space.Self);
        }

        OffsetUpdate();
    }
    public void Update(bool force = false)
	{
		if(m_run)
		{
            if(m_target == null || m_self_go == null)
            {
                m_run = false;
                return;
            }

			if(m_self_go.transform.position != m_target.position)
			{
                Vector3 dir = m_target.position - m_self_go.transform.position;
                dir.Normalize();

                // The step is capped at the remaining distance, so the helper never overshoots.
                // Speed 8, deltaTime 0.02 and distance 0.1 give dt = min(0.02, 0.0125) = 0.0125
                // and a step of 0.1.
                float dt = Vector3.Distance(m_target.position, m_self_go.transform.position) / m_self_speed;
                dt = Mathf.Min(Time.deltaTime, dt);

                m_self_go.transform.position += dir * dt * m_self_speed;
			}


            UpdateWay(m_self_go.transform,m_holder);

            // With force set and no blend running, the tick only drops further below zero. The
            // branch then snaps to the target rotation and places the parent node again.
            if (m_fight_rot_tick > 0 || force)
			{
                m_fight_rot_tick -= Time.deltaTime;

                if (m_fight_rot_tick <= 0)
				{
					m_fight_current_rot = m_fight_target_qot;
					m_fight_rot_tick = -1;
				}
				else
				{
					// With m_fight_rot_time 0.1 and 0.04 s left, the rotation is 60% of the way
					// from start to target.
					m_fight_current_rot = Quaternion.Lerp(m_fight_begin_rot,m_fight_target_qot,1-m_fight_rot_tick/m_fight_rot_time);
				}
                m_par_node.position = m_self_go.transform.position;
				m_par_node.rotation = m_fight_current_rot;
				m_par_node.Translate(m_current_pos,Space.Self);
				m_par_node.Rotate(m_current_rot,Space.Self);
            }

			OffsetUpdate();
		}
	}
	//根据主角和波次位置判断相机的变化情况
	void UpdateWay(Transform _target, WaypointsHolder _holder){
		//初始化战斗路线下标
		if(!m_init){
			if(_holder != null){
                // Needs at least two waypoints. The rig faces from waypoint 0 toward waypoint 1
                // for the whole fight.
                Vector3 dir = _holder.wayPoints[1].transform.position - _holder.wayPoints[0].transform.position;
                dir.Normalize();
                Quaternion qot = Quaternion.LookRotation(dir);
                m_fight_target_qot = qot;
			}
			m_init = true;
		}

        if (_target.transform.position == m_target_record)
            return;

        m_target_record = _target.transform.position;

        //开启旋转
        m_fight_begin_rot = m_fight_current_rot;
        m_fight_rot_tick = m_fight_rot_time;
	}
    //偏转
	public void ChangeSubOffset(float _offset,float _time = -1)
	{
		if(m_lock)
			return;

		if(_time <= 0){
			m_z_offset = m_base_z_offset + _offset;
			m_son_node.transform.localPosition = new Vector3(0,0,m_z_offset );
			m_z_offset_time = m_z_offset_tick = -1;
		}else{
			m_z_offset_time = m_z_offset_tick = _time;
			m_begin_z_offset = m_z_offset;
			// Offsets are relative to m_base_z_offset: base 1 and _offset 2 give a target of 3.
			m_target_z_offset = m_base_z_offset + _offset;
		}
	}
	//重置Sub
	public void ResetSubOffset()
	{
		m_z_offset = m_base_z_offset;
		m_son_node.transform.localPosition = new Vector3(0,0,m_base_z_offset );
	}
	//重置Base
	public void ResetBaseOffset()
	{
		m_begin_z_offset = 0;
		m_target_z_offset = 0;
		m_base_z_offset = 0;
		// A one-second blend from 0 to 0 holds the camera node at z 0 while it runs.
		m_z_offset_time = m_z_offset_tick = 1;
		m_base_node.transform.localPosition = Vector3.zero;
	}
    //基础偏转
	public void SetZBaseOffset(float _offset)
	{
		if(_offset != m_base_z_offset){

			m_begin_z_offset = m_z_offset;
			// Keeps the current sub offset while the base changes: a z offset of 3 over base 1
			// with a new base of 4 blends to 3 - 1 + 4 = 6 over one second.
			m_target_z_offset = m_begin_z_offset - m_base_z_offset + _offset;
			m_base_z_offset = _offset;
			m_z_offset_time = m_z_offset_tick = 1;
		}
	}

	public void ChangeBase(float _offset,bool _force ,float _time = -1)
	{
		if(m_lock && !_force)
			return;
		
		if(_time <= 0){
			m_base_node.transform.localPosition = new Vector3(0,0,_offset );
			m_base_tick = m_base_time = -1;
		}else{
			m_base_time = m_base_tick = _time;
			m_begin_base = m_base_node.transform.localPosition.z;
			m_target_base = _offset;
		}
	}

	public void ChangeSkill(float _offset,float _time = -1){
		if(_time <= 0){
			m_skill_node.transform.localPosition = new Vector3(0,0,_offset);
			m_skill_tick = m_skill_time = -1;
		}else{
			m_skill_time = m_skill_tick = _time;
			m_begin_skill = m_skill_node.transform.localPosition.z;
			m_target_skill = _offset;
		}
	}

    //切换高模式
	public void SwitchHighMode(bool _high)
	{
		if(_high){
            ChangeBase(-2,true,1);
			// Once set, the lock blocks ChangeSubOffset and any ChangeBase call made without
			// _force.
			m_lock = true;
		}else{
            ChangeBase(0,true,1);
			m_lock = false;
        }
	}

}
