/*
 * Drives the loading screen shown before a networked fight. Each time it is enabled, it rebuilds
 * one NetPlayerUnit per player on the left and right sides, fills the title and icon from the
 * fight type, and arms a guide timeout. On a reconnect the data comes from FightState.RecInfo.
 * Otherwise it comes from LeftHeroList, RightHeroList and the countdown target Lbtime. While
 * active, Update draws the countdown and runs two timers, m_tick and m_guide_tick: the first hides
 * the screen, the second forces a leave. Callers report each player's progress through UpdatePross
 * and call Finish to fill every bar and hide the screen shortly after.
 */
using UnityEngine;
using System.Collections.Generic;
using ResourceLoad;
using GameCore;
using System;

public class NetLoaderControl : View
{
    /// <summary>
    /// Seconds between Finish and the control hiding itself; Finish stores it in m_tick.
    /// </summary>
    const float mc_dtime = 1f;
    /// <summary>
    /// Seconds each unit is given by Finish to animate from its current progress to 100.
    /// </summary>
    const float mc_dtime1 = 0.5f;
    /// <summary>
    /// The countdown and its tip are visible only while fewer than this many seconds remain.
    /// </summary>
    const float mc_show_time = 15f;
    /// <summary>
    /// Hide delay for robot arena fights. ArenaRobotFight passes two seconds less to
    /// FightCenter.Play, so the play call gets 3.5.
    /// </summary>
    const float mc_auto_time = 5.5f;
    /// <summary>
    /// Fallback guide timeout in seconds, used when the base table has no NetLoadGuideTime entry.
    /// When it runs out, Update calls ForceLeave.
    /// </summary>
    const float mc_guide_time = 100f;

    public UITexture bg;
    public Transform LeftRoot;
    public Transform LeftRoot1;
    public Transform RightRoot;
    public UILabel mTimeLabel;
    public UILabel mTitleLabel;
    public UILabel mTitle1Label;
    public UILabel mSub1Label;
    public UISprite mIcon;
    public UISprite mIcon1;
    public GameObject mPvpRoot;
    public GameObject mPveRoot;    

    /// <summary>
    /// Units built by OnEnable for each side. UpdatePross and Finish walk these lists, and OnEnable
    /// destroys and clears them before rebuilding.
    /// </summary>
    private List<NetPlayerUnit> m_left_list = new List<NetPlayerUnit>();
    private List<NetPlayerUnit> m_right_list = new List<NetPlayerUnit>();
    /// <summary>
    /// Countdown to hiding the control; any value at or below zero means disarmed. It is armed by
    /// Finish and by the robot arena path.
    /// </summary>
    private float m_tick = -1f;
    /// <summary>
    /// Target time for the on-screen countdown. Update ignores it when a reconnect is needed or the
    /// fight is a robot arena.
    /// </summary>
    private DateTime m_btime;

    public UILabel mTimeTipLabel;
    /// <summary>
    /// Timeout that ends in ForceLeave. It is cleared together with m_tick whenever the control
    /// hides itself normally.
    /// </summary>
    private float m_guide_tick = -1f;

    private void Start()
    {

    }

    /// <summary>
    /// Abandons the load once the guide timeout runs out. It disarms both timers, hides this
    /// control and closes the socket. It then shows the FightLoadError popup with -1 as the second
    /// argument and calls GameLogical.SwitchRole.
    /// </summary>
    void ForceLeave()
    {
        Debug.LogWarning("ForceLeave");

        // Both timers are cleared before the teardown so neither branch in Update can trigger
        // again.
        m_tick = -1f;
        m_guide_tick = -1f;


        UIHandler.Instance.HideControl("NetLoaderControl");
        SockertMgr.GetSingle().Close();     
        UIHandler.Instance.ShowPopView(StaticDataMgr.GetStr("FightLoadError"), -1);
        GameLogical.Instance.SwitchRole();  
    }


    private void OnDisable()
    {
        // Releases the background texture loaded in OnEnable; every enable loads it again by the
        // same path.
        ResourceHandler.Instance.UnLoadRes("Texture/UITexture/bg/loadingbg");
    }

