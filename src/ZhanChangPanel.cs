/*
 * Controls one battlefield entry panel. SetInfo stores the map and shows its honor rewards.
 * RefreshLimitUI works out the player's level bracket, the real map id, the level limit and
 * whether one of the two daily time windows is open, and then enables or grays out the buttons.
 * Update re-runs that check whenever the time-open result changes. The entry buttons set a message
 * lock and connect to the pvp queue, and the connect callbacks either send a queue request or open
 * the room page.
 */
using UnityEngine;
using System;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;
using ElnoDor;

public class ZhanChangPanel : MonoBehaviour {
    public int tabindex;
    JDbattleMap m_data;
    public UILabel m_name_label;
    public UILabel m_open_time_label;
    public UILabel m_win_award_num_label;
    public UILabel m_lose_award_num_label;
    
    public UILabel m_level_label;
    public GameObject m_level_limit_root;
    public UILabel m_open_tip;
    bool m_lv_limit;
    
    /// <summary>
    /// Set by CreateConnectDel and consumed in the next Update, which opens RoomPage and then
    /// creates the room for m_fid.
    /// </summary>
    bool m_ditry = false;
    /// <summary>
    /// Set to the map id times 100 plus the bracket id. For example, map 3 in bracket 2 gives 302.
    /// </summary>
    int m_fid;

    public UILabel m_head_label;
    public UILabel m_tail_label;

    public GameObject m_open_fx;
    /// <summary>
    /// The last result of RefreshLimitUI. Update compares it with TimeOpen to notice when a time
    /// window opens or closes.
    /// </summary>
    bool m_open = false;
    public GameObject m_button_root;

    /// <summary>
    /// Blocks repeated entry clicks while a connection is pending. It is cleared by a failed
    /// connect, by SetInfo and by RefreshView.
    /// </summary>
    bool m_msg_lock = false;
    public UILabel m_level_value_label;
    // Use this for initialization
    void Awake()
    {

    }
    void Start()
    {

    }
    void CuoHePageDel(GameObject _go)
    {

    }
    // Update is called once per frame
    void Update()
    {
        //打开页面
        if (m_ditry)
        {
            m_ditry = false;
            Single<UIHandler>.Instance.ShowPage("RoomPage", RoomPageFinishDel);
        }


        if (m_open)
        {
            // Refreshes only when the open state has changed, so the panel updates by itself as a
            // window starts or ends.
            if (!Single<ZhanChangState>.Instance.TimeOpen(m_data))
            {
                RefreshLimitUI();
            }
        }
        else
        {
            if (Single<ZhanChangState>.Instance.TimeOpen(m_data))
            {
                RefreshLimitUI();
            }
        }
    }

    void RoomPageFinishDel(GameObject _go)
    {
        _go.GetComponent<RoomPage>().CreateRoom(m_fid);
    }
    public void SetInfo(JDbattleMap _map)
    {
        m_data = _map;
        m_name_label.text = m_data.name;
        bool isFu = false;
        //解析时间
        if (string.IsNullOrEmpty(m_data.time[0]))
        {
            isFu = true; 
        }

        m_head_label.text = m_tail_label.text = _map.type + "";
        m_win_award_num_label.text = m_data.winHonor + "";

        m_lose_award_num_label.text = m_data.loseHonor + "";
        RefreshLimitUI();
        m_msg_lock = false;
    }

