/*
 * Runs one fight. The constructor rewrites each hero's skill directions from a table and appends
 * skills granted by equipment. It then builds the core engine, the client engine (which gets the
 * core's sprite and prop collections) and an input driver over the client's sprites. Load and Go
 * move the state from LOADING through READY into PLAYING. In PLAYING, Update passes input into the
 * core and the core's events on to the client. Pause, Free and SetOver change the state after
 * that.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class R3Engine
{
	/// <summary>
	/// The state starts as DUMMY, in which Update does nothing until Load or Go is called.
	/// </summary>
	private STATE m_state;
	private const float mc_check_reset_time = 3.0f;
	/// <summary>
	/// At -1 the periodic reset send is off. A reconnect in READY arms it, and PLAYING keeps it
	/// running while FightDitry holds.
	/// </summary>
	private float m_check_reset_tick = -1.0f;

	public R3Engine(R3Map _map, R3PlayerInfo _info)
	{
		//转换所有技能ID->FW
		for (var i = 0; i < _info.left_hero_list.Count; i++) {
			var hero = _info.left_hero_list[i];
			for (var j = 0; j < hero.skill_list.Count; j++){
				// On entry fw holds a table id, which is replaced by the matching entry's pos. For
				// example, id 7 with an entry {id 7, pos 2} becomes 2, and an id with no match
				// becomes 0.
				var iFw = (int)hero.skill_list[j].fw;
				var fw = 0;
				for (var k = 0; k < StaticDatar.G.m_NSkillFw_list.Count; k++) {
					var temp = StaticDatar.G.m_NSkillFw_list[k];
					if (temp.id == iFw) {
						fw = temp.pos;
						break;
					}
				}
				hero.skill_list[j].fw = fw;
			}
			//技能释放数据//添加装备技能
			for (var j = 0; j < hero.equip_list.Count; j++) {
				var equipId = hero.equip_list[j];
				JDequipList temp = StaticDatar.GetSingle().m_equipList_dic[equipId] as JDequipList;
				// The equipment's skill list is indexed by hero.jd.id - 1, so jd.id 2 takes the
				// second entry. A shorter list, or a skill id of zero or less, adds no skill.
				if (temp.skill_list.Count > hero.jd.id - 1) {
					var skillId = temp.skill_list[hero.jd.id - 1];
					if (skillId > 0) {
                        R3FightSkillInfo info = new R3FightSkillInfo();
                        info.id = skillId;
                        info.fw = 0; //技能释放默认
                        info.lv = 1;
                        info.ctype = R3FightSkillClassType.EQUIP;
						// These are appended after the remap loop, so their fw of 0 is never
						// looked up in the table.
						hero.skill_list.Add(info);
					}
				}
			}
		}
		// Unlike the left list, the right list may be null and is then skipped.
		if (_info.right_hero_list != null) {
			for (var i = 0; i < _info.right_hero_list.Count; i++) {
				var hero = _info.right_hero_list[i];
				for (var j = 0; j < hero.skill_list.Count; j++){
					var iFw = (int)hero.skill_list[j].fw;
					var fw = 0;
					for (var k = 0; k < StaticDatar.G.m_NSkillFw_list.Count; k++) {
						var temp = StaticDatar.G.m_NSkillFw_list[k];
						if (temp.id == iFw) {
							fw = temp.pos;
							break;
						}
					}
					hero.skill_list[j].fw = fw;
				}
				//技能释放数据//添加装备技能
				for (var j = 0; j < hero.equip_list.Count; j++) {
					var equipId = hero.equip_list[j];
					JDequipList temp = StaticDatar.GetSingle().m_equipList_dic[equipId] as JDequipList;
					if (temp.skill_list.Count > hero.jd.id - 1) {
						var skillId = temp.skill_list[hero.jd.id - 1];
						if (skillId > 0) {
                            R3FightSkillInfo info = new R3FightSkillInfo();
                            info.id = skillId;
                            info.fw = 0; //技能释放默认
                            info.lv = 1;
                            info.ctype = R3FightSkillClassType.EQUIP;
							hero.skill_list.Add(info);
						}
					}
				}
			}
		}

		// The core must exist first, because the client takes its sprite dictionary and prop list,
		// and the input driver needs the client's sprite list.
		m_core = new CoreEngine(_map, _info);

		m_clienter = new ClientEngine(
			_map
			, _info
            , this.m_core.GetSpriteDic()
            , this.m_core.GetPropList());

		m_input_driver = new InputDriver(m_clienter.GetSpriteList());

		m_state = STATE.DUMMY;
	}

	InputDriver m_input_driver;
    CoreEngine m_core;
    ClientEngine m_clienter;

	public void CloseSelf()
	{
		this.m_clienter.CloseSelf();
	}

	DateTime m_btime;
	DateTime m_ltime;
	public void Update(float _dtime)
	{
		switch (m_state)
		{
			case STATE.DUMMY:
				break;
			case STATE.LOADING:
				{
					if (GameCore.FightServerTimer.Now >= m_ltime)
					{
						// Once the load time passes, the fight begins 3 seconds later; a load time
						// of 10:00:00 gives READY a begin time of 10:00:03.
						Go(m_ltime.AddSeconds(3));
					}
				}
				break;
			case STATE.READY:
				{
					//当前时间判断
					if (GameCore.FightServerTimer.Now >= m_btime)
					{
                        NGUIDebug.Log("============EnterReady=====NeedReconnect" + Single<FightState>.Instance.NeedReconnect);
						// On a reconnect, recorded info is replayed into the input driver, a reset
						// is sent, and the resend timer is armed from "check_reset_time". That
						// value must parse as a float.
						m_state = STATE.PLAYING;
                         if (Single<FightState>.Instance.NeedReconnect)
                         {
							OnlineMgr.GetSingle().ExculeRecordInfo(m_input_driver);
							Single<FightState>.Instance.NeedReconnect = false;
							NGUIDebug.Log("============HEREA======================");
                              //发送数据
                              DmCallReset dc = new DmCallReset();
                              OnlineMgr.GetSingle().SendSyncInfo(dc.GetMsg(), dc);
                              m_check_reset_tick = float.Parse(StaticDatar.GetSingle().m_base_dic["check_reset_time"].val);
						}
					}
				}
				break;
			case STATE.PLAYING:
				{
					List<IAction> event_list = null;

					// The order matters: input is stepped and its drives fetched, the core steps
					// on them, and the driver is cleared only after the core has taken this
					// frame's drives.
					m_input_driver.Update(_dtime);

					List<IDriveMsg> drive_list = m_input_driver.FetchDrive();

					event_list = m_core.Update(_dtime, drive_list);

					m_input_driver.Clear();

					m_clienter.Update(event_list, _dtime);

					//处理离线没有发送结算  在线每隔一段时间发送 data数据
					    if (m_check_reset_tick > 0) {
					        // This timer counts down by Unity frame time, not by _dtime.
					        m_check_reset_tick -= Time.deltaTime;
					        if (m_check_reset_tick <= 0) {
					            // While FightDitry holds, the reset is resent and the timer
					            // rearmed; otherwise the timer stops until the next reconnect.
					            if (Single<FightState>.Instance.FightDitry) {
					                DmCallReset dc = new DmCallReset();
					                OnlineMgr.GetSingle().SendSyncInfo(dc.GetMsg(), dc);
					                m_check_reset_tick = float.Parse(StaticDatar.GetSingle().m_base_dic["check_reset_time"].val);
					            }
					            else {
					                m_check_reset_tick = -1.0f;
					            }
					        }
					    }
				}
				break;
			case STATE.PAUSE:
				{
					// While paused, only the input driver advances; the core and client do not
					// step.
					m_input_driver.Update(_dtime);
				}
				break;
			case STATE.OVER:
				{
					// After the fight ends, the core and client still step, with null drive and
					// event lists.
					m_core.Update(_dtime, null);
					m_clienter.Update(null, _dtime);
				}
				break;
		}
	}

	public void Pause(string _owner, bool _stop_input, bool _stop_ani, bool _include_ui)
    {
		m_clienter.Pause(_owner, _stop_input, _stop_ani, _include_ui);
		// The new state follows the client's paused flag, not the arguments. GamePause is sent
		// only on entering PAUSE.
		if (m_clienter.IsPause()){
		if (m_state != STATE.PAUSE) {
			Single<GameCore.EventManager>.Instance.SendEvent("GamePause");
		}
		m_state = STATE.PAUSE;
		}else{
			m_state = STATE.PLAYING;
		}
    }

	public void Free(string _owner) {
        m_clienter.Free(_owner);
		// GameResume is sent only when leaving PAUSE because the client is no longer paused.
		if (m_clienter.IsPause()){
			m_state = STATE.PAUSE;
		}else{
		if (m_state == STATE.PAUSE) {
			Single<GameCore.EventManager>.Instance.SendEvent("GameResume");
		}
		m_state = STATE.PLAYING;
		}
    }

	public void OnGUI()
	{
        m_input_driver.OnGUI();
        m_clienter.OnGUI();
        m_core.OnGUI();
	}

	public void Load(DateTime _btime)
	{
		m_ltime = _btime;
		m_state = STATE.LOADING;
		Debug.Log(Time.time + "EnterLoad\u0021");
	}

	public void Go(DateTime _btime)
	{
		Single<GameCore.UIHandler>.Instance.HideControl("LoaderControl");
		// The loader is hidden either way, but a second Go while InFight is set returns here
		// without resetting anything.
		if (Single<FightState>.Instance.InFight){
			return;
		}
        if (Single<FightState>.Instance.NeedSocket())
        {
            GameObject control = Single<GameCore.UIHandler>.Instance.GetControl("NetLoaderControl");
            if (control != null) control.GetComponent<NetLoaderControl>().Finish();
        }
        m_btime = _btime;
		m_state = STATE.READY;
		m_clienter.Ready();
        m_core.Begin();
		m_input_driver.Begin(m_clienter, m_clienter.GetHero(), _btime, m_clienter.GetFightPage().m_mover);
		Single<FightState>.Instance.m_ctime = -1;
		// Set here and cleared by SetOver; it also blocks a repeat Go.
		Single<FightState>.Instance.InFight = true;

		Single<GuideCenter>.Instance.CheckPoint("BeginFight");
	}

	public void SetOver()
	{
		m_state = STATE.OVER;
		Single<FightState>.Instance.InFight = false;

	}

	public void OnDrawGizmos()
	{
        
	}

    public void ForceRelease()
    {
        // Each engine is set to game over before it is released, and any engine that is null is
        // skipped.
        if (m_clienter != null)
        {
            m_clienter.SetGameOver(false);
            m_clienter.Release();
        }
        if (m_core != null)
        {
            m_core.SetGameState(GameState.GAME_OVER);
            m_core.Release();
        }
    
    }

	
    public InputDriver GetInputDriver()
    {
        return m_input_driver;
    }
	

	public ClientEngine Clienter
    {
        get
        {
            return m_clienter; 
        }
    }

    public CoreEngine Core
    {
        get
        {
            return m_core;
        }
    }

	public enum STATE
	{
		DUMMY,
		LOADING,
		READY,
		PAUSE,
		PLAYING,
		OVER,
	}
}