    private void Update()
    {
      
        // The countdown label is hidden on reconnect and in robot arena fights. The tip label
        // keeps whatever state OnEnable gave it.
        if (FightState.Instance.NeedReconnect || FightState.Instance.currentFightType == FightType.ARENA_ROBOT)            //重连
        {
            mTimeLabel.enabled = false;
        }
        else
        {
            // Remaining time is m_btime minus the fight server clock. Minutes are the truncated
            // quotient by 60 and seconds the truncated remainder, so 75.4 seconds gives 1 and 15,
            // each formatted by Utility.num_to_str2.
            TimeSpan ts = m_btime - FightServerTimer.Now;
            if (ts.TotalSeconds > 0)
            {
                mTimeLabel.text = Utility.num_to_str2((int)(ts.TotalSeconds / 60f)) + ":" + Utility.num_to_str2((int)(ts.TotalSeconds % 60));
                // The time and tip labels appear together only in the last 15 seconds.
                if (ts.TotalSeconds < mc_show_time)
                {
                    mTimeLabel.enabled = mTimeTipLabel.enabled = true;
                }
                else
                {
                    mTimeLabel.enabled = mTimeTipLabel.enabled = false;
                }
            }
            else
            {
                // Once the target time has passed, 00:00 stays visible along with its tip.
                mTimeLabel.text = "00:00";
                mTimeLabel.enabled = mTimeTipLabel.enabled= true;
            }            
        }

        // m_tick counts down only while positive. When it crosses zero, the control hides and the
        // guide timeout is cancelled, so a normal finish never reaches ForceLeave.
        if (m_tick > 0)
        {
            m_tick -= Time.deltaTime;
            if (m_tick <= 0)
            {
                m_tick = -1;
                m_guide_tick = -1f;
                UIHandler.Instance.HideControl("NetLoaderControl");
            }
        }

        // If the control is still showing when the guide timeout expires, ForceLeave tears the
        // fight connection down.
        if (m_guide_tick > 0)
        {
            m_guide_tick -= Time.deltaTime;
            if (m_guide_tick <= 0)
            {
                m_guide_tick = -1;
                ForceLeave();
            }
        }
    }

