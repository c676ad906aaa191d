/*
 * Waiting screen for matchmaking. SetInfo starts a session: it records the start time, arms a
 * countdown that reveals the quit button and sets the tip text by room type. Each frame, Update
 * advances that countdown. It also runs a wait limit, armed by Suc once a match is found, that
 * force-quits the queue when it runs out. Finally, it shows elapsed minutes and seconds, which can
 * trigger a one-time fallback fight for UNDER or ARENA. QuitB sends a quit request and, after too
 * many tries, drops the connection and opens the main page.
 */
using UnityEngine;
using System;
using GameCore;
using ResourceLoad;

public class CuoHePage : View
{
    RoomType m_type;
    public UILabel m_tiper_label;
    public GameObject m_quit_go;

    public UIAnimController m_ani;

    #region 活动开启时间处理

    /// <summary>
    /// True while a session runs. SetInfo resets the timers only when it is false; QuitB, Suc,
    /// ForceQuitQue and OnDisable clear it.
    /// </summary>
    bool m_begin = false;
    bool m_can_quit = false;
    /// <summary>
    /// Seconds from SetInfo until the quit button appears; m_dc_tick counts down from it, and -1
    /// means off.
    /// </summary>
    float m_dc_time = 5;
    float m_dc_tick = -1;

    public UILabel mTimeLabel;
    public UILabel mTimeHeadLabel;
    DateTime mBeginTime;


    /// <summary>
    /// Allows one fallback request per session; SetInfo sets it, and both the fallback and Suc
    /// clear it.
    /// </summary>
    bool m_can_req_begin = true;

