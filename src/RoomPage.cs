//房间界面
using System;
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using ElnoDor;
using ProtoBuf;
using NetworkFrame;

/// <summary>
/// Runs a team room screen. CreateRoom or ReJoinArena3Room sends a join request, and JoinRoom takes
/// a Room and redraws a fixed number of member slots from it. JoinRoom writes the room id, master
/// flag and player count into the shared FightState singleton, and the start, quit and team-board
/// sync methods read them back. The room owner, always the first player, can start queueing,
/// invite, kick, or publish the room to the team board. Update runs the invite cooldown label and
/// sends the socket ping at a configured interval while the page is active.
/// </summary>
public class RoomPage : View
{
    /// <summary>
    /// Offset removed from incoming ids in ReJoinArena3Room: 10000042 becomes 42, while any id at
    /// or below the offset becomes 0 and is then replaced by 512.
    /// </summary>
    const uint mc_room_id_sub = 10000000;
    /// <summary>
    /// Cooldown in seconds between invites, checked by Invit and counted down on the label by
    /// Update.
    /// </summary>
    const int m_xunqiu_cd = 10;
    public Transform root;
    ChatUnit chatUnit;
    //state
    DateTime endTime;

    private RoomType m_type = RoomType.UNDER;
    /// <summary>
    /// Maps the current fight type to a room type; ARENA3 and any unlisted type fall back to ARENA,
    /// so they get the arena title and three slots in RefresTypeUI.
    /// </summary>
    static public RoomType GetRtByFt()
    {
        switch (Single<FightState>.Instance.currentFightType)
        {
            case FightType.ARENA:
                return RoomType.ARENA;
            case FightType.UNDER:
                return RoomType.UNDER;
            case FightType.ZHANCHANG:
                return RoomType.ZHANCHANG;
            case FightType.CLUB_FUBEN:
                return RoomType.CLUBFUBEN;
            case FightType.CLUB_POINT:
                return RoomType.CLUB_POINT;
            case FightType.ARENA3:
            default: return RoomType.ARENA;
        }
    }


    private Room m_room_info;
    /// <summary>
    /// Slot count set by RefresTypeUI (3, or 5 for ZHANCHANG); JoinRoom pads m_info_list to this
    /// length, so RefresTypeUI must run before the list is built.
    /// </summary>
    private int m_max_num = 3;
    private List<UnderFriendInfo> m_info_list = new List<UnderFriendInfo>();
    public UIPoolList m_pool_list;
    public GameObject m_begin_button;
    public GameObject invitBtn;
    public UILabel m_title_label;
    /// <summary>
    /// UID of the player last passed to OutB; KickFinish uses it to find which slot to empty.
    /// </summary>
    private string m_op_id;
    public GameObject m_begin_fx;
    public override bool FullScreen { get { return false; } }

    private float m_begin_delay = -1;

    /// <summary>
    /// Set in Awake to a far past time so the first Invit always passes the cooldown check.
    /// </summary>
    private DateTime m_xunqiu_last_time;

    /// <summary>
    /// True while the invite button is disabled; Update clears it and re-enables the collider once
    /// the countdown goes negative.
    /// </summary>
    bool m_zudui_cd = false;
    void OnEnable()
    {
        // Each enable clears stored chat for channel 4, hides the public/private switch until
        // JoinRoom shows it to a master, and restores the invite label text.
        Single<GameCore.ChatMsgData>.Instance.RemoveChatByChannel(4);

        switchBtnObj.SetActive(false);
        cdTimer.enabled = false;
        InvitBtnLabel.text = Localization.Get("XunQiuZuDui");
    }
    public override void RefreshView()
    {
        chatUnit.Init(CHANNEL.TEAM);
        GameCore.Single<GameCore.UIHandler>.Instance.HideControl("Menubar");
        RefreshButtonState();
        // m_room_info is null until the first JoinRoom, so no team-board sync happens before then;
        // club fuben rooms are never synced.
        if (m_room_info != null && (bool)Single<FightState>.Instance.IsRoomMaster && m_type != RoomType.CLUBFUBEN)
        {
            SyncRoomState();
        }
    }
    void Awake()
    {
        // The chat unit is created once here on the TEAM channel; RefreshView re-inits it on every
        // refresh.
        chatUnit = GameCore.Single<GameCore.UIHandler>.Instance.CreateUnit("ChatUnit",
        typeof(ChatUnit), root, (int)CHANNEL.TEAM, Components) as ChatUnit;
        chatUnit.mini_model = true;
        m_xunqiu_last_time = new DateTime(2000, 1, 1, 1, 1, 1);

        // Cached here because Unity runs Awake before OnEnable, which already needs switchBtnObj.
        switchBtnObj = switchBtn.gameObject;
    }