    /// <summary>
    /// Rebuilds the screen for the current fight each time the control is shown. The robot arena
    /// block at the end runs last so it can override the label visibility and timers set earlier.
    /// </summary>
    public void OnEnable()
    {
        // The background loads asynchronously and is assigned in the callback; OnDisable unloads
        // it by the same path.
        ResourceHandler.Instance.LoadRes<Texture2D>("Texture/UITexture/bg/loadingbg",(res)=>{

            bg.mainTexture = res as Texture;
        },true,true);
      
        // Units from the previous showing are destroyed and both lists cleared, so progress
        // updates only reach the new units.
        for (int i = 0, imax = m_left_list.Count; i < imax; i++)
        {
            GameObject.Destroy(m_left_list[i].gameObject);
        }
        for (int i = 0, imax = m_right_list.Count; i < imax; i++)
        {
            GameObject.Destroy(m_right_list[i].gameObject);
        }

        m_left_list.Clear();
        m_right_list.Clear();

        // The guide timeout comes from the base table when that entry exists, parsed with
        // float.Parse, which throws if the text is not a number. Otherwise it falls back to 100
        // seconds.
        if (StaticDatar.G.m_base_dic.ContainsKey("NetLoadGuideTime"))
        {
            m_guide_tick = float.Parse(StaticDatar.G.m_base_dic["NetLoadGuideTime"].val);
        }
        else
        {
            m_guide_tick = mc_guide_time;
        }
           

        // Reconnect path: players come from RecInfo, the countdown label stays off, and some
        // titles are taken from RecInfo.
        if (FightState.Instance.NeedReconnect)
        {
            mTimeLabel.enabled = false;
            mTimeTipLabel.text = StaticDataMgr.GetStr("NetLoaderTiper2");
            // Each listed fight type fills either mTitleLabel or the mTitle1Label and mSub1Label
            // pair, and picks an icon. A type not listed leaves the labels and icon as they were.
            switch(FightState.Instance.currentFightType)
            {
                case FightType.ARENA://竞技场
                case FightType.ARENA_ROBOT:
                    mTitleLabel.text = StaticDataMgr.GetStr("JinJiChang11");
                    AtlasBank.Instance.SetSprite(mIcon, "JingJiChang", AtlasBank.ATALSTYPE.COMMON1);          
                    break;
                case FightType.CLUB_POINT:
                    mTitleLabel.text = StaticDataMgr.GetStr("clubpointfight");
                    AtlasBank.Instance.SetSprite(mIcon, "common2.GongHuiJuDian", AtlasBank.ATALSTYPE.COMMON1);
                    break;
                case FightType.ARENA3://3V3竞技场
                    mTitleLabel.text = StaticDataMgr.GetStr("JinJiChang33");
                    AtlasBank.Instance.SetSprite(mIcon, "JingJiChang", AtlasBank.ATALSTYPE.COMMON1);
                    break;
                case FightType.UNDER://地下城
                    mTitle1Label.text = StaticDataMgr.GetStr("UnderTitle");
                    mSub1Label.text = FightState.Instance.RecInfo.LoadSub;
                    AtlasBank.Instance.SetSprite(mIcon, "DiXiaCheng", AtlasBank.ATALSTYPE.COMMON1);
                    break;
                case FightType.ZHANCHANG:
                   
                    mTitleLabel.text = FightState.Instance.RecInfo.LoadTitle;
                    AtlasBank.Instance.SetSprite(mIcon, "JingJiChang", AtlasBank.ATALSTYPE.COMMON1);
                    // The atlas lookup runs first, then the sprite name is set directly on mIcon.
                    mIcon.spriteName = "ZhanChang";
                    break;
                case FightType.CLUB_FUBEN:  //公会副本
                    mTitle1Label.text = StaticDataMgr.GetStr("GongHuiFuBen");
                    AtlasBank.Instance.SetSprite(mIcon, "FuBen", AtlasBank.ATALSTYPE.COMMON1);
                    // The stage name is looked up by the current club raid stage id held in
                    // UnionInfo.
                    mSub1Label.text = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(UnionInfo.Instance.fubenState.gkid).name;
                    break;
            }

            // Player lists are read only when RecInfo and the list itself are non-null; a null
            // list leaves that side without units.
            if (FightState.Instance.RecInfo != null)
            {

                if (FightState.Instance.RecInfo.LeftPlayerList != null)
                {
                    for (int i = 0, imax = FightState.Instance.RecInfo.LeftPlayerList.Count; i < imax; i++)
                    {
                        GameObject go = UIHandler.Instance.GetUnitInstance("NetPlayerUnit");
                        // In PvE fights the left side goes under LeftRoot1, in PvP under LeftRoot.
                        // The right side always uses RightRoot.
                        if (FightState.Instance.IsPve())
                        {
                            go.transform.parent = LeftRoot1;
                        }
                        else
                        {
                            go.transform.parent = LeftRoot;
                        }
                       
                        go.transform.localScale = Vector3.one;
                        // Slots fan out from the centre: index 0 at x 0, 1 at -150, 2 at 150, 3 at
                        // -300, 4 at 300. A sixth or later unit keeps the local position the
                        // instance came with.
                        switch (i)
                        {
                            case 0:
                                go.transform.localPosition = new Vector3(0, 0, 0);
                                break;
                            case 1:
                                go.transform.localPosition = new Vector3(-150, 0, 0);
                                break;
                            case 2:
                                go.transform.localPosition = new Vector3(150, 0, 0);
                                break;
                            case 3:
                                go.transform.localPosition = new Vector3(-300, 0, 0);
                                break;
                            case 4:
                                go.transform.localPosition = new Vector3(300, 0, 0);
                                break;
                        }
                        NetPlayerUnit unit = go.GetComponent<NetPlayerUnit>();
                        // The RecPlayerInfo overload puts every player other than the local one at
                        // 100% straight away.
                        unit.SetInfo(FightState.Instance.RecInfo.LeftPlayerList[i]);
                        m_left_list.Add(unit);
                    }
                }

                if (FightState.Instance.RecInfo.RightPlayerList != null)
                {
                    for (int i = 0, imax = FightState.Instance.RecInfo.RightPlayerList.Count; i < imax; i++)
                    {
                        GameObject go = UIHandler.Instance.GetUnitInstance("NetPlayerUnit");
                        go.transform.parent = RightRoot;
                        go.transform.localScale = Vector3.one;
                        switch (i)
                        {
                            case 0:
                                go.transform.localPosition = new Vector3(0, 0, 0);
                                break;
                            case 1:
                                go.transform.localPosition = new Vector3(-150, 0, 0);
                                break;
                            case 2:
                                go.transform.localPosition = new Vector3(150, 0, 0);
                                break;
                            case 3:
                                go.transform.localPosition = new Vector3(-300, 0, 0);
                                break;
                            case 4:
                                go.transform.localPosition = new Vector3(300, 0, 0);
                                break;
                        }

                        NetPlayerUnit unit = go.GetComponent<NetPlayerUnit>();
                        unit.SetInfo(FightState.Instance.RecInfo.RightPlayerList[i]);
                        m_right_list.Add(unit);
                    }
                }
            }
        }
        else
        {
            // Normal path: players come from LeftHeroList and RightHeroList, the countdown label
            // is enabled, and m_btime is set below.
            mTimeLabel.enabled= true;
            mTimeTipLabel.text = StaticDataMgr.GetStr("NetLoaderTiper1");
            for (int i = 0, imax = FightState.Instance.LeftHeroList.Count; i < imax; i++)
            {
                GameObject go = UIHandler.Instance.GetUnitInstance("NetPlayerUnit");
                if (FightState.Instance.IsPve())
                {
                    go.transform.parent = LeftRoot1;
                }
                else
                {
                    go.transform.parent = LeftRoot;
                }               
                go.transform.localScale = Vector3.one;
                switch (i)
                {
                    case 0:
                        go.transform.localPosition = new Vector3(0, 0, 0);
                        break;
                    case 1:
                        go.transform.localPosition = new Vector3(-150, 0, 0);
                        break;
                    case 2:
                        go.transform.localPosition = new Vector3(150, 0, 0);
                        break;
                    case 3:
                        go.transform.localPosition = new Vector3(-300, 0, 0);
                        break;
                    case 4:
                        go.transform.localPosition = new Vector3(300, 0, 0);
                        break;
                }
                NetPlayerUnit unit = go.GetComponent<NetPlayerUnit>();
                // The R3HeroInfo overload makes robots, and every player in a robot arena fight,
                // animate up to 100%.
                unit.SetInfo(FightState.Instance.LeftHeroList[i]);
                m_left_list.Add(unit);
            }

            for (int i = 0, imax = FightState.Instance.RightHeroList.Count; i < imax; i++)
            {
                GameObject go = UIHandler.Instance.GetUnitInstance("NetPlayerUnit");
                go.transform.parent = RightRoot;
                go.transform.localScale = Vector3.one;
                switch (i)
                {
                    case 0:
                        go.transform.localPosition = new Vector3(0, 0, 0);
                        break;
                    case 1:
                        go.transform.localPosition = new Vector3(-150, 0, 0);
                        break;
                    case 2:
                        go.transform.localPosition = new Vector3(150, 0, 0);
                        break;
                    case 3:
                        go.transform.localPosition = new Vector3(-300, 0, 0);
                        break;
                    case 4:
                        go.transform.localPosition = new Vector3(300, 0, 0);
                        break;
                }

                NetPlayerUnit unit = go.GetComponent<NetPlayerUnit>();
                unit.SetInfo(FightState.Instance.RightHeroList[i]);
                m_right_list.Add(unit);
            }

            switch(FightState.Instance.currentFightType)
            {
                case FightType.ARENA:
                case FightType.ARENA_ROBOT:
                    mTitleLabel.text = StaticDataMgr.GetStr("JinJiChang11");
                    AtlasBank.Instance.SetSprite(mIcon, "JingJiChang", AtlasBank.ATALSTYPE.COMMON1);          
                    break;
                case FightType.CLUB_POINT:
                    mTitleLabel.text = StaticDataMgr.GetStr("clubpointfight");
                    AtlasBank.Instance.SetSprite(mIcon, "common2.GongHuiJuDian", AtlasBank.ATALSTYPE.COMMON1);
                    break;
                case FightType.ARENA3:
                    mTitleLabel.text = StaticDataMgr.GetStr("JinJiChang33");
                    AtlasBank.Instance.SetSprite(mIcon, "JingJiChang", AtlasBank.ATALSTYPE.COMMON1);
                    break;
                case FightType.UNDER:
                    mTitle1Label.text = StaticDataMgr.GetStr("UnderTitle");
                    // The dungeon name comes from the raid table, keyed by UnderState's current
                    // id.
                    mSub1Label.text = StaticDatar.G.m_raid_dic[UnderState.Instance.current_under_id].name;
                    AtlasBank.Instance.SetSprite(mIcon, "DiXiaCheng", AtlasBank.ATALSTYPE.COMMON1);
                    break;

                case FightType.ZHANCHANG:
                    mTitleLabel.text = ZhanChangState.Instance.current_map.name;
                    AtlasBank.Instance.SetSprite(mIcon, "ZhanChang", AtlasBank.ATALSTYPE.COMMON1);
                    break;
                case FightType.CLUB_FUBEN:  //公会副本
                    mTitle1Label.text = StaticDataMgr.GetStr("GongHuiFuBen");
                    AtlasBank.Instance.SetSprite(mIcon, "FuBen", AtlasBank.ATALSTYPE.COMMON1);

                    mSub1Label.text = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(UnionInfo.Instance.fubenState.gkid).name;
                    break;
            }

          


            // The countdown target is set only here, so on the reconnect path m_btime keeps its
            // value from an earlier showing.
            m_btime = FightState.Instance.Lbtime;
        }
        // Exactly one of the PvE and PvP roots is active, chosen by FightState.IsPve.
        if (FightState.Instance.IsPve())
        {
            mPveRoot.SetActive(true);
            mPvpRoot.SetActive(false);
        }
        else
        {
            mPveRoot.SetActive(false);
            mPvpRoot.SetActive(true);
        }
        // Robot arena: ArenaState.data_ditry is set to true and the countdown and tip are hidden.
        // The control then hides itself after 5.5 seconds and the robot fight starts immediately.
        if (FightState.Instance.currentFightType == FightType.ARENA_ROBOT)
        {
            ArenaState.Instance.data_ditry = true;
            mTimeLabel.enabled = false;
            mTimeTipLabel.enabled = false;
            m_tick = mc_auto_time;
            ArenaRobotFight();
        }
    }

