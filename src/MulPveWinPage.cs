/*
 * Shows the victory screen after a multiplayer stage. SetInfo records gold and exp, fills the
 * title and time, starts the intro animations and blocks the buttons. It then arms countdowns that
 * Update runs: the gold and exp labels count up from 0 after a delay, the award items drop, and
 * the buttons come back. After that, OkB returns to the lobby and RefreshView may run a pending
 * level-up check. Hero rows are pooled and laid out as on the defeat page.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameCore;

public class MulPveWinPage : View
{
	public const float mc_exp_lenght = 228;
	
	//inner
	private MulPveResultInfo m_base_info;
	/// <summary>
	/// Target values for the count-up labels, copied from the result info in SetInfo.
	/// </summary>
	private int m_money;
	private int m_exp;
	
	public UILabel m_money_label;
	public UILabel m_exp_label;
	
	public GameObject m_item_root;
	public UILabel m_title_label;
	public UILabel m_time_label;
	public float m_drop_item_delay_time;
	
	public float m_exp_delay_time;
	
	public UIAnimController[] BeginAniList;
	public UIAnimController LevelUpAni;
	public GameObject AwardItemPref;
	
	public GameObject m_button_root;
	
	public GameObject m_hero_line_pref;

	
	public float m_drop_item_fade_time = 0.25f;
	public float m_drop_item_indev_time = 0.5f;
	private float m_drop_item_delay_tick = -1;

	public float m_exp_time = 1;
	private float m_current_exp_time = 1;
	private float m_exp_delay_tick = -1;
	
	private List<ResultAwardItem> m_item_views = new List<ResultAwardItem>();
	
	/// <summary>
	/// Count-up countdown. It is -1 when idle and is armed when m_exp_coin_delay_tick expires.
	/// </summary>
	private float m_exp_coin_fade_tick = -1;
	public float m_exp_coin_fade_time = 1;
	
	private float m_exp_coin_delay_tick = -1;
	public float m_exp_coin_delay_time = 1;

	public float m_over_time = 3.3f;
	/// <summary>
	/// -2 before SetInfo, positive while the buttons are blocked, and -1 after Update re-enables
	/// them; OkB and RefreshView act only at -1.
	/// </summary>
	private float m_over_tick = -2;
	
	private List<ResultHeroLine> m_hero_line_list = new List<ResultHeroLine>();
	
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
	
	/// <summary>
	/// The page may be shown again without a fresh start, so item views from the last showing are
	/// hidden until the next drop.
	/// </summary>
	private void OnEnable(){//in case of pooling
		if(m_item_views.Count > 0){
			for(int _i = 0; _i < m_item_views.Count; _i ++){
				m_item_views[_i].gameObject.SetActive(false);
			}
		}
	}
	
	override public void RefreshView(){
		// A cached level-up is checked only after the button wait has ended.
		if(m_over_tick == -1 && Single<GuideCenter>.Instance.cacheLevelUp > 0){
			Single<GuideCenter>.Instance.CheckLevelUp();
		}
	}
	
	// --------------------------------
	public void SetInfo(MulPveResultInfo _info){
		m_base_info = _info;
		m_title_label.text = _info.stage_name;
		
		Debug.Log(Time.time + " Show Use Time:" + Single<FightState>.Instance.UsedTime);
		// Integer math on the truncated time: 61.9 seconds gives _min 1 and _sec 1.
		int _min = (int)Single<FightState>.Instance.UsedTime / 60;
		int _sec = (int)Single<FightState>.Instance.UsedTime % 60;
		
		m_time_label.text = GameCore.Utility.num_to_str2(_min) + ":" + GameCore.Utility.num_to_str2(_sec);

		m_money = _info.gold;
		m_exp = _info.exp;

		m_money_label.text = "0";
		m_exp_label.text = "0";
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
		
		for(int _i = 0; _i < m_item_views.Count; _i ++){
			m_item_views[_i].Clear();
		}
		
		//————————————
		for(int _i = 0; _i < BeginAniList.Length; _i ++){
			BeginAniList[_i].Play(null);
		}
		
		// The drop and count-up delays both start here and count down independently in Update.
		m_drop_item_delay_tick = m_drop_item_delay_time;
		m_exp_coin_delay_tick = m_exp_coin_delay_time;
		m_exp_delay_tick = m_exp_delay_time;
		
		//hero line
		List<ResultHeroLineInfo> _line_info_list = new List<ResultHeroLineInfo>();
		for(int _i = 0; _i < Single<FightState>.Instance.LeftHeroList.Count; _i ++){
			R3HeroInfo _rinfo = Single<FightState>.Instance.LeftHeroList[_i];
			ResultHeroLineInfo _rhli = new ResultHeroLineInfo();
			_rhli.head_frame = _rinfo.head_frame;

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
			_rhli.server = _rinfo.server;
			_rhli.level_record = _rinfo.level;
			_rhli.occ = _rinfo.jd.id;
			_line_info_list.Add(_rhli);
		}
		_line_info_list.Sort(_LineCompass);
		for(int _i = 0; _i < _line_info_list.Count; _i ++){
			if(_i >= m_hero_line_list.Count){
				// Slot 0 reuses the template row itself. Further rows are clones under the same
				// parent with the template's local scale copied, since reparenting keeps world
				// scale.
				if(_i == 0){
					m_hero_line_list.Add(m_hero_line_pref.GetComponent<ResultHeroLine>());
				}else{
					GameObject _hero_line_obj = (GameObject)Instantiate(m_hero_line_pref);
					_hero_line_obj.transform.parent = m_hero_line_pref.transform.parent;
					_hero_line_obj.transform.localScale = m_hero_line_pref.transform.localScale;
					m_hero_line_list.Add(_hero_line_obj.GetComponent<ResultHeroLine>());
				}
			}
			m_hero_line_list[_i].SetInfo(_line_info_list[_i]);
			m_hero_line_list[_i].transform.localPosition = new Vector3(0,-63 * _i,0);
			m_hero_line_list[_i].gameObject.SetActive(true);
		}
		for(int _i = _line_info_list.Count; _i < m_hero_line_list.Count; _i ++){
			m_hero_line_list[_i].gameObject.SetActive(false);
		}
	}
	
	void Update () {
		if(m_exp_coin_delay_tick >= 0){
			m_exp_coin_delay_tick -= Time.deltaTime;
			// When the delay runs out, the fade countdown starts at m_exp_coin_fade_time.
			if(m_exp_coin_delay_tick <= 0){
				m_exp_coin_delay_tick = -1;
				
				m_exp_coin_fade_tick = m_exp_coin_fade_time;
			}
		}
		if(m_exp_coin_fade_tick >= 0){
			m_exp_coin_fade_tick -= Time.deltaTime;
			// The final frame writes the exact totals; a fade time of 0 comes straight here
			// without dividing.
			if(m_exp_coin_fade_tick <= 0){
				m_exp_coin_fade_tick = -1;
				m_money_label.text = m_money.ToString();
				m_exp_label.text = m_exp.ToString();
			}else{
				// t grows from 0 to 1 as the tick falls: gold 200, fade time 1 and tick 0.25 give
				// t 0.75 and a label of 150.
				float _t = 1 - m_exp_coin_fade_tick / m_exp_coin_fade_time;
				m_money_label.text = ((int)Mathf.Lerp(0,m_money,_t)).ToString();
				m_exp_label.text = ((int)Mathf.Lerp(0,m_exp,_t)).ToString();
			}
		}
		
		if(m_drop_item_delay_tick >= 0){
			m_drop_item_delay_tick -= Time.deltaTime;
			if(m_drop_item_delay_tick <= 0){
				m_drop_item_delay_tick = -1;
				
				DropAwardItem();
			}
		}

		
		//-------------------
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
		if(m_base_info.item_list != null){
			Debug.Log("m_base_info.item_list:" + m_base_info.item_list.Count);
			for(int _i = 0; _i < m_base_info.item_list.Count; _i ++){
				if(m_item_views.Count <= _i){
					GameObject _obj = (GameObject)Instantiate(AwardItemPref);
					m_item_views.Add(_obj.GetComponent<ResultAwardItem>());
					_obj.transform.parent = AwardItemPref.transform.parent;
				}
				m_item_views[_i].gameObject.SetActive(true);
				m_item_views[_i].gameObject.transform.localScale = Vector3.one;
				// Items line up leftward 115 units apart, wider than the defeat page's 100.
				m_item_views[_i].gameObject.transform.localPosition = new Vector3(-_i * 115,0,0);
			}
			
			for(int _i = 0; _i < m_base_info.item_list.Count; _i ++){
				// Each item is delayed by i times m_drop_item_indev_time, so 0.5 starts the third
				// after 1.0 seconds. Entries that are not ItemModel arrive as null.
				m_item_views[_i].Play(m_base_info.item_list[_i] as ItemModel,_i * m_drop_item_indev_time,m_drop_item_fade_time,false);
			}
			
			if(m_base_info.item_list != null){
				// Hide pooled views beyond this drop's item count.
				for(int _i = m_base_info.item_list.Count; _i < m_item_views.Count; _i ++){
					m_item_views[_i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	//--------------------------
	public void TongjiB(){
		Single<UIHandler>.Instance.ShowPage("FightTongjiPage");
	}
	
	//--------------------------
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