    void OnDisable()
    {
        print("HERE");
    }
    public void Invit()
    {
        // Strictly greater than the cooldown: with the last invite at 12:00:00, a tap at 12:00:10
        // is ignored and one at 12:00:11 sends. The collider is disabled so taps are blocked until
        // Update ends the cooldown.
        if ((GameCore.ServerTime.Now - m_xunqiu_last_time).TotalSeconds > m_xunqiu_cd)
        {
            RoomInvit(string.Empty);
            invitBtn.GetComponent<BoxCollider>().enabled = false;
            m_zudui_cd = true;
            m_xunqiu_last_time = GameCore.ServerTime.Now;
        }
    }




    void RoomInvit(string name)
    {
        // The name parameter is not read. The message goes out as type 4 on cid 2, and its args
        // pack fight type, room id and stage id separated by '#', e.g. fight type F, room 57, no
        // stage gives "F#57#0".
        int t_cid = 2;
        string t_args = ((int)Single<FightState>.Instance.currentFightType).ToString();

        ChatInfo t_info = new ChatInfo();
        int t_gkid = 0;
        switch (Single<FightState>.Instance.currentFightType)
        {
            case FightType.UNDER:
                t_gkid = Single<UnderState>.Instance.current_under_id;
				t_info.msg = StaticDataMgr.GetStr("YaoQingJiaRu") + Utility.BlueColor(StaticDataMgr.GetStr("YaoQingUnder", Single<UnderState>.Instance.name));
                break;
            case FightType.ARENA3:
            // ARENA, ARENA3 and any other unlisted type share the arena text and keep stage id 0.
            default:
				t_info.msg = StaticDataMgr.GetStr("YaoQingJiaRu") + Utility.OrangeColor(StaticDataMgr.GetStr("YaoQingArena"));
                break;
            case FightType.ZHANCHANG:
                t_gkid = Single<ZhanChangState>.Instance.current_map.id;
				t_info.msg = StaticDataMgr.GetStr("YaoQingJiaRu") + Utility.OrangeColor(StaticDataMgr.GetStr("YaoQingZhanChang"));
                break;
            case FightType.CLUB_FUBEN:
                t_gkid = Single<UnionInfo>.Instance.fubenState.gkid;
				t_info.msg = StaticDataMgr.GetStr("YaoQingJiaRu") + Utility.BlueColor(StaticDataMgr.GetStr("YaoQingClub"));
                break;
        }

        t_info.type = 4;
        t_info.cid = t_cid;
        t_info.args = t_args + "#" + Single<FightState>.Instance.RoomID + "#" + t_gkid;
        t_info.tar = Single<FightState>.Instance.RoomID.ToString();
        print("send args:" + t_info.args);
        MessageCenter.GetSingle().SendMsg("chat", t_info);

        // After the invite, a second chat message of type 0 is sent on the TEAM channel to the
        // room id as a confirmation.
        InvitSuccess();
    }

    void InvitSuccess()
    {
        ChatInfo t_info = new ChatInfo();
        t_info.msg = Utility.YellowColor(Localization.Get(4495));
        t_info.type = 0;
        t_info.cid = (int)CHANNEL.TEAM;
        t_info.tar = Single<FightState>.Instance.RoomID.ToString();
        MessageCenter.GetSingle().SendMsg("chat", t_info);
    }

