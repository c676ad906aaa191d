/*
 * Edits the animation record of a skill effect through a panel of selectors, bars and toggles.
 * Show looks up the record in StaticDatar.G.m_NSkillEffectAni_dic by the info's e value and copies
 * its fields into the widgets. RefreshData copies the widgets back into the same record. It runs
 * after an animation is chosen and when the base Close hides the panel. The Fetch button replaces
 * the time field with a tick read from SkillMaker for the chosen animation and tick slot.
 */
using UnityEngine;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public class EditSkillEffectAnimation : EditSkillEffect
{
	ToolUiSelecter m_ani_selecter;
	ToolUiSelecter m_tick_selecter;
	ToolUiBar m_time_bar;
	ToolUiBar m_speed_bar;
	UIToggle m_loop_tog;
	UIToggle m_force_stop_tog;
	UIButton m_fetch_button;

	int m_ani_index;
	int m_tick_index;
	/// <summary>
	/// Labels for the tick selector; m_tick_index is a position in this list, 0 to 7.
	/// </summary>
	List<string> m_tick_name_list = new List<string>();

	JDNSkillEffectAni m_ani_data;

	ToolUiBar m_pt1;
	ToolUiBar m_pb1;
	ToolUiBar m_pe1;
	ToolUiBar m_pt2;
	ToolUiBar m_pb2;
	ToolUiBar m_pe2;
	ToolUiBar m_pt3;
	ToolUiBar m_pb3;
	ToolUiBar m_pe3;

	public EditSkillEffectAnimation(GameObject _go) : base(_go)
	{
		// Loads the eight strings "ToolAniTip0" to "ToolAniTip7" as tick labels.
		for(int i = 0; i < 8; i++)
		{
			m_tick_name_list.Add(StaticDataMgr.GetStr("ToolAniTip" + i));
		}
	}

	public override void Show(SkillEffectInfo _info)
	{
		base.Show(_info);
		m_ani_data = StaticDatar.G.m_NSkillEffectAni_dic[_info.e];

		// Child widgets are found by name only on the first Show; later Shows reuse them and skip
		// rebinding the Fetch click.
		if (m_ani_selecter == null)
		{
			m_ani_selecter = m_raw_go.transform.Find("Selecter").GetComponent<ToolUiSelecter>();
			m_ani_selecter.Init();
			m_ani_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
			m_tick_selecter = m_raw_go.transform.Find("SpecTimeSel").GetComponent<ToolUiSelecter>();
			m_tick_selecter.Init();
			m_tick_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);

			m_speed_bar = m_raw_go.transform.Find("Speed").GetComponent<ToolUiBar>();
			m_time_bar = m_raw_go.transform.Find("Time").GetComponent<ToolUiBar>();

			m_loop_tog = m_raw_go.transform.Find("Loop").GetComponent<UIToggle>();
			m_force_stop_tog = m_raw_go.transform.Find("ForceStop").GetComponent<UIToggle>();
			m_fetch_button = m_raw_go.transform.Find("Fetch").GetComponent<UIButton>();

			m_pt1 = m_raw_go.transform.Find("Pt1").GetComponent<ToolUiBar>();
			m_pb1 = m_raw_go.transform.Find("Pb1").GetComponent<ToolUiBar>();
			m_pe1 = m_raw_go.transform.Find("Pe1").GetComponent<ToolUiBar>();
			m_pt2 = m_raw_go.transform.Find("Pt2").GetComponent<ToolUiBar>();
			m_pb2 = m_raw_go.transform.Find("Pb2").GetComponent<ToolUiBar>();
			m_pe2 = m_raw_go.transform.Find("Pe2").GetComponent<ToolUiBar>();
			m_pt3 = m_raw_go.transform.Find("Pt3").GetComponent<ToolUiBar>();
			m_pb3 = m_raw_go.transform.Find("Pb3").GetComponent<ToolUiBar>();
			m_pe3 = m_raw_go.transform.Find("Pe3").GetComponent<ToolUiBar>();

			EventDelegate e1 = new EventDelegate(FetchB);
			EventDelegate.Set(m_fetch_button.onClick, e1);
		}

		// IndexOf gives -1 when the record's animation name is not in SkillMaker's list.
		// RefreshAni then returns early and the widgets are not written back.
		m_ani_index = SkillMaker.GetSingle().GetAniList().IndexOf(m_ani_data.ani_name);
		m_ani_selecter.SetInfo(SkillMaker.GetSingle().GetAniList(), RefreshAni, false, m_ani_index);
		//tick
		m_tick_index = 0;
		m_tick_selecter.SetInfo(m_tick_name_list, RefreshTick, false, m_tick_index);

		// Any mode or force_stop value other than 1 shows as unchecked, and RefreshData will then
		// store 0.
		m_loop_tog.value = m_ani_data.mode == 1;
		m_force_stop_tog.value = m_ani_data.force_stop == 1;
		m_speed_bar.SetValue(m_ani_data.speed);
		m_time_bar.SetValue(m_ani_data.time);

		m_pb1.SetValue(m_ani_data.pause_info.pause_btime1);
		m_pb2.SetValue(m_ani_data.pause_info.pause_btime2);
		m_pb3.SetValue(m_ani_data.pause_info.pause_btime3);

		m_pe1.SetValue(m_ani_data.pause_info.pause_etime1);
		m_pe2.SetValue(m_ani_data.pause_info.pause_etime2);
		m_pe3.SetValue(m_ani_data.pause_info.pause_etime3);

		m_pt1.SetValue(m_ani_data.pause_info.pause_time1);
		m_pt2.SetValue(m_ani_data.pause_info.pause_time2);
		m_pt3.SetValue(m_ani_data.pause_info.pause_time3);

		// This must come after the widgets are filled, because RefreshAni calls RefreshData, which
		// reads every widget back into the record.
		RefreshAni(m_ani_index);
	}

	void RefreshTick(int _index)
	{
		m_tick_index = _index;
	}

	/// <summary>
	/// Called by the selector with the chosen index. It stores the chosen name in the record and on
	/// the selector label, then syncs the other fields.
	/// </summary>
	void RefreshAni(int _index)
	{
		m_ani_index = _index;
		if (m_ani_index == -1) return;
		m_ani_data.ani_name = SkillMaker.GetSingle().GetAniList()[m_ani_index];
		m_ani_selecter.m_label.text = m_ani_data.ani_name;
		RefreshData();
	}

	public override void RefreshData()
	{
		// Toggles map to 1 or 0. Speed keeps the bar's float, while time and the nine pause values
		// are truncated to int, so 12.9 becomes 12.
		if (m_loop_tog.value)
		{
			m_ani_data.mode = 1;
		}
		else
		{
			m_ani_data.mode = 0;
		}

		if (m_force_stop_tog.value)
		{
			m_ani_data.force_stop = 1;
		}
		else
		{
			m_ani_data.force_stop = 0;
		}

		m_ani_data.speed = m_speed_bar.GetValue();
		m_ani_data.time = (int)m_time_bar.GetValue();

		m_ani_data.pause_info.pause_time1 = (int)m_pt1.GetValue();
		m_ani_data.pause_info.pause_time2 = (int)m_pt2.GetValue();
		m_ani_data.pause_info.pause_time3 = (int)m_pt3.GetValue();

		m_ani_data.pause_info.pause_btime1 = (int)m_pb1.GetValue();
		m_ani_data.pause_info.pause_btime2 = (int)m_pb2.GetValue();
		m_ani_data.pause_info.pause_btime3 = (int)m_pb3.GetValue();

		m_ani_data.pause_info.pause_etime1 = (int)m_pe1.GetValue();
		m_ani_data.pause_info.pause_etime2 = (int)m_pe2.GetValue();
		m_ani_data.pause_info.pause_etime3 = (int)m_pe3.GetValue();
	}

	void FetchB()
	{
		// The tick for the current animation and tick slot is multiplied by 1000 and truncated.
		// For example, 0.75 becomes 750, and that value is shown on the time bar too.
		m_ani_data.time = (int)(SkillMaker.GetSingle().GetAniTick(m_ani_data.ani_name, m_tick_index) * 1000);
		m_time_bar.SetValue(m_ani_data.time);
	}

	public override void Update()
	{
	}
}
