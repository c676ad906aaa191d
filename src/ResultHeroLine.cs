/*
 * ResultHeroLineInfo carries one hero's data into a ResultHeroLine row. SetInfo fills the name,
 * server, head sprites, level and exp bar, and for the own hero computes the start and target
 * level and progress. For other heroes in club fights, it shows the add-friend button unless the
 * uid is already a friend or has a pending apply. Update animates the bar once its delay tick is
 * armed, one segment per level, and plays the level-up animation at each step.
 */
using UnityEngine;
using GameCore;

public class ResultHeroLineInfo{
	public bool self;
	
	//---
	public string uid;//not self may use
	public string name;
	public string server;
	
	//self
	public float exp_pros_record;
	
	public int level_record;
	public int occ;
	public int head_frame;
}

public class ResultHeroLine : MonoBehaviour{
	public UISprite m_head_sprite;
	public UILabel m_name_label;
	public UILabel m_level_label;
	public UISprite m_exp_line;
	public UILabel m_server_label;
	
	public UIAnimController m_up_ani;
	
	//exp time
	public float m_exp_time = 1;
	private float m_current_exp_time = 1;
	/// <summary>
	/// -1 when idle; when it expires, m_exp_tick starts a segment of m_current_exp_time seconds.
	/// </summary>
	private float m_exp_delay_tick = -1;//delay for up anim
	private float m_exp_tick = -1;
	public float m_exp_delay_time;
	
	public UILabel m_add_exp_offset_label;
	
	//-------------
	private int m_begin_level;
	private int m_target_level;
	private float m_target_exp_pro;
	private float m_begin_exp_pro;
	
	public GameObject head_root;
	public GameObject level_root;
	
	public GameObject button;
	
	private string m_uid;
	
	public UISprite m_head_frame;
	
	//------------
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//exp time ray
		if(m_exp_delay_tick >= 0){
			m_exp_delay_tick -= Time.deltaTime;
			if(m_exp_delay_tick <= 0){
				m_exp_delay_tick = -1;
				m_exp_tick = m_current_exp_time;
				
				SoundMgr.GetSingle().play_se("ui_progressbar");
			}
		}
		if(m_exp_tick >= 0){
			m_exp_tick -= Time.deltaTime;
			if(m_exp_tick <= 0){
				// At the end of a segment, if a level remains, the level goes up and the bar
				// restarts at 0. It heads toward 1.3, or toward the player's ExpProgress on the
				// final level. Otherwise the bar settles at its target width.
				if(m_begin_level != m_target_level){
					m_begin_level ++;
					//to
					if(m_begin_level == m_target_level){
						m_target_exp_pro = GameCore.GameInfo.UserInfo.ExpProgress;
					}else{
						m_target_exp_pro = 1.3f;
					}
					
					//anim---------------------
					SoundMgr.GetSingle().play_se("ui_barfull");
					
					m_up_ani.Play(null);
					m_begin_exp_pro = 0;
					m_exp_tick = m_current_exp_time;
				}else{
					m_exp_tick = -1;
					m_exp_line.width = (int)Mathf.Min(m_target_exp_pro * 228,228);
				}
				
				m_level_label.text = m_begin_level.ToString();
				
				m_add_exp_offset_label.text = ((int)(m_target_exp_pro * 100)) + "%";
			}else{
				// Width is clamped at 228, so a 1.3 target fills the bar after about 77% of the
				// segment: 1.3 × 0.77 ≈ 1.0.
				float _v = Mathf.Lerp(m_begin_exp_pro,m_target_exp_pro,1 - (m_exp_tick / m_current_exp_time));
				m_exp_line.width = m_exp_line.width = (int)Mathf.Min(_v * 228,228);
				
				m_add_exp_offset_label.text = Mathf.Min(100,(int)(_v * 100)) + "%";
			}
			// Bars narrower than 15 are hidden rather than drawn.
			if(m_exp_line.width < 15){
				m_exp_line.enabled = false;
			}else{
				m_exp_line.enabled = true;
			}
		}
	}
	
	public void SetInfo(ResultHeroLineInfo _rhli){
		bool _self = _rhli.self;
		m_uid = _rhli.uid;
		m_name_label.text = _rhli.name;
		if(!string.IsNullOrEmpty(_rhli.server)){
			m_server_label.text = "(" + _rhli.server + ")";
		}
		if(Single<FightState>.Instance.currentFightType == FightType.CLUB_TASK){
			m_server_label.enabled = false;
		}else{
			m_server_label.enabled = true;
		}

		if(m_head_frame != null)
		{
			m_head_frame.spriteName = StaticDatar.G.m_HeadFrame_dic[_rhli.head_frame].icon;
		}
		
		
		m_exp_line.width = (int)(_rhli.exp_pros_record * 228);
		if(m_exp_line.width < 15){
			m_exp_line.enabled = false;
		}else{
			m_exp_line.enabled = true;
		}
		
		m_begin_level = _rhli.level_record;
		m_level_label.text = m_begin_level.ToString();
		m_head_sprite.spriteName = "zhiye0" + _rhli.occ;
		button.SetActive(false);
		if(_self)
		{
			m_target_level = GameCore.GameInfo.UserInfo.Level;
			// The exp time is split evenly across segments: begin 5, target 7 and m_exp_time 1
			// give three segments of about 0.333 seconds.
			m_current_exp_time = m_exp_time / (m_target_level - m_begin_level + 1);
			m_begin_exp_pro = _rhli.exp_pros_record;
			// A level gain first fills the bar; staying at the same level animates straight to the
			// current progress.
			if(m_begin_level != m_target_level)
			{
				m_target_exp_pro = 1.3f;
			}
			else
			{
				m_target_exp_pro = GameCore.GameInfo.UserInfo.ExpProgress;
			}
			
			m_add_exp_offset_label.text = ((int)(_rhli.exp_pros_record * 100)) + "%";
			m_exp_line.width = (int)Mathf.Min(m_begin_exp_pro * 228,228);
		}
		else if(Single<FightState>.Instance.currentFightType == FightType.CLUB_TASK || Single<FightState>.Instance.currentFightType == FightType.CLUB_FUBEN)
		{
			// The add-friend button is offered only in club fights and only for uids in neither
			// the friend list nor the apply list.
			if(Single<FriendData>.Instance.FriendList.Contains(_rhli.uid) || Single<FriendData>.Instance.HasApplyList.Contains(_rhli.uid))
			{
				button.SetActive(false);
			}
			else
			{
				button.SetActive(true);
			}
		}
	}
	
	public void AddFriendB()
	{
		Single<GameInfo>.Instance.AddFriend(m_uid,null);
		button.SetActive(false);
	}
}