    public void KickFinish()
    {
        m_pool_list.gameObject.SetActive(true);
        // Only the first slot whose UID matches m_op_id is set to null; the other players keep
        // their indexes, leaving a gap instead of shifting up. If nothing matches, the list is
        // shown again without being redrawn.
        for (int i = 0; i < m_info_list.Count; i++)
        {
            if (m_info_list[i] != null && m_info_list[i].UID == m_op_id)
            {
                m_info_list[i] = null;
                m_pool_list.Initialize(m_info_list, UIPoolList.E_ScrollOption.ResetToZero);
                break;
            }
        }
    }
    void Dummy(uint id, object msg) { }
    private void Start() {}

    /// <summary>
    /// Both start at -1, so the first Update sends a ping right away and loads the interval on that
    /// first pass.
    /// </summary>
    float m_ping_send_tick = -1;
    float m_ping_send_time = -1;
    void Update()
    {

        if (m_zudui_cd)
        {
            // Remaining seconds use the truncated elapsed time: at 3.7 s elapsed the label shows
            // "7s", at 10.5 s it shows "0s", and only at 11 s does the value reach -1, resetting
            // the label and collider.
            int t_coild_down = m_xunqiu_cd - (int)(GameCore.ServerTime.Now - m_xunqiu_last_time).TotalSeconds;
            if (t_coild_down < 0)
            {
                InvitBtnLabel.text = Localization.Get("XunQiuZuDui");
                invitBtn.GetComponent<BoxCollider>().enabled = true;
                m_zudui_cd = false;
            }
            else
            {
                InvitBtnLabel.text = Utility.YellowColor(t_coild_down + "s");
            }
        }


        m_ping_send_tick -= Time.deltaTime;
        if (m_ping_send_tick <= 0)
        {
            if (m_ping_send_time < 0)
            {
                // The interval is read once from the base config key "RoomPingTime" and cached;
                // without the key it defaults to one second.
                if (StaticDatar.G.m_base_dic.ContainsKey("RoomPingTime"))
                {
                    m_ping_send_time = float.Parse(StaticDatar.G.m_base_dic["RoomPingTime"].val);
                }
                else
                {
                    m_ping_send_time = 1.0f;
                }
            }
            m_ping_send_tick = m_ping_send_time;
            Message_UPDATE_PING_REQ frm = new Message_UPDATE_PING_REQ();
            // Update runs only while the component is enabled, so pings are sent only while this
            // page is active.
            frm.ping = (uint)SockertMgr.GetSingle().m_ping;
            SockertMgr.GetSingle().Send(SocketMsgType.UPDATE_PING_REQ, frm);
        }
    }
    //委托函数
    //开始按钮按下
    private void RealBegin()
    {
        // The master withdraws the room from the team board before queueing. The queue request is
        // sent only from the callback, after SyncAttInfo invokes it.
        if ((bool)Single<FightState>.Instance.IsRoomMaster && m_type != RoomType.CLUBFUBEN)
        {
            DeleteRoom();
        }
        Single<GameInfo>.Instance.SyncAttInfo(delegate()
        {
            SockertMgr.GetSingle().Send(SocketMsgType.START_QUEUE_REQ);
        }
        );
    }

    //开始战斗排队
    public void BeginGame()
    {
        // Club fuben needs at least two players; otherwise popup 4921 is shown and nothing is
        // queued. The room must already be set by JoinRoom.
        if (Single<FightState>.Instance.currentFightType == FightType.CLUB_FUBEN && m_room_info.players.Count <= 1)
        {
            Single<UIHandler>.Instance.ShowPopView(4921);
            return;
        }
        // Names are copied in room order, so the owner's name comes first.
        Single<FightState>.Instance.RoomPlayerList.Clear();
        for (int i = 0; i < m_room_info.players.Count; i++)
        {
            Single<FightState>.Instance.RoomPlayerList.Add(m_room_info.players[i].name);
        }

        Single<FightState>.Instance.QueType = QueueType.NORMAL;

        GameCore.Single<GameCore.UIHandler>.Instance.ShowPage("CuoHePage");
        Single<UIHandler>.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
        // The start button is greyed and made unclickable before queueing, so a second tap cannot
        // queue twice.
        m_begin_button.GetComponent<BoxCollider>().enabled = false;
        Utility.SetColor(m_begin_button.transform, Color.gray, true);
        RealBegin();
    }

