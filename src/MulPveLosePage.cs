/*
 * Shows the defeat screen after a multiplayer stage. SetInfo fills the title and fight time and
 * lays out one row per hero with the own hero first. It then shows either the guide units that
 * match the player's level or the award tip. It also blocks the buttons and arms two countdowns
 * that Update runs: one drops the award items, the other re-enables the buttons, after which OkB
 * can return to the lobby. Rows, units and item views are pooled in lists and reused across calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameCore;

public class MulPveLosePage : View
{
	public const float mc_exp_lenght = 228;
	
	private const int mc_max = 4;
	public GameObject m_item_root;
	public UILabel m_title_label;
	public UILabel m_time_label;
	public float m_drop_item_delay_time;

	public GameObject AwardItemPref;
	
	public GameObject m_button_root;
	
	public GameObject m_hero_line_pref;

	
	//inner
	private MulPveResultInfo m_base_info;
	
	public RiskTiShenUnit m_tishen_unit;
	
	public UILabel m_award_tiper_label;
	public UILabel m_tishen_tiper_label;
	
	public float m_drop_item_fade_time = 0.25f;
	public float m_drop_item_indev_time = 0.5f;
	/// <summary>
	/// -1 means idle. SetInfo arms it, and Update calls DropAwardItem once when it reaches zero; a
	/// delay of 0 drops on the next frame.
	/// </summary>
	private float m_drop_item_delay_tick = -1;

	/// <summary>
	/// Pool of award item views, grown by DropAwardItem and reused on later showings.
	/// </summary>
	private List<ResultAwardItem> m_item_views = new List<ResultAwardItem>();
	
	public float m_over_time = 5.3f;
	/// <summary>
	/// -2 before SetInfo, positive while the buttons are blocked, and -1 once Update has re-enabled
	/// them; OkB acts only at exactly -1.
	/// </summary>
	private float m_over_tick = -2;

	private List<ResultHeroLine> m_hero_line_list = new List<ResultHeroLine>();
	private List<RiskTiShenUnit> m_unit_list = new List<RiskTiShenUnit>();
	
	// Use this for initialization
	void Start () {
	}
	
	// ---------------------------------
	public void OkB(){
		//cancel
		if(m_over_tick == -1){
			FightCenter.GetSingle().Lobby(true);
		}
	}
	
	override public void RefreshView(){
	}
	
	// --------------------------------
	public void SetInfo(MulPveResultInfo _info){
		m_base_info = _info;
		m_title_label.text = _info.stage_name;
		
		// The cast applies to UsedTime before the division, so both steps are integer math: 125.7
		// seconds gives _min 2 and _sec 5.
		int _min = (int)Single<FightState>.Instance.UsedTime / 60;
		int _sec = (int)Single<FightState>.Instance.UsedTime % 60;
		
		m_time_label.text = GameCore.Utility.num_to_str2(_min) + ":" + GameCore.Utility.num_to_str2(_sec);
		
		if(m_item_views != null){
			for(int _i = 0; _i < m_item_views.Count; _i ++){
				m_item_views[_i].gameObject.SetActive(false);
			}
		}
		
		//----------------
		m_over_tick = m_over_time;
		foreach(UIButton _button in m_button_root.GetComponentsInChildren<UIButton>()){
			_button.GetComponent<BoxCollider>().enabled = false;
		}	
		
		m_drop_item_delay_tick = m_drop_item_delay_time;

		//hero line
		List<ResultHeroLineInfo> _line_info_list = new List<ResultHeroLineInfo>();
		for(int _i = 0; _i < Single<FightState>.Instance.LeftHeroList.Count; _i ++){
			R3HeroInfo _rinfo = Single<FightState>.Instance.LeftHeroList[_i];
			ResultHeroLineInfo _rhli = new ResultHeroLineInfo();
			_rhli.head_frame = _rinfo.head_frame;

			// Only the own hero carries exp progress; other rows start at 0, which leaves their
			// bar under 15 wide and hidden.
			if(_rinfo.m_type == R3HeroInfo.TYPE.Self){
				_rhli.self = true;
				
				_rhli.level_record = _rinfo.level;

				_rhli.exp_pros_record = _rinfo.exp_offset;
			}else{
				_rhli.self = false;
				_rhli.exp_pros_record = 0;
			}
			_rhli.uid = _rinfo.uid;
			_rhli.name = _rinfo.GetName();
			_rhli.level_record = _rinfo.level;
			_rhli.occ = _rinfo.jd.id;
			_rhli.server = _rinfo.server;
			_line_info_list.Add(_rhli);
		}
		// The own hero comes first and the rest are ordered by uid, so row order does not depend
		// on the order of LeftHeroList.
		_line_info_list.Sort(_LineCompass);
		for(int _i = 0; _i < _line_info_list.Count; _i ++){
			if(_i >= m_hero_line_list.Count){
				// Slot 0 reuses the template row itself rather than a clone.
				if(_i == 0){
					m_hero_line_list.Add(m_hero_line_pref.GetComponent<ResultHeroLine>());
				}else{
					GameObject _hero_line_obj = (GameObject)Instantiate(m_hero_line_pref);
					// Clones go under the template's parent, and the scale is copied because
					// reparenting keeps world scale rather than local scale.
					_hero_line_obj.transform.parent = m_hero_line_pref.transform.parent;
					_hero_line_obj.transform.localScale = m_hero_line_pref.transform.localScale;
					m_hero_line_list.Add(_hero_line_obj.GetComponent<ResultHeroLine>());
				}
			}
			m_hero_line_list[_i].SetInfo(_line_info_list[_i]);
			// Rows stack downward 63 units apart, so the third row sits at y = -126.
			m_hero_line_list[_i].transform.localPosition = new Vector3(0,-63 * _i,0);
			m_hero_line_list[_i].gameObject.SetActive(true);
		}
		// Hide rows left from an earlier, larger party.
		for(int _i = _line_info_list.Count; _i < m_hero_line_list.Count; _i ++){
			m_hero_line_list[_i].gameObject.SetActive(false);
		}
		
		// With the guide flag set, the guide units and their tip replace the award tip.
		if(m_base_info.need_guide){
			m_tishen_tiper_label.enabled = true;
			m_award_tiper_label.enabled = false;
			
			List<JDSystemOpen> _show_open_list = new List<JDSystemOpen>();
			for(int _i = 0; _i < StaticDatar.G.m_SystemOpen_list.Count; _i ++){
				JDSystemOpen jdso = StaticDatar.G.m_SystemOpen_list[_i];
				// Units shown are the system opens marked for guide whose unlock level is at or
				// below the player's level.
				if(jdso.will_guide == 1 && jdso.lv <= GameCore.GameInfo.UserInfo.Level){
					_show_open_list.Add(jdso);
				}
			}
			
			//add
			for(int _i = 0; _i < _show_open_list.Count; _i ++){
				if(_i >= mc_max){
					break;
				}
				if(m_unit_list.Count <= _i){
					if(m_unit_list.Count == 0){
						m_unit_list.Add(m_tishen_unit);
					}else{
						GameObject _tiuobj = (GameObject)Instantiate(m_tishen_unit.gameObject);
						_tiuobj.transform.parent = m_tishen_unit.transform.parent;
						_tiuobj.transform.localScale = m_tishen_unit.transform.localScale;
						m_unit_list.Add(_tiuobj.GetComponent<RiskTiShenUnit>());

					}
				}
				// Four-column grid with 105-unit spacing: index 5 would land at (105, -105).
				m_unit_list[_i].transform.localPosition = new Vector3((_i % 4) * 105,- (_i / 4) * 105,0);
				m_unit_list[_i].SetInfo(_show_open_list[_i].icon,_show_open_list[_i].name);	
				m_unit_list[_i].gameObject.SetActive(true);	
			}
			for(int _i = _show_open_list.Count; _i < m_unit_list.Count;_i ++){
				m_unit_list[_i].gameObject.SetActive(false);
			}
		}else{
			m_tishen_tiper_label.enabled = false;
			m_award_tiper_label.enabled = true;
		}
	}
	
	void Update () {
		if(m_drop_item_delay_tick >= 0){
			m_drop_item_delay_tick -= Time.deltaTime;
			if(m_drop_item_delay_tick <= 0){
				m_drop_item_delay_tick = -1;
				
				DropAwardItem();
			}
		}
		
		if(m_over_tick >= 0){
			m_over_tick -= Time.deltaTime;
			if(m_over_tick <= 0){
				foreach(UIButton _button in m_button_root.GetComponentsInChildren<UIButton>()){
					_button.GetComponent<BoxCollider>().enabled = true;
				}	
				m_over_tick = -1;
			}
		}
	}//---------------------------------
	
	//-----------
	public void DropAwardItem(){
		Debug.Log("Drop!");
		if(m_base_info.item_list != null){
			for(int _i = 0; _i < m_base_info.item_list.Count; _i ++){
				if(m_item_views.Count <= _i){
					GameObject _obj = (GameObject)Instantiate(AwardItemPref);
					m_item_views.Add(_obj.GetComponent<ResultAwardItem>());
					_obj.transform.parent = AwardItemPref.transform.parent;
				}
				m_item_views[_i].gameObject.SetActive(true);
				m_item_views[_i].gameObject.transform.localScale = Vector3.one;
				// Items line up leftward 100 units apart, so the third sits at x = -200.
				m_item_views[_i].gameObject.transform.localPosition = new Vector3(-_i * 100,0,0);
			}
			
			for(int _i = 0; _i < m_base_info.item_list.Count; _i ++){
				// Each item starts after i times m_drop_item_indev_time, so with 0.5 the third
				// starts after 1.0 seconds. Entries that are not ItemModel reach Play as null.
				m_item_views[_i].Play(m_base_info.item_list[_i] as ItemModel,_i * m_drop_item_indev_time,m_drop_item_fade_time,false);
			}
			
			if(m_base_info.item_list != null){
				for(int _i = m_base_info.item_list.Count; _i < m_base_info.item_list.Count; _i ++){
					m_item_views[_i].gameObject.SetActive(false);
				}
			}
		}
	}

	//--------------------------
	public void TongjiB(){
		Single<UIHandler>.Instance.ShowPage("FightTongjiPage");
	}
	
	//------------------------
	private static int _LineCompass(ResultHeroLineInfo _l,ResultHeroLineInfo _r){
		if(_l.self && !_r.self){
			return -1;
		}
		if(!_l.self && _r.self){
			return 1;
		}
		return string.Compare(_l.uid,_r.uid);
	}
}