    int m_try_quit_num = 0;
    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }
    public override bool History { get { return false; } }

    void Awake()
    {
       

    }
    // Use this for initialization
    void Start()
    {
      
    }


    void OnDisable()
    {
        m_begin = false;
        m_fight_wait_tick = -1;

    }


    /// <summary>
    /// Counts down from SyncDef.MaxFightRoomWaitTime after Suc; -1 means not waiting.
    /// </summary>
    float m_fight_wait_tick = -1;

    /// <summary>
    /// Redrawn in each SetInfo between 3 and 6 seconds; the low-rank arena fallback fires after
    /// this many seconds.
    /// </summary>
    float m_quick_ptime = 4;
    float m_ptime_tail = 2;

    void Update()
    {

        if (m_dc_tick > 0)
        {
            m_dc_tick -= Time.deltaTime;
            if (m_dc_tick <= 0)
            {
                m_dc_tick = -1;
                if (m_can_quit)
                {
                    m_quit_go.SetActive(true);
                }
            }
        }

        if (m_fight_wait_tick > 0)
        {
            m_fight_wait_tick -= Time.deltaTime;
            if (m_fight_wait_tick <= 0)
            {

                m_fight_wait_tick = -1;
                // 太久就进入不了战斗了
                Single<UIHandler>.Instance.ShowPopView( StaticDataMgr.GetStr ( "PiPeiJinRuError" ) );
                ForceQuitQue();
            }
        }

        if (Single<FightState>.Instance.currentFightType == FightType.CLUB_FUBEN)
        {
            mTimeHeadLabel.enabled = mTimeLabel.enabled = false;
        }
        else
        {
            // Elapsed time since the session start; 125 seconds shows 2 minutes and 5 seconds. A
            // non-positive span hides both labels.
            TimeSpan _span = System.DateTime.Now - mBeginTime;

            if (_span.TotalSeconds > 0)
            {
                mTimeLabel.enabled = true;
                mTimeHeadLabel.enabled = true;
                mTimeLabel.text = Utility.num_to_str2((int)(_span.TotalSeconds / 60.0)) + ":" +
                   Utility.num_to_str2((int)(_span.TotalSeconds % 60));


                if (m_can_req_begin)
                {
                    // UNDER falls back to ENTER_FIGHT_REQ when a robot time is set, the current
                    // stage id is in the robot list and the elapsed seconds exceed that time.
                    if (Single<FightState>.Instance.currentFightType == FightType.UNDER
                        && GameInfo.UserInfo.pve_robot > 0
                        && GameInfo.UserInfo.pve_robot_gkid.Contains(Single<UnderState>.Instance.current_under_id)
                        && _span.TotalSeconds > GameInfo.UserInfo.pve_robot
                        )
                    {
                        m_can_req_begin = false;
                        Debug.Log("CanReqBegin:" + m_can_req_begin);
                        SockertMgr.GetSingle().Send(SocketMsgType.ENTER_FIGHT_REQ);
                        Debug.Log("Send ENTER_FIGHT_REQ");
                    }

                    // In ARENA, a score at or below pvp_robot_rank_high waits pvp_robot_time
                    // seconds. Failing that, a score at or below pvp_robot_rank_low waits only
                    // m_quick_ptime. Either path starts a local robot fight once.
                    if (Single<FightState>.Instance.currentFightType == FightType.ARENA
                        && GameInfo.UserInfo.pvp_robot_time > 0)
                    {
                        if (Single<ArenaState>.Instance.b11_score <= GameInfo.UserInfo.pvp_robot_rank_high
                            && _span.TotalSeconds > GameInfo.UserInfo.pvp_robot_time)
                        {
                            m_can_req_begin = false;
                            AreneRobotFight();
                        }

                        else if (Single<ArenaState>.Instance.b11_score <= GameInfo.UserInfo.pvp_robot_rank_low
                           && _span.TotalSeconds > m_quick_ptime)
                        {
                            m_can_req_begin = false;
                            AreneRobotFight();
                        }
                    }
                }

            }
            else
            {
                mTimeHeadLabel.enabled = mTimeLabel.enabled = false;
            }
        }
    }

    /// <summary>
    /// Closes the socket, sets up an ARENA_ROBOT fight of one self hero against one robot built
    /// from the arena score, and shows the loading control.
    /// </summary>
    void AreneRobotFight()
    {
        // 时间到
        SoundMgr.GetSingle().play_se("battle_pvpstart");
        SockertMgr.GetSingle().Close();
        Single<FightState>.Instance.currentFightType = FightType.ARENA_ROBOT;
        Single<FightState>.Instance.LeftHeroList = new System.Collections.Generic.List<R3HeroInfo>();
        Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());
        Single<FightState>.Instance.RightHeroList = new System.Collections.Generic.List<R3HeroInfo>();
        Single<FightState>.Instance.RightHeroList.Add(R3Def.BuildArenaRobot(Single<ArenaState>.Instance.b11_score));
        Single<UIHandler>.Instance.ShowControl("NetLoaderControl");
    }

    #endregion

    #region UI调用

    public void QuitB()
    {
        // Cleared even when quitting is not allowed, so the next SetInfo restarts the timers.
        m_begin = false;

        if (!m_can_quit)
        {
            return;
        }

        QuitLogic();
    }

    void QuitLogic()
    {
        switch (Single<FightState>.Instance.QueType)
        {
            case QueueType.NORMAL:
                SockertMgr.GetSingle().Send(SocketMsgType.QUIT_QUEUE_REQ);

                break;
            case QueueType.CUOHE:
                SockertMgr.GetSingle().Send(SocketMsgType.SINGLE_QUIT_REQ);
                break;
        }

        // Every call counts a try. The limit is 2 unless "RoomTryQuitMaxNum" overrides it; with 2,
        // the third try stores "null" under RecInfo, saves, closes the socket and shows MainPage.
        ++m_try_quit_num;

        int _maxnum = 2;

        if (StaticDatar.G.m_base_dic.ContainsKey("RoomTryQuitMaxNum"))
        {
            _maxnum = int.Parse(StaticDatar.G.m_base_dic["RoomTryQuitMaxNum"].val);
        }

        if (m_try_quit_num > _maxnum)
        {
            PlayerPrefs.SetString("RecInfo", "null");
   
            HosDiskSaver.GetSingle().Save(true);
            Debug.LogWarning("QuitFight Delete RecInfo");
            SockertMgr.GetSingle().Close();
            Single<UIHandler>.Instance.ShowPage("MainPage");
        }
    }


    public void SetInfo(bool _can_quit)
    {
        // The try count resets on every call, while the timers and start time reset only when no
        // session is running.
        m_try_quit_num = 0;

        m_type = RoomPage.GetRtByFt();

        m_can_quit = _can_quit;

        if (!m_begin)
        {
            m_fight_wait_tick = -1; 

            m_dc_tick = m_dc_time;
            m_quit_go.SetActive(false);
            m_ani.Play();

            mBeginTime = System.DateTime.Now;
            m_can_req_begin = true;
            Debug.Log("CanReqBegin:" + m_can_req_begin);
        }

        if (Single<FightState>.Instance.currentFightType == FightType.ARENA || Single<FightState>.Instance.currentFightType == FightType.ARENA_ROBOT)
        {
            // Low-ranked arena players are disconnected at once, and Update's quick arena fallback
            // then starts a robot fight.
            if (Single<ArenaState>.Instance.b11_score <= GameInfo.UserInfo.pvp_robot_rank_low)
            {
                SockertMgr.GetSingle().Close();
                Debug.Log("主动断开");
            }
        }
        mTimeHeadLabel.enabled = mTimeLabel.enabled = true;

        switch (m_type) {
            case RoomType.ARENA:
            case RoomType.CLUB_POINT:
               m_tiper_label.text = StaticDataMgr.GetStr ( "PiPeiDuiShouZhong" );
            break;
            case RoomType.CLUBFUBEN:
                m_tiper_label.text = StaticDataMgr.GetStr ( "ChuZhanZhunBeiZhong" );
                mTimeHeadLabel.enabled = mTimeLabel.enabled = false;
                break;
            default:
                m_tiper_label.text = StaticDataMgr.GetStr("CuoHeDuiYouZhong");
                break;
        }

        m_quick_ptime = UnityEngine.Random.Range(3f, 6f);
        m_ptime_tail = UnityEngine.Random.Range(1f, 3f);
                
        m_begin = true;
    }

    public void Suc()
    {
        Debug.Log( Time.time + " CuoHePage Suc!" );
        // Match found: the quit countdown stops, the button hides, fallback requests stop and the
        // fight wait limit starts.
        m_dc_tick = -1;
        m_quit_go.SetActive(false);
        m_begin = false;


        SoundMgr.GetSingle().play_se("battle_pvpstart");


        m_can_req_begin = false;
        m_fight_wait_tick = SyncDef.MaxFightRoomWaitTime;
    }

    void ForceQuitQue()
    {

        // Net Error;
        SockertMgr.GetSingle().Close();
        // CUOHE queues return to the page for the room type, and room types outside the switch
        // open no page; other queues go to MainPage.
        if (Single<FightState>.Instance.QueType == QueueType.CUOHE)
        {
            switch (m_type)
            {
                case RoomType.ARENA:
                    Single<UIHandler>.Instance.ShowPage("ArenaPage");
                    break;
                case RoomType.CLUB_POINT:
                    Single<UIHandler>.Instance.ShowPage("UnionPointMatchPage");
                    break;
                case RoomType.UNDER:
                    Single<UIHandler>.Instance.ShowPage("UnderDetailPage");
                    break;
                case RoomType.ZHANCHANG:
                    Single<UIHandler>.Instance.ShowPage("ZhanChangPage");
                    break;
                case RoomType.CLUBFUBEN:
                    Single<UIHandler>.Instance.ShowPage("ClubCopyDetailPage");
                    break;
            }

        }
        else
        {
            Single<UIHandler>.Instance.ShowPage("MainPage");
        }

        m_begin = false;

    }




    #endregion
}
