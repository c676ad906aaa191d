/*
 * Plays a cutscene made of child CcUnit parts and, while it runs, can pause the game, hide the UI
 * and switch off the main camera's rendering. BeginAction collects the units once, starts each
 * one, and arms a countdown equal to the latest unit end time. Update counts it down, then calls
 * the finish callback and, for in-play clips, restores the camera or UI, frees the pause and turns
 * rendering back on. Two more one-shot countdowns make the boss nearest the parent transform play
 * its show animation and sound, and open a boss-name banner.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using ResourceLoad;


public class CgClip : MonoBehaviour {
	
	bool m_init = false;
	public List<CcUnit> m_unit_list = new List<CcUnit>();

	Vector3 m_origin_pos;
	Quaternion m_origin_rot;
	/// <summary>
	/// Seconds left in the clip; -1 means idle, and Update only counts down while this is zero or
	/// above.
	/// </summary>
	float m_tick = -1.0f;
	public float m_total_time;

	CgClipFinish m_finish_del;
	
	bool m_in_play = false;
	/// <summary>
	/// When set, the finish step moves the main camera to the chosen CcCamera's pose instead of
	/// restoring the UI and sending the guide checkpoint.
	/// </summary>
	bool m_reset_main = false;
	Transform m_finish_camera_trans;
	
	//播放BOSS出现时间//
	public float m_boss_show_time = 1.0f;
	/// <summary>
	/// Both countdowns use -1 for done and run only while positive.
	/// </summary>
	float m_boss_show_tick = -1.0f;
	public float m_ui_show_time = 1.0f;
	float m_ui_show_tick = -1.0f;



	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// The body runs once, so the unit list is gathered and the boss and banner countdowns are
	/// armed only by the first BeginAction.
	/// </summary>
	void Init()
	{
		if(!m_init)
		{
			m_init = true;
			
			CcUnit[] _unit_array = transform.GetComponentsInChildren<CcUnit>();
			foreach(CcUnit _unit in _unit_array)
				m_unit_list.Add(_unit);

			m_boss_show_tick = m_boss_show_time;
			m_ui_show_tick = m_ui_show_time;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Pressing T replays the clip at its current pose with no finish callback and not in play
		// mode.
		if(Input.GetKeyDown(KeyCode.T))
			BeginAction(null);
			
		if(m_tick >= 0)
		{
			m_tick -= Time.deltaTime;
			if(m_tick <= 0)
			{
				m_tick = -1;
				// The object is deactivated only when a callback was given; a clip started without
				// one stays active.
				if(m_finish_del != null)
				{
					m_finish_del();
					gameObject.SetActive(false);
				}
				
				if(m_in_play)
				{
					if(m_reset_main)
					{
                        // BeginAction set m_finish_camera_trans to a CcCamera unit, so this leaves
                        // the main camera where the clip's camera ended.
                        MainCamera.GetSingle().transform.position = m_finish_camera_trans.position;
                        MainCamera.GetSingle().transform.rotation = m_finish_camera_trans.rotation;
					}
					else
					{
						God.GetSingle().ShowUI(true);
						God.GetSingle().GetEngine().Clienter.GetFightPage().m_mover.ResetCenter();
					}

					// Undoes Pause("CgClip") and SwitchRender(false) from BeginAction;
					// SwitchRender is counted in MainCamera, so each off needs a matching on.
					God.GetSingle().Free("CgClip");
                    MainCamera.GetSingle().SwitchRender(true);
					if (!m_reset_main)
					{						
						Single<GuideCenter>.Instance.CheckPoint("EndCameraClip");
					}
				}
			}
		}
		
		if(m_boss_show_tick > 0)
		{
			m_boss_show_tick -= Time.deltaTime;
			if(m_boss_show_tick <= 0)
			{
				m_boss_show_tick = -1;
				
				if(God.GetSingle() != null)
				{
					ClientSprite _boss_spr = null;
					// The BOSS sprite nearest the parent's position wins; sprites 99999 units or
					// farther away never qualify.
					float _mdis = 99999;
					for(int i = 0; i < God.GetSingle().GetEngine().Clienter.GetSpriteList().Count; i++)
					{
						ClientSprite _spr = God.GetSingle().GetEngine().Clienter.GetSpriteList()[i];
						float _dis = Vector3.Distance(_spr.GetPos(), transform.parent.position);
						if(_spr.GetSpriteType() == SpriteType.BOSS && _dis < _mdis)
						{
							_boss_spr = _spr;
							_mdis = _dis;
						}
					}
					
					if(_boss_spr != null)
					{
						JDMonster _raw_data = StaticDatar.G.m_Monster_dic[_boss_spr.GetRawInfo().sid];
						if(!string.IsNullOrEmpty(_raw_data.show_ani))
						{
							_boss_spr.GetAni().Play(_raw_data.show_ani);
							_boss_spr.GetAni().PlayQueued("Idle");
						}
						if(!string.IsNullOrEmpty(_raw_data.show_se))
							SoundMgr.GetSingle().play_se(_raw_data.show_se);
						
						
						for(int i = 0; i < God.GetSingle().GetEngine().Clienter.GetSpriteList().Count; i++)
						{
							ClientSprite _spr = God.GetSingle().GetEngine().Clienter.GetSpriteList()[i];
							if(_spr == _boss_spr)
								continue;
							
							float _dis = Vector3.Distance(_boss_spr.GetPos(), _spr.GetPos());
							// Other sprites within the boss's ioe distance whose raw info flags
							// show_ani also play their table show animation and sound.
							if(_dis < _boss_spr.GetRawInfo().ioe && _spr.GetRawInfo().show_ani)
							{
								JDMonster __raw_data = StaticDatar.G.m_Monster_dic[_spr.GetRawInfo().sid];
								if(!string.IsNullOrEmpty(__raw_data.show_ani))
								{
									_spr.GetAni().Play(__raw_data.show_ani);
									_spr.GetAni().PlayQueued("Idle");
								}
								if(!string.IsNullOrEmpty(__raw_data.show_se))
									SoundMgr.GetSingle().play_se(__raw_data.show_se);
							}
						}
					}
				}
			}
		}
			
		if(m_ui_show_tick > 0)
		{
			m_ui_show_tick -= Time.deltaTime;
			if(m_ui_show_tick <= 0)
			{
				m_ui_show_tick = -1;
				
				if(God.GetSingle() != null)
				{
					// The callback repeats the nearest-boss search itself and uses a fixed
					// fallback name when no boss is found.
					Single<UIHandler>.Instance.ShowControl("BossTiper", 980, delegate(GameObject _go) {
						if(_go != null) {
							Transform _t = Single<UIHandler>.Instance.MainPanel;
							_go.transform.parent = _t;
							_go.transform.localScale = Vector3.one;
							
							ClientSprite _boss_spr = null;
							float _mdis = 99999;
							for(int i = 0; i < God.GetSingle().GetEngine().Clienter.GetSpriteList().Count; i++)
							{
								ClientSprite _spr = God.GetSingle().GetEngine().Clienter.GetSpriteList()[i];
								float _dis = Vector3.Distance(_spr.GetPos(), transform.parent.position);
								if(_spr.GetSpriteType() == SpriteType.BOSS && _dis < _mdis)
								{
									_boss_spr = _spr;
									_mdis = _dis;
								}
							}
							
							if(_boss_spr != null)
							{
								_go.GetComponent<BossTiper>().Play(_boss_spr.GetRawInfo().GetName());	
							}
							else
							{
								_go.GetComponent<BossTiper>().Play("神秘魔物");
							}
						}
					});
					
				}				
			}
		}
	}
	
	public void BeginAction(Vector3 _pos, Quaternion _rot, CgClipFinish _finish_del, bool _in_play = false, bool _reset_main = false)
	{
		Init();
		
		m_finish_del = _finish_del;
		transform.position = m_origin_pos = _pos;
		transform.rotation = m_origin_rot = _rot;
		m_total_time = 0;
		
		for(int i = 0; i < m_unit_list.Count; i++)
		{	
			// A CcCamera is taken when its end time is at least the running maximum at its turn.
			// Example: camera A ends at 3, unit B at 5, camera C at 4; A is taken at max 0, max
			// becomes 5 after B, C's 4 fails, so A stays and the clip lasts 5 seconds.
			if(m_unit_list[i].GetEndTime() >= m_total_time)
			{
				if(m_unit_list[i] is CcCamera)
				{	
					m_finish_camera_trans = m_unit_list[i].transform;
				}
			}

			m_total_time = Mathf.Max(m_unit_list[i].GetEndTime(), m_total_time);
			m_unit_list[i].BeginAction();
		}
		// With no units this is 0, so the next Update finishes at once.
		m_tick = m_total_time;
		
		
		m_in_play = _in_play;
		m_reset_main = _reset_main;
		// Each in-play start is undone by the finish step in Update, which reverses these three
		// calls.
		if(_in_play)
		{
			MainCamera.GetSingle().SwitchRender(false);
			God.GetSingle().Pause("CgClip");
			God.GetSingle().ShowUI(false);
		}
	}
	
	/// <summary>
	/// Replays at the object's current position and rotation.
	/// </summary>
	public void BeginAction(CgClipFinish _finish_del = null, bool _in_play = false, bool _reset_main = false)
	{	
		BeginAction(transform.position, transform.rotation, _finish_del, _in_play, _reset_main);
	}

	public Transform GetCameraTrans()
	{
		return m_finish_camera_trans;
	}
}