    public void Close()
    {
        // The dialog result goes to quit_del, which leaves only on "confirm".
        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel,
                                                string.Empty,
                                                StaticDataMgr.GetStr("UnderQuitTiper"),
                                                quit_del,
                                                string.Empty);
    }

    void quite()
    {
        // Clearing m_last_owner makes the next JoinRoom treat its first owner as new. In club
        // fuben the owner goes to the club copy page and everyone else returns to the last page.
        // The socket is closed after navigation in both cases.
        if ((bool)Single<FightState>.Instance.IsRoomMaster && m_type != RoomType.CLUBFUBEN)
        {
            DeleteRoom();
        }
        m_last_owner = null;
        if (m_type == RoomType.CLUBFUBEN && m_room_info.players[0].playerid == Single<SelectServerState>.Instance.CurUID)
        {
            Single<UIHandler>.Instance.ShowPage("ClubCopyDetailPage");
        }
        else
        {
            Single<UIHandler>.Instance.ShowLastPage();
        }
        SockertMgr.GetSingle().Close();
    }
    void quit_del(string _msg)
    {
        if (_msg == "confirm") quite();
    }

    public void InvitB()
    {
        Single<UIHandler>.Instance.ShowPage("UnderInvitePage", InvitPageFinishDel);
    }

    void InvitPageFinishDel(GameObject _go)
    {
        // Collects the UIDs of occupied slots so the invite page gets the current members
        // alongside the room type and id; m_room_info must be set.
        List<string> t_list = new List<string>();
        for (int i = 0; i < m_info_list.Count; i++)
        {
            if (m_info_list[i] != null)
            {
                t_list.Add(m_info_list[i].UID);
            }
        }
        _go.GetComponent<UnderInvitePage>().SetInfo(m_type, m_room_info.roomid.ToString(), t_list);
    }

    public UILabel m_zudui_tiper;
    public UILabel m_go_tiper;
    ////////////////////////////////
    //界面刷新方法
    //刷新标题和按钮状态
    void RefresTypeUI()
    {
        // Shared labels, the wifi root and the timer are reset to defaults first, then the room
        // type overrides them; only club fuben changes the go label and hides the wifi root.
        print("=====RefreshTypeUI");
        m_zudui_tiper.text = StaticDataMgr.GetStr("UnderRoomTiper");
        m_wifi_root.SetActive(true);
        m_go_tiper.text = StaticDataMgr.GetStr("PiPei");
        cdTimer.enabled = false;
        switch (m_type)
        {
            case RoomType.ARENA:
                m_title_label.text = StaticDataMgr.GetStr("ArenaZuDuiRoom");
                m_max_num = 3;
                break;
            case RoomType.UNDER:
                m_title_label.text = StaticDataMgr.GetStr("UnderZuDuiRoom");
                m_max_num = 3;
                break;
            case RoomType.ZHANCHANG:
                // The ZHANCHANG title shows the level band of the match chosen for the player's
                // current level.
                JDbattleMatch t_match = Single<ZhanChangState>.Instance.GetMatch(GameInfo.UserInfo.Level);
                m_title_label.text = Single<ZhanChangState>.Instance.current_map.name + StaticDataMgr.GetStr("ZuDui") + "(" + Localization.Get("BattleLevelGroup", t_match.min, t_match.max) + ")";
                m_max_num = 5;
                break;
            case RoomType.CLUBFUBEN:
                m_title_label.text = StaticDataMgr.GetStr("ClubFubenRoomTitle");
                m_go_tiper.text = StaticDataMgr.GetStr("TiaoZhan");
                m_wifi_root.SetActive(false);
                m_max_num = 3;
                break;
        }
    }
    //重建竞技场三v三房间
    public void ReJoinArena3Room(uint _room_id, bool _master)
    {
        // Rejoining always forces a 3v3 arena room, whatever fight type was current before.
        _room_id = _room_id > mc_room_id_sub ? _room_id - mc_room_id_sub : 0;
        if (_room_id <= 0)
        {
            _room_id = 512;
        }

        // The slot list stays hidden until JoinRoom turns it back on.
        m_pool_list.gameObject.SetActive(false);
        m_type = RoomType.ARENA;
        Single<FightState>.Instance.currentFightType = FightType.ARENA3;
        Single<ArenaState>.Instance.arena_type = ArenaType.A3V3;
        RefresTypeUI();
        Player t_player = new Player();

        t_player.playerid = Single<SelectServerState>.Instance.CurUID;
        t_player.name = GameInfo.Name;
        t_player.lv = (uint)GameInfo.UserInfo.Level;
        t_player.zhiye = (uint)GameInfo.UserInfo.Occupation;
        t_player.power = (uint)GameInfo.UserInfo.FightValue;
        t_player.skin = GameInfo.UserInfo.skin;
        // A null skin is replaced by a one-item list holding 0, so the request always carries a
        // skin list.
        if (t_player.skin == null)
        {
            t_player.skin = new List<int>();
            t_player.skin.Add(0);
        }
        if (GameInfo.UserInfo.club != null)
        {
            t_player.club = GameInfo.UserInfo.club.name;
        }

        Message_JOIN_ROOM_REQ t_req = new Message_JOIN_ROOM_REQ();
        t_req.player = t_player;
        t_req.roomid = _room_id;
        // The caller's master flag becomes owner 1 or 0, and the request type is 2 here, versus 0
        // in CreateRoom.
        if (_master)
        {
            t_req.owner = 1;
        }
        else
        {
            t_req.owner = 0;
        }
        t_req.type = 2;
        SockertMgr.GetSingle().Send(SocketMsgType.JOIN_ROOM_REQ, t_req);
    }
    //创建房间
    public void CreateRoom(int _gkid)
    {
        // Sends a join request with room id 0 and the given stage id. The player block is built
        // the same way as in ReJoinArena3Room, and the club id is added only when the user has a
        // club.
        print("=====CreateRoom" + _gkid);
        m_type = GetRtByFt();
        m_pool_list.gameObject.SetActive(false);
        RefresTypeUI();
        Player t_player = new Player();

        t_player.playerid = Single<SelectServerState>.Instance.CurUID;
        t_player.name = GameInfo.Name;
        t_player.lv = (uint)GameInfo.UserInfo.Level;
        t_player.zhiye = (uint)GameInfo.UserInfo.Occupation;
        t_player.power = (uint)GameInfo.UserInfo.FightValue;
        t_player.skin = GameInfo.UserInfo.skin;

        if (t_player.skin == null)
        {
            t_player.skin = new List<int>();
            t_player.skin.Add(0);
        }
        if (GameInfo.UserInfo.club != null)
        {
            t_player.club = GameInfo.UserInfo.club.name;
        }


        Message_JOIN_ROOM_REQ t_req = new Message_JOIN_ROOM_REQ();
        t_req.player = t_player;
        t_req.roomid = 0;
        t_req.gkid = (uint)_gkid;
        t_req.type = 0;

        if (GameInfo.UserInfo.club != null)
        {
            t_req.clubid = (uint)GameInfo.UserInfo.club.id;
        }
        print("=====Send Join Room Req");
        SockertMgr.GetSingle().Send(SocketMsgType.JOIN_ROOM_REQ, t_req);
    }
    //请求加入房间
    public void JoinRoom(Room _room_info, bool _create = false)
    {
        // name here is the component's GameObject name, not anything from the room.
        print("=====JoinRoom" + name);
        m_type = GetRtByFt();
        RefresTypeUI();
        m_room_info = _room_info;

        Single<FightState>.Instance.RoomID = m_room_info.roomid;

        m_info_list = new List<UnderFriendInfo>();
        // Example: a ZHANCHANG room (5 slots) with 2 players gives [p0, p1, null, null, null];
        // players beyond m_max_num are left out.
        for (int i = 0; i < m_max_num; i++)
        {
            if (m_room_info.players.Count > i)
            {
                UnderFriendInfo t_uf = new UnderFriendInfo(this, m_room_info.players[i]);
                m_info_list.Add(t_uf);
            }
            else
            {
                m_info_list.Add(null);
            }
        }

        m_begin_button.SetActive(false);
        Single<FightState>.Instance.RoomPlayerNum = m_room_info.players.Count;
        print("RoomPlayerNum:" + Single<FightState>.Instance.RoomPlayerNum + " last_owner:" + m_last_owner);

        if (m_room_info.players.Count > 0)
        {
            // The owner is always players[0]. With an empty player list, IsRoomMaster and
            // RoomMasterId keep their previous values.
            Single<FightState>.Instance.RoomMasterId = m_room_info.players[0].playerid;
            if (m_room_info.players[0].playerid == Single<SelectServerState>.Instance.CurUID)
            {
                Single<FightState>.Instance.IsRoomMaster = true;
            }
            else
            {
                Single<FightState>.Instance.IsRoomMaster = false;
            }

            // The first owner seen is only recorded. A later owner change in a club fuben room
            // leaves the page, closes the socket and returns before any redraw.
            if (m_last_owner != m_room_info.players[0].playerid)
            {
                if (m_last_owner != null && m_type == RoomType.CLUBFUBEN)
                {
                    m_last_owner = null;
                    Single<UIHandler>.Instance.ShowLastPage();
                    SockertMgr.GetSingle().Close();
                    return;
                }
                else
                {
                    m_last_owner = m_room_info.players[0].playerid;
                }
            }
        }

        // Only a non-club-fuben master publishes or withdraws the room and sees the switch.
        if ((bool)Single<FightState>.Instance.IsRoomMaster && m_type != RoomType.CLUBFUBEN)
        {
            SyncRoomState();
            switchBtnObj.SetActive(true);
        }
        else
        {
            switchBtnObj.SetActive(false);
        }
        RefreshButtonState();
        m_pool_list.gameObject.SetActive(true);
        // ZHANCHANG keeps the current scroll position when redrawing; other room types scroll back
        // to the start.
        if (m_type == RoomType.ZHANCHANG)
        {
            m_pool_list.Initialize(m_info_list, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        }
        else
        {
            m_pool_list.Initialize(m_info_list, UIPoolList.E_ScrollOption.ResetToZero);
        }

        if (m_type == RoomType.ARENA)
        {
            Single<ArenaState>.Instance.LastRoomId = m_room_info.roomid;
        }

        print("room id:" + m_room_info.roomid);

        // The device vibrates only when the player count changes and more than one player is in
        // the room. m_last_pnum is not reset on quit, so it carries over to the next room.
        if (m_last_pnum != Single<FightState>.Instance.RoomPlayerNum)
        {
            m_last_pnum = Single<FightState>.Instance.RoomPlayerNum;
            if (m_last_pnum > 1)
            {
                Handheld.Vibrate();
            }
        }
    }

    public void JoinFightSuc()
    {
        // After entering a fight the master withdraws the room from the board, and the owner is
        // forgotten so the next JoinRoom starts fresh.
        if ((bool)Single<FightState>.Instance.IsRoomMaster && m_type != RoomType.CLUBFUBEN)
        {
            DeleteRoom();
        }
        m_last_owner = null;
        m_begin_button.GetComponent<BoxCollider>().enabled = false;
        Utility.SetColor(m_begin_button.transform, Color.gray, true);
    }

    public UILabel m_wait_tiper;
    public GameObject m_wifi_root;
    bool m_in_que = false;

    //刷新按钮状态
    void RefreshButtonState()
    {
        // The begin button starts hidden and is shown only to the owner. With a null room or no
        // players, the invite button and wait label are left as they were.
        switchBtn.SetState(GameCore.Config.PublicRoom);
        m_begin_button.SetActive(false);
        if (m_room_info == null) return;
        if (m_room_info.players.Count > 0)
        {
            if (m_room_info.players[0].playerid == Single<SelectServerState>.Instance.CurUID)
            {
                m_begin_button.SetActive(true);
                switch (m_type)
                {
                    // Arena and under rooms can be started by the owner alone.
                    case RoomType.ARENA:
                    case RoomType.UNDER:
                        m_begin_button.GetComponent<BoxCollider>().enabled = true;
                        Utility.SetColor(m_begin_button.transform, Color.white, true);
                        m_begin_fx.SetActive(true);
                        invitBtn.SetActive(true);
                        break;
                    case RoomType.ZHANCHANG:
                        // ZHANCHANG needs at least two players before the start button is active.
                        if (m_room_info.players.Count >= 2)
                        {
                            m_begin_button.GetComponent<BoxCollider>().enabled = true;
                            Utility.SetColor(m_begin_button.transform, Color.white, true);
                            m_begin_fx.SetActive(true);
                        }
                        else
                        {
                            m_begin_button.GetComponent<BoxCollider>().enabled = false;
                            Utility.SetColor(m_begin_button.transform, Color.gray, true);
                            m_begin_fx.SetActive(false);
                        }
                        invitBtn.SetActive(true);
                        break;
                    case RoomType.CLUBFUBEN:
                        if (m_room_info.players.Count >= 2)
                        {
                            m_begin_button.GetComponent<BoxCollider>().enabled = true;
                            Utility.SetColor(m_begin_button.transform, Color.white, true);
                            m_begin_fx.SetActive(true);
                        }
                        else
                        {
                            m_begin_button.GetComponent<BoxCollider>().enabled = false;
                            Utility.SetColor(m_begin_button.transform, Color.gray, true);
                            m_begin_fx.SetActive(false);
                        }
                        // Club fuben uses the same two-player rule but always hides the invite
                        // button.
                        invitBtn.SetActive(false);
                        break;
                }
                m_wait_tiper.enabled = false;
            }
            else
            {
                m_begin_button.SetActive(false);
                invitBtn.SetActive(false);
                m_begin_fx.SetActive(false);
                m_wait_tiper.enabled = true;
            }
        }

    }

    //同步队伍面板的房间信息
    void DeleteRoom()
    {
        // Withdraws this client's room from the team board singleton.
        Single<TeamBoardMgr>.Instance.DeleteRoom();
    }
    void AddRoom()
    {
        // Only UNDER, ARENA3 and ZHANCHANG rooms are published, with the stage id where there is
        // one; any other fight type returns without touching the board.
        string t_sub_type = ((int)Single<FightState>.Instance.currentFightType).ToString();
        int t_gkid = 0;
        switch (Single<FightState>.Instance.currentFightType)
        {
            case FightType.UNDER:
                t_gkid = Single<UnderState>.Instance.current_under_id;
                break;
            case FightType.ARENA3:
                break;
            case FightType.ZHANCHANG:
                t_gkid = Single<ZhanChangState>.Instance.current_map.id;
                break;
            default:
                return;
        }
        Single<TeamBoardMgr>.Instance.AddRoom(
            Single<FightState>.Instance.RoomID,
            (int)Single<FightState>.Instance.currentFightType,
            t_gkid,
            m_room_info.players.Count
            );
    }
    void SyncRoomState()
    {

        // Publishes when the public flag is on and the room is not club fuben, and withdraws it
        // otherwise, so turning the switch off removes the listing.
        if (Config.PublicRoom && m_type != RoomType.CLUBFUBEN)
        {
            AddRoom();
        }
        else
        {
            DeleteRoom();
        }
    }

    //点击开关按钮
    public void SwitchState()
    {
        // Toggles the switch, then syncs the board from Config.PublicRoom.
        switchBtn.SwitchState();
        SyncRoomState();
    }

    //执行不加入房间
    public void OutB(string _id)
    {
        // The target id is stored before the kick request so KickFinish can clear that player's
        // slot.
        m_op_id = _id;
        Message_KICK_ROOM_REQ frm = new Message_KICK_ROOM_REQ();
        frm.playerid = _id;
        SockertMgr.GetSingle().Send(SocketMsgType.KICK_ROOM_REQ, frm);
    }

    public SwitchButton switchBtn;
    GameObject switchBtnObj;
    //房间匹配状态
    public UILabel cdTimer;
    public UILabel InvitBtnLabel;
    /// <summary>
    /// Player count from the previous JoinRoom, used to spot changes for the vibration.
    /// </summary>
    int m_last_pnum = 0;
    /// <summary>
    /// Owner id from the previous JoinRoom, used to detect owner changes; quite and JoinFightSuc
    /// reset it to null.
    /// </summary>
    string m_last_owner = null;

    static CallBack apn;
}