    /// <summary>
    /// Forwards a progress value to every unit on either side whose uid matches. Units only ever
    /// raise their target, so a lower value arriving late changes nothing.
    /// </summary>
    public void UpdatePross(string _uid,int _pross)
    {
        for(int i=0,imax = m_left_list.Count;i<imax;i++)
        {
            if(m_left_list[i].GetUid() == _uid)
            {
                m_left_list[i].UpdatePross(_pross);
            }
        }
        for (int i = 0, imax = m_right_list.Count; i < imax; i++)
        {
            if(m_right_list[i].GetUid() == _uid)
            {
                m_right_list[i].UpdatePross(_pross);
            }
        }
    }

    /// <summary>
    /// Arms the 1 second hide timer and tells each unit to reach 100% within 0.5 seconds, so every
    /// bar is full before the control hides.
    /// </summary>
    public void Finish()
    {
        m_tick = mc_dtime;
        for (int i = 0, imax = m_left_list.Count; i < imax; i++)
        {
            m_left_list[i].Finish(mc_dtime1);
        }

        for (int i = 0, imax = m_right_list.Count; i < imax; i++)
        {
            m_right_list[i].Finish(mc_dtime1);
        }
    }

    /// <summary>
    /// Sets the fight scene and map from the Scene and Map entries of the arena base table. It then
    /// starts the robot fight with mc_auto_time minus 2, which is 3.5.
    /// </summary>
    void ArenaRobotFight()      //竞技场机器人战斗
    {
        FightState.Instance.Scene = StaticDatar.G.m_arenaBase1_dic["Scene"].val;
        FightState.Instance.Map = StaticDatar.G.m_arenaBase1_dic["Map"].val;
        FightCenter.GetSingle().Play(FightType.ARENA_ROBOT, mc_auto_time-2f);
    }
}
