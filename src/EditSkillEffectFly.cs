/*
 * Binds a flying effect's record, selected by the effect id, to an editor panel. The panel has two
 * selecters for the fly mode and the start-position type, bars for speed, length, three position
 * arguments and a box size, and two labels that open the effect's FX ids for editing. Every
 * control callback writes its value into the record held in m_fly_data. Changes to the position
 * arguments or to either selecter also redraw the area preview from the record's target_info
 * through GlMgr. Show must run first, because every callback reads the record it loads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 飞行
/// </summary>
public class EditSkillEffectFly:EditSkillEffect
{
	private int m_type_index;
	/// <summary>
	/// Two fly-mode names from ToolFlyType0 and ToolFlyType1; the picked position is stored in
	/// fly_mode.
	/// </summary>
	private List<string> m_fly_type_name_list = new List<string>();
	private ToolUiSelecter m_type_selecter;

	private int m_init_pos_type_index;
	/// <summary>
	/// Six start-position names from ToolFlyInitPosType0 to ToolFlyInitPosType5; the picked
	/// position is stored in init_info.pos.
	/// </summary>
	private List<string> m_init_pos_type_name_list = new List<string>();
	private ToolUiSelecter m_init_pos_type_selecter;



	private ToolUiEffectLabel m_effect_fx1_label;
	private ToolUiEffectLabel m_effect_fx2_label;
	public EditSkillEffectFly(GameObject _go):base(_go)
	{
		for (int i = 0; i < 2; i++) 
		{
			m_fly_type_name_list.Add(StaticDataMgr.GetStr("ToolFlyType"+i));
		}
		for (int i = 0; i < 6; i++) 
		{
			m_init_pos_type_name_list.Add(StaticDataMgr.GetStr("ToolFlyInitPosType"+i));
		}
	}

	private JDNSkillEffectFly m_fly_data;
	private ToolUiBar m_speed_bar;
	private ToolUiBar m_lenght_bar;
	private ToolUiBar m_pos_arg1;
	private ToolUiBar m_pos_arg2;
	private ToolUiBar m_pos_arg3;
	/// <summary>
	/// Bars for box_x, box_y and box_z; their callbacks store the values without redrawing the
	/// preview.
	/// </summary>
	private ToolUiBar m_boxx;
	private ToolUiBar m_boxy;
	private ToolUiBar m_boxz;
	public override void Show(SkillEffectInfo _info)
	{
		base.Show(_info);

		m_fly_data = StaticDatar.G.m_NSkillEffectFly_dic[_info.e];


		m_speed_bar = m_raw_go.transform.Find("Speed").GetComponent<ToolUiBar>();
		m_speed_bar.BoundDel(speed_del);
		m_speed_bar.SetValue(m_fly_data.init_info.speed);
		m_lenght_bar = m_raw_go.transform.Find("Lenght").GetComponent<ToolUiBar>();
		m_lenght_bar.BoundDel(lenght_del);
		m_lenght_bar.SetValue(m_fly_data.init_info.length);
		
		m_pos_arg1 = m_raw_go.transform.Find("PosArg1").GetComponent<ToolUiBar>();
		m_pos_arg1.BoundDel(posx_del);
		m_pos_arg2 = m_raw_go.transform.Find("PosArg2").GetComponent<ToolUiBar>();
		m_pos_arg2.BoundDel(posy_del);
		m_pos_arg3 = m_raw_go.transform.Find("PosArg3").GetComponent<ToolUiBar>();
		m_pos_arg3.BoundDel(posz_del);

		m_boxx = m_raw_go.transform.Find("BoxX").GetComponent<ToolUiBar>();
		m_boxx.BoundDel(boxx_del);
		m_boxy = m_raw_go.transform.Find("BoxY").GetComponent<ToolUiBar>();
		m_boxy.BoundDel(boxy_del);
		m_boxz = m_raw_go.transform.Find("BoxZ").GetComponent<ToolUiBar>();
		m_boxz.BoundDel(boxz_del);


		m_effect_fx1_label = m_raw_go.transform.FindChild("Fx1").GetComponent<ToolUiEffectLabel>();
		m_effect_fx1_label.SetValue(m_fly_data.fx_id);
		m_effect_fx1_label.SetInfo(Fx1OpenDel);

		m_effect_fx2_label = m_raw_go.transform.FindChild("Fx2").GetComponent<ToolUiEffectLabel>();
		m_effect_fx2_label.SetValue(m_fly_data.fx2_id);
		m_effect_fx2_label.SetInfo(Fx2OpenDel);

		// init_info.arg holds three position arguments, one for each PosArg bar, in index order 0
		// to 2.
		m_pos_arg1.SetValue(m_fly_data.init_info.arg[0]);
		m_pos_arg2.SetValue(m_fly_data.init_info.arg[1]);
		m_pos_arg3.SetValue(m_fly_data.init_info.arg[2]);

		m_boxx.SetValue(m_fly_data.init_info.box_x);
		m_boxy.SetValue(m_fly_data.init_info.box_y);
		m_boxz.SetValue(m_fly_data.init_info.box_z);

		m_type_selecter = m_raw_go.transform.Find("TypeSel").GetComponent<ToolUiSelecter>();
		m_type_selecter.Init();
		m_type_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
		m_type_index = m_fly_data.fly_mode;
		m_type_selecter.SetInfo(m_fly_type_name_list,RefreshType,true,m_type_index);
		
		m_init_pos_type_selecter = m_raw_go.transform.Find("InitPosSel").GetComponent<ToolUiSelecter>();
		m_init_pos_type_selecter.Init();
		m_init_pos_type_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
		m_init_pos_type_index = m_fly_data.init_info.pos;
		m_init_pos_type_selecter.SetInfo(m_init_pos_type_name_list,RefreshPosType,true,m_init_pos_type_index);

		// Draws the preview once for the loaded record.
		GlMgr.GetSingle().RefreshAreaShow(m_fly_data.target_info,0);
	}

	/// <summary>
	/// Bar floats are truncated to int when stored, so a speed of 12.9 is saved as 12.
	/// </summary>
	private void speed_del(float _x)
	{
		m_fly_data.init_info.speed = (int)_x;
		RefreshData();
	}
	private void lenght_del(float _x)
	{
		m_fly_data.init_info.length = (int)_x;
		RefreshData();
	}
	/// <summary>
	/// Each position-argument change redraws the preview at once, so the shown area follows the
	/// edit.
	/// </summary>
	private void posx_del(float _x)
	{
		m_fly_data.init_info.arg[0] = (int)_x;
		GlMgr.GetSingle().RefreshAreaShow(m_fly_data.target_info,0);
	}
	private void posy_del(float _x)
	{
		m_fly_data.init_info.arg[1] = (int)_x;
		GlMgr.GetSingle().RefreshAreaShow(m_fly_data.target_info,0);
	}
	private void posz_del(float _x)
	{
		m_fly_data.init_info.arg[2] = (int)_x;
		GlMgr.GetSingle().RefreshAreaShow(m_fly_data.target_info,0);
	}
	private void boxx_del(float _x)
	{
		m_fly_data.init_info.box_x = (int)_x;
	}
	private void boxy_del(float _x)
	{
		m_fly_data.init_info.box_y = (int)_x;
	}
	private void boxz_del(float _x)
	{
		m_fly_data.init_info.box_z = (int)_x;
	}

	/// <summary>
	/// Stores the picked mode in the record and keeps m_type_index in step. It then pushes the
	/// index back to the selecter so the shown choice matches, and redraws the preview.
	/// </summary>
	private void RefreshType(int _index)
	{
		m_fly_data.fly_mode = _index;
		m_type_index = _index;
		m_type_selecter.SetIndex(m_type_index);
		RefreshType();
		GlMgr.GetSingle().RefreshAreaShow(m_fly_data.target_info,0);
	}

	/// <summary>
	/// Follows the same steps as RefreshType for the start-position type, writing init_info.pos.
	/// </summary>
	private void RefreshPosType(int _index)
	{
		m_fly_data.init_info.pos = _index;
		m_init_pos_type_index = _index;
		m_init_pos_type_selecter.SetIndex(m_init_pos_type_index);
		GlMgr.GetSingle().RefreshAreaShow(m_fly_data.target_info,0);
	}

	private void RefreshType()
	{
	}

	public override void RefreshData()
	{
	}

	public override void Update()
	{
	}

	/// <summary>
	/// Opens fx_id in the FX sub-editor; Fx2OpenDel does the same for fx2_id.
	/// </summary>
	private void Fx1OpenDel()
	{
		SkillEffectInfo _info = new SkillEffectInfo();
		_info.e = m_fly_data.fx_id;
		SkillMaker.GetSingle().GetSeMaker().ShowSub(_info,NSkillEffectType.FX);
	}

	private void Fx2OpenDel()
	{
		SkillEffectInfo _info = new SkillEffectInfo();
		_info.e = m_fly_data.fx2_id;
		SkillMaker.GetSingle().GetSeMaker().ShowSub(_info,NSkillEffectType.FX);
	}
}
