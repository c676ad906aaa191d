/*
 * Binds a visual-effect record to an editor panel and keeps a marker object in the scene at the
 * point where the effect would appear. Only the first Show looks up and binds the panel's
 * controls; each later Show just loads the selected record's values into them. The file selecter
 * shows one shared list of effect files, split into labelled groups with one group per source
 * dictionary. Position, bone and follow edits go through RefreshFxPoint, which finds the named
 * bone on the edited character and moves the marker there. Scale and rotation edits only write to
 * the record.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Timers;

//特效
public class EditSkillEffectFx:EditSkillEffect
{
	private ToolUiSelecter m_fx_selecter;
	private ToolUiSelecter m_target_selecter;
	private ToolUiBar m_time_bar;
	private ToolUiBar m_speed_bar;
	private ToolUiBar m_delay_bar;
	private UIToggle m_loop_tog;
	private int m_fx_index;
	private int m_target_index;
	private JDNSkillEffectFx m_fx_data;
	private ToolUiBar m_x_bar;
	private ToolUiBar m_y_bar;
	private ToolUiBar m_z_bar;
	private ToolUiBar m_scale_x_bar;
	private ToolUiBar m_scale_y_bar;
	private ToolUiBar m_scale_z_bar;
	private ToolUiBar m_rot_x_bar;
	private ToolUiBar m_rot_y_bar;
	private ToolUiBar m_rot_z_bar;

	/// <summary>
	/// Scene marker found in the constructor; Show makes its renderer visible, and RefreshFxPoint
	/// reparents it under the chosen bone.
	/// </summary>
	private GameObject m_fx_point;
	private Transform m_bone_trans;
	public EditSkillEffectFx(GameObject _go):base(_go)
	{
		m_fx_point = GameObject.Find("EditRoot/Point").gameObject;
		m_fx_point.transform.localPosition = Vector3.zero;
		m_fx_point.transform.rotation = Quaternion.identity;
	}

	public override void Show(SkillEffectInfo _info)
	{
		base.Show(_info);
		m_fx_point.GetComponent<Renderer>().enabled = true;
		m_fx_data = StaticDatar.G.m_NSkillEffectFx_dic[_info.e];

		// Only the first Show looks up the controls and binds their callbacks; later calls reuse
		// them.
		if(m_fx_selecter == null)
		{
			m_fx_selecter = m_raw_go.transform.Find("Selecter").GetComponent<ToolUiSelecter>();
			m_fx_selecter.Init();
			m_fx_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);

			m_target_selecter = m_raw_go.transform.Find("TargetSelecter").GetComponent<ToolUiSelecter>();
			m_target_selecter.Init();
			m_target_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);

			m_speed_bar = m_raw_go.transform.Find("Speed").GetComponent<ToolUiBar>();
			m_time_bar = m_raw_go.transform.Find("Time").GetComponent<ToolUiBar>();
			m_delay_bar = m_raw_go.transform.Find("Delay").GetComponent<ToolUiBar>();
			m_loop_tog = m_raw_go.transform.Find("Loop").GetComponent<UIToggle>();

			m_x_bar = m_raw_go.transform.Find("Trans/PosX").GetComponent<ToolUiBar>();
			m_y_bar = m_raw_go.transform.Find("Trans/PosY").GetComponent<ToolUiBar>();
			m_z_bar = m_raw_go.transform.Find("Trans/PosZ").GetComponent<ToolUiBar>();

			m_x_bar.BoundDel(point_x_del);
			m_y_bar.BoundDel(point_y_del);
			m_z_bar.BoundDel(point_z_del);

			m_scale_x_bar = m_raw_go.transform.Find("Scale/PosX").GetComponent<ToolUiBar>();
			m_scale_y_bar = m_raw_go.transform.Find("Scale/PosY").GetComponent<ToolUiBar>();
			m_scale_z_bar = m_raw_go.transform.Find("Scale/PosZ").GetComponent<ToolUiBar>();

			m_scale_x_bar.BoundDel(scale_x_del);
			m_scale_y_bar.BoundDel(scale_y_del);
			m_scale_z_bar.BoundDel(scale_z_del);

			m_rot_x_bar = m_raw_go.transform.Find("Rot/PosX").GetComponent<ToolUiBar>();
			m_rot_y_bar = m_raw_go.transform.Find("Rot/PosY").GetComponent<ToolUiBar>();
			m_rot_z_bar = m_raw_go.transform.Find("Rot/PosZ").GetComponent<ToolUiBar>();

			m_rot_x_bar.BoundDel(rot_x_del);
			m_rot_y_bar.BoundDel(rot_y_del);
			m_rot_z_bar.BoundDel(rot_z_del);

			m_bone_inputer = m_raw_go.transform.Find("BoneInputer").GetComponent<UIInput>();
			m_follow_tog = m_raw_go.transform.Find("Follow").GetComponent<UIToggle>();

			EventDelegate.Set(m_follow_tog.onChange,FollowChange);
			EventDelegate.Set(m_bone_inputer.onChange,BoneChange);
		}		

		// IndexOf returns -1 when the record's file name is not in the list, and RefreshSe then
		// leaves the name unchanged.
		m_fx_index = SkillMaker.GetSingle().GetFxList().IndexOf(m_fx_data.file_name);

		// Builds one index range per dictionary over the list passed to SetInfo below. Each group
		// starts at the running total and ends one before the new total. With 3 entries in
		// m_fx_dic and 2 in m_fx1_dic, the first group spans 0 to 2 and the second spans 3 to 4.
		// An empty dictionary gives an eindex one below its bindex.
		List<TuspInfo> temp_list = new List<TuspInfo>();
		int _start = 0;
		TuspInfo _t_info = new TuspInfo();
		_t_info.tip = "通用";
		_t_info.bindex = 0;
		_start+=StaticDatar.G.m_fx_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		_t_info = new TuspInfo();
		_t_info.tip = "战士";
		_t_info.bindex = _start;
		_start+=StaticDatar.G.m_fx1_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		_t_info = new TuspInfo();
		_t_info.tip = "刺客";
		_t_info.bindex = _start;
		_start+=StaticDatar.G.m_fx2_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		_t_info = new TuspInfo();
		_t_info.tip = "怪物";
		_t_info.bindex = _start;
		_start+=StaticDatar.G.m_fx3_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		_t_info = new TuspInfo();
		_t_info.tip = "圣骑士";
		_t_info.bindex = _start;
		_start+=StaticDatar.G.m_fx4_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		_t_info = new TuspInfo();
		_t_info.tip = "猎人";
		_t_info.bindex = _start;
		_start+=StaticDatar.G.m_fx5_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		_t_info = new TuspInfo();
		_t_info.tip = "法师";
		_t_info.bindex = _start;
		_start+=StaticDatar.G.m_fx6_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		_t_info = new TuspInfo();
		_t_info.tip = "女武神";
		_t_info.bindex = _start;
		_start+=StaticDatar.G.m_fx7_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		_t_info = new TuspInfo();
		_t_info.tip = "牧师";
		_t_info.bindex = _start;
		_start+=StaticDatar.G.m_fx8_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		_t_info = new TuspInfo();
		_t_info.tip = "状态类";
		_t_info.bindex = _start;
		_start+=StaticDatar.G.m_fx9_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		_t_info = new TuspInfo();
		_t_info.tip = "Boss";
		_t_info.bindex = _start;
		_start+=StaticDatar.G.m_fx10_dic.Count;
		_t_info.eindex = _start-1;
		temp_list.Add(_t_info);
		m_fx_selecter.SetInfo(SkillMaker.GetSingle().GetFxList(),RefreshSe,false,m_fx_index,temp_list);

		List<string> _list = new List<string>();
		// Names come from each enum value from JICHENG through TARGET in order, and the stored
		// target is used as the index into this list.
		for(SKillTargetType i = SKillTargetType.JICHENG;i<=SKillTargetType.TARGET;i++)
		{
			_list.Add(i.ToString());
		}
		m_target_index = m_fx_data.target;
		m_target_selecter.SetInfo(_list,RefreshTarget,true,m_target_index);

		m_bone_inputer.value = m_fx_data.bone;
		// Integer flags in the record map to toggles as 1 for on and any other value for off.
		m_loop_tog.value = m_fx_data.loop==1;
		m_speed_bar.SetValue(m_fx_data.speed);
		m_time_bar.SetValue(m_fx_data.time);
		m_delay_bar.SetValue(m_fx_data.delay);
		m_follow_tog.value = m_fx_data.follow==1;

		m_x_bar.SetValue(m_fx_data.x);
		m_y_bar.SetValue(m_fx_data.y);
		m_z_bar.SetValue(m_fx_data.z);

		m_scale_x_bar.SetValue(m_fx_data.offset_x);
		m_scale_y_bar.SetValue(m_fx_data.offset_y);
		m_scale_z_bar.SetValue(m_fx_data.offset_z);

		m_rot_x_bar.SetValue(m_fx_data.rot_x);
		m_rot_y_bar.SetValue(m_fx_data.rot_y);
		m_rot_z_bar.SetValue(m_fx_data.rot_z);
		// Runs the file handler once for the loaded index so the selecter label shows the record's
		// file name.
		RefreshSe(m_fx_index);
	}

	private UIInput m_bone_inputer;
	private UIToggle m_follow_tog;

	private void FollowChange()
	{
		if(m_follow_tog.value)
		{
			m_fx_data.follow = 1;
		}else{
			m_fx_data.follow = 0;
		}

		RefreshFxPoint();	
	}

	/// <summary>
	/// An empty bone name makes RefreshFxPoint use the character's own transform.
	/// </summary>
	private void BoneChange()
	{
		m_fx_data.bone = m_bone_inputer.value;
		RefreshFxPoint();	
	}

	private void RefreshTarget(int _index)
	{
		m_target_index = _index;
		RefreshData();
	}

	/// <summary>
	/// A -1 index means no file is picked, and the record and label are left as they were.
	/// </summary>
	private void RefreshSe(int _index)
	{
		m_fx_index = _index;
		if(m_fx_index == -1)
			return;
		
		m_fx_data.file_name = SkillMaker.GetSingle().GetFxList()[m_fx_index];
		m_fx_selecter.m_label.text = m_fx_data.file_name;
		RefreshData();
	}

	public override void RefreshData()
	{
	}

	public override void Update()
	{
	}
	
	/// <summary>
	/// Searches _root and its active descendants in hierarchy order and returns the first Transform
	/// whose name matches. "Root" returns _root directly, and an unmatched name also falls back to
	/// _root, so a mistyped bone leaves the marker on the character root. A null _root returns
	/// null.
	/// </summary>
	public Transform FindGo(GameObject _root,string _bone)
	{
		if(_root ==null)
			return null;

		if(_bone == "Root")
			return _root.transform;

		Component[] cArray = _root.GetComponentsInChildren<Transform>();
		foreach( Transform t in cArray)
		{
			if(t.name == _bone)
			{
				return t;
			}
		}
		return _root.transform;
	}

	//刷新特效点显示
	private void RefreshFxPoint()
	{
		// Starts from the character's root transform and switches to the named bone when one is
		// set.
		Transform temp = SkillMaker.GetSingle().GetSelf().GetGo().transform;
		if(!string.IsNullOrEmpty(m_fx_data.bone))
		{
			temp = FindGo(SkillMaker.GetSingle().GetSelf().GetGo(),m_fx_data.bone);
		}
		// Offsets are applied along the bone's own right, up and forward axes and scaled by 0.01,
		// so x=100, y=0, z=50 puts the marker 1 unit to the bone's right and 0.5 ahead of it.
		m_fx_point.transform.position = temp.position + m_fx_data.x*0.01f*temp.right+m_fx_data.y*0.01f*temp.up+m_fx_data.z*0.01f*temp.forward;
		// Setting parent keeps the world position just computed, so the marker then moves with the
		// bone; zeroing the local rotation aligns it with the bone's axes.
		m_fx_point.transform.parent = temp;
		m_fx_point.transform.localRotation = Quaternion.identity;
	}

	private void RefreshFxScale()
	{
	}

	private void point_x_del(float _x)
	{
		m_fx_data.x = _x;
		RefreshFxPoint();
	}

	private void point_y_del(float _x)
	{
		m_fx_data.y = _x;
		RefreshFxPoint();
	}

	private void point_z_del(float _x)
	{
		m_fx_data.z = _x;
		RefreshFxPoint();
	}

	/// <summary>
	/// Scale bars write offset_x, offset_y and offset_z and do not move or resize the marker.
	/// </summary>
	private void scale_x_del(float _x)
	{
		m_fx_data.offset_x = _x;
	}

	private void scale_y_del(float _x)
	{
		m_fx_data.offset_y = _x;
	}

	private void scale_z_del(float _x)
	{
		m_fx_data.offset_z = _x;
	}

	/// <summary>
	/// Rotation values are truncated to whole numbers, so 45.8 is stored as 45.
	/// </summary>
	private void rot_x_del(float _x)
	{
		m_fx_data.rot_x = (int)_x;
	}

	private void rot_y_del(float _x)
	{
		m_fx_data.rot_y = (int)_x;
	}

	private void rot_z_del(float _x)
	{
		m_fx_data.rot_z = (int)_x;
	}

}
