/*
 * Shows the defeat screen after a single-player stage, using the player's own profile rather than
 * a hero list. SetInfo stores the result and calls Init. Init fills the title, exp bar, name,
 * level and head sprites, blocks the buttons until m_over_time runs out in Update, plays the intro
 * animations and lays out up to eight guide units. OkB returns to the lobby only after the wait.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class SinPveLosePage : View
{
	public const float mc_exp_lenght = 228;
	
	/// <summary>
	/// Cap of eight units; with four columns that gives at most two rows.
	/// </summary>
	private const int mc_max = 8;

	private SinPveResultInfo m_info;
	
	public UISprite m_head_sprite;
	public UISprite m_frame_sprite;
	public UILabel m_name_label;
	public UILabel m_level_label;
	
	public UILabel m_add_exp_label;
	
	public UILabel m_title_label;
	public UISprite m_exp_line;
	public UIAnimController[] BeginAniList;
	
	public GameObject m_button_root;
	
	public RiskTiShenUnit m_tishen_unit;

	public float m_over_time = 5.3f;
	/// <summary>
	/// -2 before Init, positive while the buttons are blocked, -1 afterwards; OkB acts only at -1.
	/// </summary>
	private float m_over_tick = -2;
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
	
	// ---------------------------------
	public void ReFightB(){
	}
	
	// ---------------------------------
	private void EmptySceneDel(){
	}
	
	// ---------------------------------
	override public void RefreshView(){
		// A running forced guide is stopped and its step reset whenever the page refreshes.
		if(Single<GuideCenter>.Instance.IsInForceGuide){
			Single<GuideCenter>.Instance.StopGuide();
			Single<GuideCenter>.Instance.ResetCurStep();
		}
	}
	
	// --------------------------------
	public void SetInfo(SinPveResultInfo _info){
		m_info = _info;
		Init();
	}	
	
	// Update is called once per frame
	void Update () {
		//exp line compensate
		if(m_exp_line.width < 15){
			m_exp_line.enabled = false;
		}else{
			m_exp_line.enabled = true;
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
	}

	// --------------------------------
	public void Init(){
		m_title_label.text = m_info.stage_name;
		
		m_exp_line.width = (int)(m_info.exp_pros_record * mc_exp_lenght);
		if(m_exp_line.width < 15){
			m_exp_line.enabled = false;
		}else{
			m_exp_line.enabled = true;
		}
		
		m_name_label.text = GameCore.GameInfo.UserInfo.Name;
		m_level_label.text = GameCore.GameInfo.UserInfo.Level.ToString();
		m_head_sprite.spriteName = BasicHelper.OccSpriteName(GameCore.GameInfo.UserInfo);		
		
		if(m_frame_sprite != null){
			// The head frame id is taken from the first skin entry.
			m_frame_sprite.spriteName = StaticDatar.G.m_HeadFrame_dic[GameCore.GameInfo.UserInfo.skin[0]].icon;
		}
		
		m_over_tick = m_over_time;
		foreach(UIButton _button in m_button_root.GetComponentsInChildren<UIButton>()){
			_button.GetComponent<BoxCollider>().enabled = false;
		}	
		
		// Shows the current ExpProgress as a truncated percent: 0.456 gives "45%".
		m_add_exp_label.text = (int)(GameCore.GameInfo.UserInfo.ExpProgress * 100) + "%";
		
		for(int _i = 0; _i < BeginAniList.Length; _i ++){
			BeginAniList[_i].Play(null);
		}
		
		
		List<JDSystemOpen> _show_open_list = new List<JDSystemOpen>();
		for(int _i = 0; _i < StaticDatar.G.m_SystemOpen_list.Count; _i ++){
			JDSystemOpen jdso = StaticDatar.G.m_SystemOpen_list[_i];
			// Units listed are system opens marked for guide whose uiName passes IsPageCheckIn.
			if(jdso.will_guide == 1 && Single<UIHandler>.Instance.IsPageCheckIn(jdso.uiName)){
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
			// Four-column grid with 105-unit spacing: index 5 sits at (105, -105) and index 7 at
			// (315, -105).
			m_unit_list[_i].transform.localPosition = new Vector3((_i % 4) * 105,- (_i / 4) * 105,0);
			m_unit_list[_i].SetInfo(_show_open_list[_i].icon,_show_open_list[_i].name);	
			m_unit_list[_i].gameObject.SetActive(true);	
		}
		// Hide units beyond the current list, left from an earlier showing.
		for(int _i = _show_open_list.Count; _i < m_unit_list.Count;_i ++){
			m_unit_list[_i].gameObject.SetActive(false);
		}
	}
}