    public void RefreshLimitUI()
    {
        // 进入对应段位赛
        int my_lv = GameInfo.UserInfo.Level;
        int tmp_lv = my_lv;
        int my_match_index = 1;
        // The last bracket whose min is at or below the level wins, so the order of the list
        // matters. With brackets (id 1, 1 to 20) and (id 2, 21 to 40), level 25 gives id 2 and the
        // label shows 21 and 40. If no bracket matches, the label shows the player's own level
        // twice and the index stays 1.
        for (int i = 0; i < StaticDatar.G.m_battleMatch_list.Count; ++i)
        {
            var _match = StaticDatar.G.m_battleMatch_list[i];
            if (GameInfo.UserInfo.Level >= _match.min)
            {
                my_lv = _match.min;
                tmp_lv = _match.max;
                my_match_index = _match.id;
            }
        }
        m_level_value_label.text = Localization.Get("BattleLevelGroup", my_lv, tmp_lv);

        // 真正的mapid
        m_fid = m_data.id * 100 + my_match_index;

        m_open = false;
        //解析等级
        if (GameInfo.UserInfo.Level < m_data.ulv)
        {
            m_lv_limit = true;
            m_level_label.text = m_data.ulv.ToString();
            m_level_limit_root.SetActive(true);
            
        }
        else
        {
            m_lv_limit = false;
            m_level_limit_root.SetActive(false);
        }



        //开放时间
        string[] starttime = m_data.time[0].Split(':');
        string[] endtime = m_data.time[1].Split(':');
        // Each time string is split on ':' into hour, minute and second, and placed on today's
        // server date. The start is inclusive and the end is exclusive.
        DateTime st = new DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day,
            int.Parse(starttime[0]), int.Parse(starttime[1]), int.Parse(starttime[2]));
        DateTime et = new DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day, 
            int.Parse(endtime[0]), int.Parse(endtime[1]), int.Parse(endtime[2]));

        Debug.Log(m_data.time[0] + " " + m_data.time[1] + " " + ServerTime.Now + " " + st + " " + et);

        if (ServerTime.Now >= st && ServerTime.Now < et)
        {
            m_open = true;
        }else
        {
            m_open = false;
        }

        string[] starttime2 = m_data.time2[0].Split(':');
        string[] endtime2 = m_data.time2[1].Split(':');
        DateTime st2 = new DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day,
            int.Parse(starttime2[0]), int.Parse(starttime2[1]), int.Parse(starttime2[2]));
        DateTime et2 = new DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day,
            int.Parse(endtime2[0]), int.Parse(endtime2[1]), int.Parse(endtime2[2]));
        // The second window is checked only when the first one is closed.
        if (!m_open)
        {
            Debug.Log(m_data.time2[0] + " " + m_data.time2[1] + " " + ServerTime.Now + " " + st2 + " " + et2);
            if (ServerTime.Now >= st2 && ServerTime.Now < et2)
            {
                m_open = true;
            }else
            {
                m_open = false;
            }
        }

        if (!m_open)
        {
            m_open_time_label.text = "";
            string openTime = "";
            // Between the end of the first window and the start of the second, the label shows the
            // second window. At all other times it shows the first. Each bound shows only hours
            // and minutes, joined with '-'.
            if (ServerTime.Now>et && ServerTime.Now<st2)
            {
                for (int i = 0; i < m_data.time2.Count; ++i)
                {
                    string[] timeParts = m_data.time2[i].Split(':');
                    string v = timeParts[0] + ":" + timeParts[1];
                    openTime += v;
                    if (i == 0)
                    {
                        openTime += "-";
                    }
                }
            }else
            {
                for (int i = 0; i < m_data.time.Count; ++i)
                {
                    string[] timeParts = m_data.time[i].Split(':');
                    string v = timeParts[0] + ":" + timeParts[1];
                    openTime += v;
                    if (i == 0)
                    {
                        openTime += "-";
                    }
                }
            }
            
            m_open_time_label.text = StaticDataMgr.GetStr("ArgKaiFang", openTime);
        }
        m_open_time_label.enabled = !m_open;
        // The buttons become clickable and white only when the level passes and a window is open.
        // Otherwise their colliders are disabled and they are tinted gray.
        if (!m_lv_limit && m_open)
        {
            m_open_fx.SetActive(true);
            m_open_tip.enabled = true;
            BoxCollider[] colliders = m_button_root.GetComponentsInChildren<BoxCollider>();
            for (int idx = 0; idx < colliders.Length; ++idx)
            {
                colliders[idx].enabled = true;
            }
            Utility.SetColor(m_button_root.transform, Color.white, true);
            
        }
        else
        {
            m_open_fx.SetActive(false);
            m_open_tip.enabled = false;
            BoxCollider[] colliders = m_button_root.GetComponentsInChildren<BoxCollider>();
            for (int idx = 0; idx < colliders.Length; ++idx)
            {
                colliders[idx].enabled = false;
            }
            Utility.SetColor(m_button_root.transform, Color.gray, true);
        }
    }

    public void SingleEnter()
    {
        // The multi-fight check, the page check and the lock must all pass. The attribute sync
        // then runs before BeginGame starts random matching.
        if (!FightState.CanEnterMulFight(FightType.ZHANCHANG))
        {
            return;
        }
        if(!Single<UIHandler>.Instance.IsPageCheckInWithMsg("ZhanChangPage", tabindex.ToString()))
        {
            return;
        }
        if (m_msg_lock)
        {
            return;
        }
        m_msg_lock = true;
        Single<GameInfo>.Instance.SyncAttInfo(()=>
        {
            BeginGame(true);
        });
        
    }
    public void ZuduiEnter()
    {
        // 退出惩罚时间未到
        if (DateTime.Now < Single<FightState>.Instance.QuitFobirdTimeZc)
        {
            double tmp_sec = (Single<FightState>.Instance.QuitFobirdTimeZc - DateTime.Now).TotalSeconds;

            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, "", string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tmp_sec));
            return;
        }
        // 重进惩罚时间未到
        if (DateTime.Now < Single<FightState>.Instance.RecFobirdTimeZc)
        {
            double tmp_sec = (Single<FightState>.Instance.RecFobirdTimeZc - DateTime.Now).TotalSeconds;

            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, "", string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tmp_sec));
            return;
        }

        // This check passes the tab index as part of the page string, while SingleEnter passes it
        // as a separate argument.
        if (!Single<UIHandler>.Instance.IsPageCheckInWithMsg("ZhanChangPage&" + tabindex))
        {
            return;
        }
        if (m_msg_lock)
        {
            return;
        }
        m_msg_lock = true;
        BeginGame(false);
    }
    void BeginGame(bool _random)
    {
        Single<FightState>.Instance.currentFightType = FightType.ZHANCHANG;
        Single<FightState>.Instance.currentGamePlay = GamePlayeMode.RES;

        // Sets the resource cap for this mode. gtype 1 reads TowerMaxRes and any other value reads
        // CarryMaxRes.
        if (m_data.gtype == 1)
        {
            Single<FightState>.Instance.GamePlayResMax = (ObscuredInt)StaticDatar.G.m_battleBase_dic["TowerMaxRes"].val;
        }
        else
        {
            Single<FightState>.Instance.GamePlayResMax = (ObscuredInt)StaticDatar.G.m_battleBase_dic["CarryMaxRes"].val;
        }

        // 等级没到
        if (m_lv_limit)
        {
            Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("DengJiBuZu"), -1);
        }
        else
        {
            Single<ZhanChangState>.Instance.current_fid = m_fid;
            Single<ZhanChangState>.Instance.current_map = m_data;

            // Closes the current socket before connecting to the pvp queue server. The callback
            // depends on the mode: random matching or room creation.
            SockertMgr.GetSingle().Close();
            // 随机匹配
            if (_random)
            {
                SockertMgr.GetSingle().TryConnect(Single<SelectServerState>.Instance.CurServer.pvp_queue, RandomConnectDel, false);
            }
            else
            {
                SockertMgr.GetSingle().TryConnect(Single<SelectServerState>.Instance.CurServer.pvp_queue, CreateConnectDel, false);
            }
        }
        
    }

    void RandomConnectDel(bool _suc)
    {
        if (_suc)
        {
            // Sends a single-queue request that carries the player's id, name, level and class.
            // gkid is set to m_fid, the map id combined with the bracket id.
            Single<FightState>.Instance.QueType = QueueType.CUOHE;


            Player palyer = new Player();
            palyer.playerid = Single<SelectServerState>.Instance.CurUID;
            palyer.name = GameInfo.Name;
            palyer.lv = (uint)GameInfo.UserInfo.Level;
            palyer.zhiye = (uint)GameInfo.UserInfo.Occupation;
            Message_SINGLE_QUEUE_REQ tmp = new Message_SINGLE_QUEUE_REQ();
            tmp.player = palyer;
            tmp.gkid = (uint)m_fid;
            SockertMgr.GetSingle().Send(SocketMsgType.SINGLE_QUEUE_REQ, tmp);
        }
        else
        {
            m_msg_lock = false;
            Single<UIHandler>.Instance.ShowPopView("Socket Connect Error!", -1);
        }
    }
    void CreateConnectDel(bool _suc)
    {
        if (_suc)
        {
            // Only a flag is set here, and Update opens RoomPage on the next frame.
            m_ditry = true;
            Single<FightState>.Instance.QueType = QueueType.NORMAL;
        }
        else
        {
            Single<UIHandler>.Instance.ShowPopView("Socket Connect Error!", -1);
            m_msg_lock = false;
        }
    }

    public void RefreshView()
    {
        m_msg_lock = false;
    }
}
