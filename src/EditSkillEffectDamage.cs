/*
 * Binds a damage effect's record, looked up by the effect id, to an editor panel. The panel has
 * selecters for the area shape and reference point, bars for two area arguments, the X/Z origin
 * offset and the Y/Z power, and labels that open the hit FX and hit SE for editing. Each control
 * callback writes straight into the record held in m_damage_data, and every area-related change
 * redraws the preview through GlMgr so the outline matches the data. Update watches the edited
 * character's transform and redraws the same preview when it moves or turns. Show must run before
 * any callback or Update, because they all read the record it loads.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 伤害
/// </summary>
public class EditSkillEffectDamage:EditSkillEffect
{	
	private JDNSkillEffectDamage m_damage_data;
	private ToolUiEffectLabel m_effect_fx_label;
	private ToolUiEffectLabel m_effect_se_label;
	/// <summary>
	/// Display names for the area shapes; a name's position in this list is the value stored in
	/// target_info.area when it is picked.
	/// </summary>
	private List<string> m_area_name_list = new List<string>();
	private ToolUiSelecter m_area_selecter;
	private int m_area_index;

	/// <summary>
	/// Point-type names loaded from the string keys ToolPointType0 to ToolPointType4; the picked
	/// position is written to area_arg[0].
	/// </summary>
	private List<string> m_point_name_list = new List<string>();
	private ToolUiSelecter m_point_selecter;
	private int m_point_index;

	private ToolUiBar m_arg2_bar;
	private ToolUiBar m_arg3_bar;

	private ToolUiBar m_x_offset_bar;
	private ToolUiBar m_z_offset_bar;

	private ToolUiBar m_power_z_bar;
	private ToolUiBar m_power_y_bar;

	public EditSkillEffectDamage(GameObject _go):base(_go)
	{
		m_area_name_list.Add("原点");
		m_area_name_list.Add("矩形");
		m_area_name_list.Add("圆形");
		m_area_name_list.Add("扇形");
		m_area_name_list.Add("环形");
		for(int i=0;i<5;i++)
		{
			m_point_name_list.Add(StaticDataMgr.GetStr("ToolPointType"+i));
		}
	}

	/// <summary>
	/// Last seen position and rotation of the edited character, captured in Show and compared in
	/// Update to detect movement.
	/// </summary>
	private Vector3 m_pos_record;
	private Quaternion m_rot_record;
	public override void Show(SkillEffectInfo _info)
	{
		base.Show(_info);

		m_damage_data = StaticDatar.G.m_NSkillEffectDamage_dic[_info.e];

		m_pos_record = SkillMaker.GetSingle().GetSelf().GetGo().transform.position;
		m_rot_record = SkillMaker.GetSingle().GetSelf().GetGo().transform.rotation;

		m_effect_fx_label = m_raw_go.transform.FindChild("Fx").GetComponent<ToolUiEffectLabel>();
		m_effect_fx_label.SetValue(m_damage_data.hit_fx);
		m_effect_fx_label.SetInfo(FxOpenDel);

		m_effect_se_label = m_raw_go.transform.FindChild("Se").GetComponent<ToolUiEffectLabel>();
		m_effect_se_label.SetValue(m_damage_data.hit_se);
		m_effect_se_label.SetInfo(SeOpenDel);

		m_area_selecter = m_raw_go.transform.Find("AreaSelecter").GetComponent<ToolUiSelecter>();
		m_area_selecter.Init();
		m_area_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
		m_area_index = m_damage_data.target_info.area;
		m_area_selecter.SetInfo(m_area_name_list,RefreshArea,false,m_area_index);

		m_point_selecter = m_raw_go.transform.Find("PointSelecter").GetComponent<ToolUiSelecter>();
		m_point_selecter.Init();
		m_point_selecter.Bound(SkillMaker.GetSingle().m_selecter_panel);
		m_point_index = m_damage_data.target_info.area_arg[0];
		m_point_selecter.SetInfo(m_point_name_list,RefreshPoint,false,m_point_index);

		m_arg2_bar = m_raw_go.transform.Find("AreaArg2").GetComponent<ToolUiBar>();
		m_arg3_bar = m_raw_go.transform.Find("AreaArg3").GetComponent<ToolUiBar>();
		
		m_x_offset_bar = m_raw_go.transform.Find("OffsetX").GetComponent<ToolUiBar>();
		m_z_offset_bar = m_raw_go.transform.Find("OffsetZ").GetComponent<ToolUiBar>();

		m_power_z_bar = m_raw_go.transform.Find("PowerZ").GetComponent<ToolUiBar>();
		m_power_y_bar = m_raw_go.transform.Find("PowerY").GetComponent<ToolUiBar>();

		m_arg2_bar.BoundDel(arg_1_del);
		m_arg3_bar.BoundDel(arg_2_del);
		m_x_offset_bar.BoundDel(offset_x_del);
		m_z_offset_bar.BoundDel(offset_z_del);

		m_power_y_bar.BoundDel(power_y_del);
		m_power_z_bar.BoundDel(power_z_del);

		// area_arg packs three values: [0] is the point type set by the selecter above, and [1]
		// and [2] are shown on these two bars.
		m_arg2_bar.SetValue(m_damage_data.target_info.area_arg[1]);
		m_arg3_bar.SetValue(m_damage_data.target_info.area_arg[2]);

		m_x_offset_bar.SetValue(m_damage_data.target_info.origin_offset[0]);
		m_z_offset_bar.SetValue(m_damage_data.target_info.origin_offset[1]);

		m_power_y_bar.SetValue(m_damage_data.power.y);
		m_power_z_bar.SetValue(m_damage_data.power.z);

		// Draws the preview once for the loaded record; later redraws come from the callbacks and
		// from Update.
		GlMgr.GetSingle().RefreshAreaShow(m_damage_data.target_info,0);
	}

	private void RefreshArea(int _index)
	{
		m_damage_data.target_info.area = _index;
		GlMgr.GetSingle().RefreshAreaShow(m_damage_data.target_info,0);
	}

	private void RefreshPoint(int _index)
	{
		m_damage_data.target_info.area_arg[0] = _index;
		GlMgr.GetSingle().RefreshAreaShow(m_damage_data.target_info,0);
	}

	/// <summary>
	/// Bar values are floats that are truncated toward zero when stored, so 2.7 becomes 2 and -2.7
	/// becomes -2.
	/// </summary>
	private void arg_1_del(float _x)
	{
		m_damage_data.target_info.area_arg[1] = (int)_x;
		GlMgr.GetSingle().RefreshAreaShow(m_damage_data.target_info,0);
	}

	private void arg_2_del(float _x)
	{
		m_damage_data.target_info.area_arg[2] = (int)_x;
		GlMgr.GetSingle().RefreshAreaShow(m_damage_data.target_info,0);
	}

	private void offset_x_del(float _x)
	{
		m_damage_data.target_info.origin_offset[0] = (int)_x;
		GlMgr.GetSingle().RefreshAreaShow(m_damage_data.target_info,0);
	}

	private void offset_z_del(float _z)
	{
		m_damage_data.target_info.origin_offset[1] = (int)_z;
		GlMgr.GetSingle().RefreshAreaShow(m_damage_data.target_info,0);
	}

	/// <summary>
	/// Power edits change only the record and do not redraw the area preview.
	/// </summary>
	private void power_y_del(float _x)
	{
		m_damage_data.power.y = (int)_x;
	}

	private void power_z_del(float _z)
	{
		m_damage_data.power.z = (int)_z;
	}

	public override void RefreshData()
	{
	}

	/// <summary>
	/// Compares the character's current transform with the recorded one. A change in position or
	/// rotation updates the record and then redraws, so a character that stays still causes no
	/// redraw. Moving and turning in the same call redraws twice.
	/// </summary>
	public override void Update()
	{
		if(SkillMaker.GetSingle().GetSelf().GetGo().transform.position!=m_pos_record)
		{
			m_pos_record = SkillMaker.GetSingle().GetSelf().GetGo().transform.position;
			GlMgr.GetSingle().RefreshAreaShow(m_damage_data.target_info,0);
		}

		if(SkillMaker.GetSingle().GetSelf().GetGo().transform.rotation!=m_rot_record)
		{
			m_rot_record = SkillMaker.GetSingle().GetSelf().GetGo().transform.rotation;
			GlMgr.GetSingle().RefreshAreaShow(m_damage_data.target_info,0);
		}
	}

	/// <summary>
	/// Opens the hit FX for editing by wrapping its id in a new SkillEffectInfo and passing it to
	/// the sub-editor as an FX effect; SeOpenDel does the same for the hit SE.
	/// </summary>
	private void FxOpenDel()
	{
		SkillEffectInfo _info = new SkillEffectInfo();
		_info.e = m_damage_data.hit_fx;
		SkillMaker.GetSingle().GetSeMaker().ShowSub(_info,NSkillEffectType.FX);
	}

	private void SeOpenDel()
	{
		SkillEffectInfo _info = new SkillEffectInfo();
		_info.e = m_damage_data.hit_se;
		SkillMaker.GetSingle().GetSeMaker().ShowSub(_info,NSkillEffectType.SE);
	}
}
