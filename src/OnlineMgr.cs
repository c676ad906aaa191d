/*
 * Routes battle-network replies to handlers that Start registers with SockertMgr; each handler
 * gets a status code and raw protobuf bytes. Room notifications drive the queue and room pages,
 * and a match-found notice calls JoinFightRoom. ConnectDel then sends a join or reconnect request,
 * and FightMotifierDel builds both hero lists from the room data and starts the scene. In battle,
 * SendKeyMsg and SendSyncInfo queue each outgoing command and SysFightDel undoes or resends the
 * oldest one on a failed reply, while ParsSyncMsg turns incoming pipe-separated strings into drive
 * messages. When the battle ends, ProcessDel posts the result, and the response handlers fill
 * result fields that the page-load callbacks read.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using ProtoBuf;
using EFight;
using CodeStage.AntiCheat.ObscuredTypes;
using NetworkFrame;

/// <summary>
/// 管理战斗中途网络消息
/// </summary>
public class OnlineMgr : MonoBehaviour
{
  const float mc_sync_limit_num = 2;

  /// <summary>
  /// Seconds that Update counts down through m_rec_tick after each SaveRecInfo call before the next
  /// disk save. Time only passes while in a fight that needs the socket, so 300 means about five
  /// minutes of such play.
  /// </summary>
  const float mc_rec_time = 300;

  #region 成员
  /// <summary>
  /// Outgoing sync commands in the order they were sent. On a failed SYS_FIGHT reply, SysFightDel
  /// dequeues the oldest entry to undo or resend it. Replies are therefore matched to commands by
  /// arrival order, not by any id carried in the reply.
  /// </summary>
  private Queue<FightSyncInfo> m_sync_info_que = new Queue<FightSyncInfo>();
  /// <summary>
  /// Raid result kept between OnClubFubenResponse and ClubFubenResultDel, which runs only after
  /// WorldBossResultPage has loaded.
  /// </summary>
  NetworkFrame.RaidResultMsg m_club_result = null;
  /// <summary>
  /// Raw sync strings that arrived while no InputDriver was bound. ParsSyncMsg adds them here and
  /// ExculeRecordInfo replays them oldest first.
  /// </summary>
  private Queue<string> m_record_msg = new Queue<string>();
  /// <summary>
  /// Callback from the last reconnect call. It is told true or false when the reconnect succeeds or
  /// fails, and it is not reset after use, so a later failure reaches the same callback again.
  /// </summary>
  RecResultDel m_rec_del = null;
  //失败发送和接受对
  private int m_fail_num = 0;
  /// <summary>
  /// Room kind for the current battle. JoinFightRoom sets it from RoomPage.GetRtByFt and
  /// RecJoinFight sets it from its argument. ProcessDel reads it to choose the result request, and
  /// FightMotifierDel reads it to split teams and pick the scene.
  /// </summary>
  private RoomType m_room_type = 0;
  /// <summary>
  /// Battle server address and room id from the last join. QuickRecJoinFight reconnects with them
  /// and SaveRecInfo stores them for a later session.
  /// </summary>
  private string m_fight_url;
  private string m_fight_port;
  private string m_fight_room_id;
  /// <summary>
  /// Last command string passed to either send method.
  /// </summary>
  private string m_req_msg;
  /// <summary>
  /// Receives parsed drive messages. While it is null, ParsSyncMsg buffers incoming strings instead
  /// of parsing them.
  /// </summary>
  private InputDriver m_input_driver;
  /// <summary>
  /// Number of commands sent since the last join or ClearSync; each queue entry records the current
  /// value as its gid. m_rec_num counts sync replies over the same span.
  /// </summary>
  private int m_send_num = 0;
  private int m_rec_num = 0;
  /// <summary>
  /// Result data built by the report response handlers and read by the matching page-load
  /// callbacks. Each one must be filled before its page finishes loading.
  /// </summary>
  private ClubPointResultInfo m_clubPointResultInfo;
  private JjcResultInfo m_jjc_result_info;
  private ZcResultInfo m_zc_result_info;
  private SinPveResultInfo m_sin_pve_result_info;
  /// <summary>
  /// Seconds left until Update saves to disk again. A value of zero or less means no save is
  /// pending; -1 is the idle value.
  /// </summary>
  float m_rec_tick = -1;
  #endregion

  #region 获取
  public InputDriver GetDriver()
  {
    return m_input_driver;
  }
  #endregion

  #region 初始化
  /// <summary>
  /// Instance cached by GetSingle after its first lookup.
  /// </summary>
  static OnlineMgr _single = null;
  // Use this for initialization
  void Start()
  {
    // Every handler receives the reply status and the payload bytes; the handlers deserialize the
    // payload only for the statuses that carry data.
    SockertMgr.GetSingle().Reg(SocketMsgType.SINGLE_QUEUE_RESP, StartSingleQueueDel);
    SockertMgr.GetSingle().Reg(SocketMsgType.SINGLE_QUIT_RESP, SingleQuitQueDel);

    SockertMgr.GetSingle().Reg(SocketMsgType.JOIN_ROOM_RESP, JoinRoomDel);
    SockertMgr.GetSingle().Reg(SocketMsgType.ROOM_NOTIFIER_RESP, ModifyRoomDel);

    SockertMgr.GetSingle().Reg(SocketMsgType.START_QUEUE_RESP, StartQueueDel);
    SockertMgr.GetSingle().Reg(SocketMsgType.QUIT_QUEUE_RESP, QuitQueDel);

    SockertMgr.GetSingle().Reg(SocketMsgType.KICK_ROOM_RESP, KickRoomDel);

    SockertMgr.GetSingle().Reg(SocketMsgType.JOIN_FIGHT_RESP, JoinFightDel);
    SockertMgr.GetSingle().Reg(SocketMsgType.RECONNECT_FIGHT_RESP, ReconnectFightDel);
    // Replies to normal and main-channel sync requests share SysFightDel. A failure of either kind
    // therefore dequeues from the same m_sync_info_que.
    SockertMgr.GetSingle().Reg(SocketMsgType.SYS_FIGHT_RESP, SysFightDel);
    SockertMgr.GetSingle().Reg(SocketMsgType.SYS_MAIN_FIGHT_RESP, SysFightDel);
    SockertMgr.GetSingle().Reg(SocketMsgType.FIGHT_MOTIFIER_RESP, FightMotifierDel);
    SockertMgr.GetSingle().Reg(SocketMsgType.PROCESS_FIGHT_RESP, ProcessDel);
    SockertMgr.GetSingle().Reg(SocketMsgType.READY_FIGHT_RESP, ReadyDel);
    SockertMgr.GetSingle().Reg(SocketMsgType.SAVE_FIGHT_RESP, SaveDel);
    SockertMgr.GetSingle().Reg(SocketMsgType.LOAD_FIGHT_RESP, LoadDel);
  }
  /// <summary>
  /// Status 1 tells the open RoomPage that the kick finished. Any other status only shows an error
  /// popup.
  /// </summary>
  private void KickRoomDel(int status, byte[] _ms)
  {
    if (status == 1)
    {
      Single<UIHandler>.Instance.GetPage("RoomPage").GetComponent<RoomPage>().KickFinish();
    }
    else
    {
      Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("OpError"));
    }
  }
  /// <summary>
  /// Status 0 aborts the queue: it hides CuoHePage, shows an error, closes the socket and returns
  /// to MainPage. Status 2 opens CuoHePage with SetInfo(true). Status 1 and any unknown status
  /// change nothing.
  /// </summary>
  private void StartQueueDel(int status, byte[] _ms)
  {
    Debug.Log("statrt que resp status:" + status);
    switch (status)
    {
      case 0:
        Single<UIHandler>.Instance.HidePage("CuoHePage");
        Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("OpError"));
        SockertMgr.GetSingle().Close();
        Single<UIHandler>.Instance.ShowPage("MainPage");
        break;
      case 1:
        break;
      case 2:
        Single<UIHandler>.Instance.ShowPage("CuoHePage");
        Single<UIHandler>.Instance.GetPage("CuoHePage").GetComponent <CuoHePage>().SetInfo(true);
        break;
      default:
        break;
    }
  }
  /// <summary>
  /// Status 1 returns to the previous page; unlike SingleQuitQueDel, this handler leaves the socket
  /// open. Any other status shows an error.
  /// </summary>
  private void QuitQueDel(int status, byte[] _ms)
  {
    if (status == 1)
    {
      Single<UIHandler>.Instance.ShowLastPage();
    }
    else
    {
      Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("OpError"));      
    }
  }
  /// <summary>
  /// On status 1 the socket is closed before the previous page is shown, so leaving the single
  /// queue also ends its connection.
  /// </summary>
  private void SingleQuitQueDel(int status, byte[] _ms)
  {
    if (status == 1)
    {
      SockertMgr.GetSingle().Close();
      Single<UIHandler>.Instance.ShowLastPage();
    }
    else
    {
      Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("OpError"));
    }
  }
  /// <summary>
  /// Only status 2 opens CuoHePage, and CuoHePageDel sets the page up once it has loaded. Status 0
  /// shows an error; other statuses are ignored.
  /// </summary>
  private void StartSingleQueueDel(int status, byte[] _ms)
  {
    switch (status)
    {
      case 0:
        Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("OpError"));
        break;
      case 1:
        break;
      case 2:
        Debug.Log(Time.time + " Show CuoHePage");
        Single<UIHandler>.Instance.ShowPage("CuoHePage", CuoHePageDel);
        break;
      default:
        break;
    }
  }
  /// <summary>
  /// Statuses 1 and 2 both carry a room. Status 1 updates the RoomPage that is already open,
  /// passing true. Status 2 opens RoomPage and fills it from the load callback. Both store the room
  /// id and send a group join for it on the room channel. Statuses 3, 4 and 5 show a popup; only
  /// when RoomPage is the current page do they also close the socket and return to MainPage.
  /// </summary>
  private void JoinRoomDel(int status, byte[] _ms)
  {
    Debug.Log("=====JoinRoomStatus:" + status);
    switch (status)
    {
      case 0:
        Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("RoomError"));
        break;
      case 1:
        MemoryStream ms0 = new MemoryStream(_ms);
        ElnoDor.Message_JOIN_ROOM_RESP resp0 = ProtobufUtility.Deserialize<ElnoDor.Message_JOIN_ROOM_RESP>(ms0) as ElnoDor.Message_JOIN_ROOM_RESP; 
        Debug.Log("RoomStatus:创建成功");
        Single<UIHandler>.Instance.GetPage("RoomPage").GetComponent<RoomPage>().JoinRoom(resp0.room, true);
        // RoomID is read again by ModifyRoomDel statuses 4 and 5 to leave the same message group.
        Single<FightState>.Instance.RoomID = resp0.room.roomid;
        McMsgGroup _mg_msg = new McMsgGroup();
        _mg_msg.type = "group";
        _mg_msg.id = resp0.room.roomid + "";
        _mg_msg.act = "join";
        MessageCenter.GetSingle().SendMsg("room", _mg_msg);
        break;
      case 2:
        Debug.Log("RoomStatus:加入成功");
        ElnoDor.Message_JOIN_ROOM_RESP _join_resp = ProtobufUtility.Deserialize<ElnoDor.Message_JOIN_ROOM_RESP>(new MemoryStream(_ms)) as ElnoDor.Message_JOIN_ROOM_RESP; 
        // Here RoomPage is filled inside its load callback, so JoinRoom runs on the page object
        // that ShowPage hands back, not on one fetched with GetPage.
        Single<UIHandler>.Instance.ShowPage("RoomPage", delegate(GameObject go)
        {
          go.GetComponent<RoomPage>().JoinRoom(_join_resp.room);
          return;
        });
        Single<FightState>.Instance.RoomID = _join_resp.room.roomid;
        McMsgGroup _mg_join_msg = new McMsgGroup();
        _mg_join_msg.type = "group";
        _mg_join_msg.id = _join_resp.room.roomid + "";
        _mg_join_msg.act = "join";
        MessageCenter.GetSingle().SendMsg("room", _mg_join_msg);
        break;
      case 3:
        Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("RoomFight"));
        if (Single<UIHandler>.Instance.CurrentPageName == "RoomPage")
        {
          SockertMgr.GetSingle().Close();
          Single<UIHandler>.Instance.ShowPage("MainPage");
        }
        break;
      case 4:
        Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("RoomFull"));
        if (Single<UIHandler>.Instance.CurrentPageName == "RoomPage")
        {
          SockertMgr.GetSingle().Close();
          Single<UIHandler>.Instance.ShowPage("MainPage");
        }
        break;
      case 5:
        Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("RoomOut"));
        // The team board mask is added even when RoomPage is not the current page.
        Single<TeamBoardMgr>.Instance.AddMask();
        if (Single<UIHandler>.Instance.CurrentPageName == "RoomPage")
        {
          SockertMgr.GetSingle().Close();
          Single<UIHandler>.Instance.ShowPage("MainPage");
        }
        break;
      default:
        break;

    }
  }
  /// <summary>
  /// Status 0 is a room error: it shows the server's error text if there is one, otherwise a
  /// generic message, then closes the socket. Status 1 is a state change. Status 2 means a fight
  /// was found and starts the battle server connection. Statuses 4 and 5 mean this player was
  /// removed: the handler leaves the room group, closes the socket and shows a notice.
  /// </summary>
  private void ModifyRoomDel(int status, byte[] _ms)
  {
    Debug.Log("RoomModifyState:" + status);
    switch (status)
    {
      case 0:
        Single<UIHandler>.Instance.HidePage("CuoHePage");
        MemoryStream ms0 = new MemoryStream(_ms);
        ElnoDor.Message_ROOM_NOTIFIER_RESP resp0 = ProtobufUtility.Deserialize<ElnoDor.Message_ROOM_NOTIFIER_RESP>(ms0) as ElnoDor.Message_ROOM_NOTIFIER_RESP;
        if (!string.IsNullOrEmpty(resp0.err))
        {
          Single<UIHandler>.Instance.ShowPopView(Single<GameInfo>.Instance.ConvertError(resp0.err));
        }
        else
        {
          Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("RoomError"));
        }
        SockertMgr.GetSingle().Close();
        Single<UIHandler>.Instance.ShowPage("MainPage");
        break;
      case 1:
        MemoryStream ms1 = new MemoryStream(_ms);
        ElnoDor.Message_ROOM_NOTIFIER_RESP resp1 = ProtobufUtility.Deserialize<ElnoDor.Message_ROOM_NOTIFIER_RESP>(ms1) as ElnoDor.Message_ROOM_NOTIFIER_RESP;
        Debug.Log("room state:" + resp1.room.status);
        if (resp1.room.status == RoomState.ROOM_STATE_WAIT)
        {
          // A WAIT state while CuoHePage is showing returns to the previous page, then checks
          // whether teammates have left.
          if (Single<UIHandler>.Instance.GetCurrentPageInfo().name == "CuoHePage")
          {
            Single<UIHandler>.Instance.ShowLastPage();
            //判断是否是被踢出房间
            if (Single<FightState>.Instance.RoomPlayerList.Count != resp1.room.players.Count)
            {
              // This check runs only when the stored player count differs from the room's count.
              // Every stored name missing from the new player list gets its own popup. For
              // example, stored [A, B, C] against a room of [A, C] shows one notice naming B.
              List<string> nameList = new List<string>();
              for (int i = 0; i < resp1.room.players.Count; i++)
              {
                nameList.Add(resp1.room.players[i].name);
              }
              for (int i = 0; i < Single<FightState>.Instance.RoomPlayerList.Count;i++ )
              {
                if (!nameList.Contains(Single<FightState>.Instance.RoomPlayerList[i]))
                {
                  Single<UIHandler>.Instance.ShowPopView(string.Format(StaticDataMgr.GetStr("TeammateErrOut"), Single<FightState>.Instance.RoomPlayerList[i]));
                }
              }
            }
            
          }
        }
        else if (resp1.room.status == RoomState.ROOM_STATE_MATCHING)//匹配状态,取消匹配按钮
        {
          // In MATCHING state CuoHePage is shown with SetInfo(true), whatever the queue type.
          Single<UIHandler>.Instance.ShowPage("CuoHePage");
          if (Single<FightState>.Instance.QueType == QueueType.NORMAL)
          {
            Single<UIHandler>.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
          }
          else
          {
            Single<UIHandler>.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
          }
        }
        else if (resp1.room.status == RoomState.ROOM_STATE_COMPLETE) 
        {
          // CuoHePage may not be loaded in COMPLETE state, so both the page and its component are
          // null-checked before Suc is called.
          GameObject _go = Single<UIHandler>.Instance.GetPage("CuoHePage");
          if (_go != null)
          {
            CuoHePage page = _go.GetComponent<CuoHePage>();
            if (page != null)
            {
              page.Suc();
            }
          }
        }
        // Whatever the room state, an open RoomPage is refreshed with the new room data.
        if (Single<UIHandler>.Instance.GetPage("RoomPage") != null)
        {
          Single<UIHandler>.Instance.GetPage("RoomPage").GetComponent<RoomPage>().JoinRoom(resp1.room);
        }
        break;
      case 2:
        MemoryStream _m_ms = new MemoryStream(_ms);
        ElnoDor.Message_ROOM_NOTIFIER_RESP resp2 = ProtobufUtility.Deserialize<ElnoDor.Message_ROOM_NOTIFIER_RESP>(_m_ms) as ElnoDor.Message_ROOM_NOTIFIER_RESP;
        // The stage id and fight id are stored before JoinFightRoom is called. That call saves
        // reconnect info right away, and for UNDER fights SaveRecInfo looks up the raid by
        // current_under_id.
        Single<UnderState>.Instance.current_under_id = (int)resp2.room.gkid;
        Single<FightState>.Instance.FightRoomID = resp2.fightid;
        // robot is a dash-separated list, and its entry count becomes AiPlayerNum; two entries
        // joined by a dash give 2. An empty value leaves AiPlayerNum unchanged.
        if (!string.IsNullOrEmpty(resp2.robot))
        {
          string[] _d_str0 = resp2.robot.Split('-');
          Single<FightState>.Instance.AiPlayerNum = _d_str0.Length;
        }
        OnlineMgr.GetSingle().JoinFightRoom(resp2.fightid, resp2.fhost, resp2.fport);
        Single<UIHandler>.Instance.ShowPage("CuoHePage");
        Single<UIHandler>.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
        // Only the NORMAL queue type tells RoomPage that the fight join succeeded.
        if (Single<FightState>.Instance.QueType == QueueType.NORMAL)
        {
          Single<UIHandler>.Instance.GetPage("RoomPage").GetComponent<RoomPage>().JoinFightSuc();
        }
        break;
      case 4://被踢
        // Leaves the message group under the stored RoomID before returning to MainPage and
        // closing the socket.
        McMsgGroup _kick_room_msg = new McMsgGroup();
        _kick_room_msg.type = "group";
        _kick_room_msg.id = Single<FightState>.Instance.RoomID + "";
        _kick_room_msg.act = "leave";
        MessageCenter.GetSingle().SendMsg("room", _kick_room_msg);

        Single<UIHandler>.Instance.ShowPage("MainPage");
        SockertMgr.GetSingle().Close();
        Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("UnderBeOutTip"));
        break;
      case 5://匹配到该房间不是自己的房间
        McMsgGroup _kick_room_msg1 = new McMsgGroup();
        _kick_room_msg1.type = "group";
        _kick_room_msg1.id = Single<FightState>.Instance.RoomID + "";
        _kick_room_msg1.act = "leave";
        MessageCenter.GetSingle().SendMsg("room", _kick_room_msg1);

        Single<UIHandler>.Instance.ShowPage("MainPage");
        SockertMgr.GetSingle().Close();
        Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("BeSysOutTip"));
        // A room master also loses the master flag, and the team board entry for the room is
        // deleted.
        if (Single<FightState>.Instance.IsRoomMaster == true)
        {
          Single<FightState>.Instance.IsRoomMaster = false;
          Single<TeamBoardMgr>.Instance.DeleteRoom();
        }
        break;
    }
  }
  #endregion


  #region 匹配胜利界面加载回调
  /// <summary>
  /// Load callback for CuoHePage when it is opened by StartSingleQueueDel. For the fight types
  /// listed it calls SetInfo(true); any other fight type leaves the page as it loaded.
  /// </summary>
  private void CuoHePageDel(GameObject _go)
  {
    switch (Single<FightState>.Instance.currentFightType)
    {
      case FightType.ARENA: 
      case FightType.ARENA_ROBOT: 
      case FightType.CLUB_POINT:
        Single<UIHandler>.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
        break;
      case FightType.ARENA3:
        Single<UIHandler>.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
        break;
      case FightType.UNDER:
        if (Single<FightState>.Instance.QueType == QueueType.NORMAL)
        {
          Single<UIHandler>.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
        }
        else
        {
          Single<UIHandler>.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
        }
        break;
      case FightType.ZHANCHANG:
        Single<UIHandler>.Instance.GetPage("CuoHePage").GetComponent<CuoHePage>().SetInfo(true);
        break;
    }
  }
  #endregion

  #region 战斗控制生命流程
  /// <summary>
  /// Searches the scene for an OnlineMgr on first use and caches the result. If none exists it
  /// returns null, and it searches again on the next call.
  /// </summary>
  public static OnlineMgr GetSingle()
  {
    if (_single == null)
    {
    	_single = GameObject.FindObjectOfType<OnlineMgr>();
    }
    return _single;
  }

  // Update is called once per frame
  void Update()
  {
    // m_rec_tick counts down only during a fight that needs the socket. When it crosses zero it is
    // set to -1 and HosDiskSaver saves once; only another SaveRecInfo call restarts the countdown.
    // For example, after SaveRecInfo sets the tick to 300, the save comes after about 300 seconds
    // of such frames.
    if(Single<FightState>.Instance.InFight)
    {
      if (Single<FightState>.Instance.NeedSocket())
      {
        if (m_rec_tick > 0)
        {
          m_rec_tick -= Time.deltaTime;
          if (m_rec_tick <= 0)
          {
            m_rec_tick = -1;
            HosDiskSaver.GetSingle().Save();
          }
        }
      }
    }
  }

  /// <summary>
  /// Binding a driver here does not replay buffered messages; ExculeRecordInfo binds the driver and
  /// replays them in one step.
  /// </summary>
  public void BoundInputDriver(InputDriver _id)
  {
    m_input_driver = _id;
  }
  /// <summary>
  /// Result callback for TryConnect in JoinFightRoom and QuickRecJoinFight. On success it sends the
  /// fight room id and the current user id: as RECONNECT_FIGHT_REQ plus a group join when either
  /// reconnect flag is set, otherwise as JOIN_FIGHT_REQ. On failure, ReconnectFail clears saved
  /// data only for a full reconnect. The reconnect callback hears false for either kind of
  /// reconnect.
  /// </summary>
  private void ConnectDel(bool _suc)
  {
    Debug.Log("ConnectDel" + _suc);
    if (_suc)
    {
      Message_JOIN_FIGHT_REQ _req = new Message_JOIN_FIGHT_REQ();
      Debug.Log("room id:" + m_fight_room_id);
      _req.roomid = m_fight_room_id;
      _req.player = new Player();
      _req.player.playerid = Single<SelectServerState>.Instance.CurUID;
      if (Single<FightState>.Instance.NeedReconnect || Single<FightState>.Instance.NeedQuickReconnect)
      {
        // The group join is sent only for reconnects because JoinFightRoom already sends it on a
        // first join.
        SockertMgr.GetSingle().Send(SocketMsgType.RECONNECT_FIGHT_REQ, _req);
        McMsgGroup _mg_msg = new McMsgGroup();
        _mg_msg.type = "group";
        _mg_msg.id = m_fight_room_id;
        _mg_msg.act = "join";
        MessageCenter.GetSingle().SendMsg("room", _mg_msg);
      }
      else
      {
        SockertMgr.GetSingle().Send(SocketMsgType.JOIN_FIGHT_REQ, _req);
      }
    }
    else
    {
      bool _was_rec = Single<FightState>.Instance.NeedReconnect || Single<FightState>.Instance.NeedQuickReconnect;
      ReconnectFail();
      if (_was_rec)
      {
        if (m_rec_del != null)
          m_rec_del(false);
      }
    }
  }
  #endregion

  #region 网络请求
  /// <summary>
  /// Handles the club raid report response. It keeps the raid result and builds the result info,
  /// both of which ClubFubenResultDel reads after WorldBossResultPage loads. The stage name is
  /// looked up by fubenState.gkid, and the result shows no box and no star.
  /// </summary>
  private void OnClubFubenResponse(uint id, object msg)
  {
    NetworkFrame.RaidResultMsg _root = msg as NetworkFrame.RaidResultMsg;
    m_club_result = _root;
    m_sin_pve_result_info = RaGameOver.BuildWorldBossResultInfo(_root, (bool)Single<FightState>.Instance.WinTeam);
    m_sin_pve_result_info.has_box = false;
    m_sin_pve_result_info.stage_name = StaticDatar.G.m_clubRaidStage_dic[Single<UnionInfo>.Instance.fubenState.gkid].name;
    m_sin_pve_result_info.has_star = false;
    Single<UIHandler>.Instance.ShowDirectionalPage("WorldBossResultPage", ClubFubenResultDel);
  }
  /// <summary>
  /// Runs after WorldBossResultPage loads. It fills the page, passes the stored raid result to
  /// UnionInfo, removes RoomPage and ZuDuiPage from the page stack, shows the end state and
  /// restores normal time scale.
  /// </summary>
  private void ClubFubenResultDel(GameObject _go)
  {
    _go.GetComponent<WorldBossResultPage>().SetInfo(m_sin_pve_result_info);

  	Single<UnionInfo>.Instance.ClubCopyFightOver(m_club_result, true);
    Single<UIHandler>.Instance.RemovePageInStack("RoomPage");
    Single<UIHandler>.Instance.RemovePageInStack("ZuDuiPage");
    God.GetSingle().GetEngine().Clienter.OverShow(true);
    Time.timeScale = 1f;
  }
  /// <summary>
  /// Team entries follow the battlefield's left and right sides, and self marks which one belongs
  /// to the player. Left wins ties, so a score of 10 to 10 marks left as winner. MyIsWin was
  /// already set in ProcessDel and chooses between the win and lose pages.
  /// </summary>
  private void OnZhanChangResponse(uint id, object msg)
  {
    NetworkFrame.ZhanChangReportRoot _root = msg as NetworkFrame.ZhanChangReportRoot;
    m_zc_result_info = new ZcResultInfo();
    m_zc_result_info.left_team = new ZcResultTeamInfo();
    m_zc_result_info.left_team.self = Single<FightState>.Instance.MyTeam;
    m_zc_result_info.left_team.score = Single<ZhanChangState>.Instance.left_score;
    m_zc_result_info.left_team.win = Single<ZhanChangState>.Instance.left_score >= Single<ZhanChangState>.Instance.right_score;
    m_zc_result_info.right_team = new ZcResultTeamInfo();
    m_zc_result_info.right_team.self = !Single<FightState>.Instance.MyTeam;
    m_zc_result_info.right_team.score = Single<ZhanChangState>.Instance.right_score;
    m_zc_result_info.right_team.win = !m_zc_result_info.left_team.win;
    Debug.Log("OnZhanChangResponse");
    m_zc_result_info.item = GameInfo.SyncUserDataAndGetResult(_root.cache, false, false, true);
    // data is cast to ObscuredInt so that day_honor keeps its Anti-Cheat Toolkit obscured type.
    Single<ZhanChangState>.Instance.day_honor += (ObscuredInt)_root.data;
    Single<FightState>.Instance.ClientEngine.SetGameOver(Single<FightState>.Instance.MyIsWin);
    if (Single<FightState>.Instance.MyIsWin)
    {
      Single<UIHandler>.Instance.ShowPage("ZcWinPage", ZcPageLoadDel);
    }
    else
    {
      Single<UIHandler>.Instance.ShowPage("ZcLosePage", ZcPageLoadDel);
    }
  }
  /// <summary>
  /// Builds one line per player for team[0] and team[1]. Details come from PlayerBankDic, which
  /// FightMotifierDel filled, and uids not found there get a fixed name. change is result minus
  /// rate; for example, rate 1200 and result 1215 give change 15 and score 1200.
  /// </summary>
  private void OnClubPointReportResponse(uint id, object msg)
  {
    NetworkFrame.ClubPointMsgReportRoot _root = msg as NetworkFrame.ClubPointMsgReportRoot;
    m_clubPointResultInfo = new ClubPointResultInfo();
    m_clubPointResultInfo.item_list = GameInfo.SyncUserDataAndGetResult(_root.cache, false, false, true);
    m_clubPointResultInfo.left_hero_list = new List<ArenaOverLineInfo>();
    for (int i = 0; i < _root.data.team[0].Count; i++)
    {
      NetworkFrame.ArenaMsgReportPlayer _ms_player = _root.data.team[0][i];
      ArenaOverLineInfo _info = new ArenaOverLineInfo();
      if (Single<FightState>.Instance.PlayerBankDic.ContainsKey(_ms_player.uid))
      {
        _info.name = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.name;
        _info.level = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.lv;
        _info.zhiye = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.zhiye;
        _info.info = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.club;
        if (Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin != null && Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin.Count > 0)
        {
          _info.head_frame = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin[0];
        }
      }
      else
      {
        _info.name = "Rimo";
      }
      _info.change = _ms_player.result - _ms_player.rate;
      _info.score = _ms_player.rate;
      // kill is set to 1 only for a positive change.
      if (_info.change > 0)
      {
      	_info.kill = 1;
      }
      m_clubPointResultInfo.left_hero_list.Add(_info);
    }
    m_clubPointResultInfo.right_hero_list = new List<ArenaOverLineInfo>();
    for (int i = 0; i < _root.data.team[1].Count; i++)
    {
      NetworkFrame.ArenaMsgReportPlayer _ms_player = _root.data.team[1][i];
      ArenaOverLineInfo _info = new ArenaOverLineInfo();
      if (Single<FightState>.Instance.PlayerBankDic.ContainsKey(_ms_player.uid))
      {
        _info.name = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.name;
        _info.level = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.lv;
        _info.zhiye = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.zhiye;
        _info.info = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.club;
        if (Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin != null && Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin.Count > 0)
        {
          _info.head_frame = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin[0];
        }
      }
      else
      {
        _info.name = "Rimo";
      }
      Debug.Log("Team1:" + _info.name + " rate:" + _ms_player.rate + " change:" + (_ms_player.result - _ms_player.rate));
      // This is the same rule as the left list written the other way round: kill ends at 1 only
      // for a positive change.
      _info.kill = 1;
      _info.change = _ms_player.result - _ms_player.rate;
      _info.score = _ms_player.rate;
      if (_info.change <= 0)
      {
        _info.kill = 0;
      }
      m_clubPointResultInfo.right_hero_list.Add(_info);
    }

    bool _win = false;
    int _score = 0;
    int _change = 0;
    int _cur_score = 0;
    // The player's own line is found by matching the display name. The win comes from stat: 0
    // means the left team won and 1 the right, so a player on the right wins only when stat is 1.
    for (int i = 0; i < m_clubPointResultInfo.left_hero_list.Count; i++)
    {
      Debug.Log("name:" + m_clubPointResultInfo.left_hero_list[i].name);
      if (m_clubPointResultInfo.left_hero_list[i].name == GameInfo.UserInfo.Name)
      {
        _score = m_clubPointResultInfo.left_hero_list[i].score;
        _change = m_clubPointResultInfo.left_hero_list[i].change;
        m_clubPointResultInfo.score = _score;
        m_clubPointResultInfo.change = _change;
        Debug.Log("m_jjc_result_info.left_hero_list[i].change:" + m_clubPointResultInfo.left_hero_list[i].change);
        if (_root.data.stat == 0)
        {
          _win = true;
        }
        m_clubPointResultInfo.self_team = true;
        _cur_score = _score + _change;
      }
    }
    for (int i = 0; i < m_clubPointResultInfo.right_hero_list.Count; i++)
    {
      Debug.Log("name:" + m_clubPointResultInfo.right_hero_list[i].name);
      if (m_clubPointResultInfo.right_hero_list[i].name == GameInfo.UserInfo.Name)
      {
        _score = m_clubPointResultInfo.right_hero_list[i].score;
        _change = m_clubPointResultInfo.right_hero_list[i].change;
        m_clubPointResultInfo.score = _score;
        m_clubPointResultInfo.change = _change;
        if (_root.data.stat == 1)
        {
          _win = true;
        }
        m_clubPointResultInfo.self_team = false;
        _cur_score = _score + _change;
      }
    }

    Single<FightState>.Instance.MyIsWin = _win;
    Single<FightState>.Instance.ClientEngine.SetGameOver(_win);
    // Only the first line of each team carries the team's win flag, taken from stat.
    if (_root.data.stat == 0)//left win
    {
      m_clubPointResultInfo.left_hero_list[0].win = true;
      m_clubPointResultInfo.right_hero_list[0].win = false;
    }
    else
    {
      m_clubPointResultInfo.left_hero_list[0].win = false;
      m_clubPointResultInfo.right_hero_list[0].win = true;
    }
    // streak counts consecutive wins: it goes up by one on a win and back to 0 on a loss.
    if (_win)
    {
      Single<UnionInfo>.Instance.clubPointData.data.streak++;
      Single<UIHandler>.Instance.ShowPage("ClubPointWinPage", ClubPointPageLoadDel);
    }
    else
    {
      Single<UnionInfo>.Instance.clubPointData.data.streak = 0;
      Single<UIHandler>.Instance.ShowPage("ClubPointLosePage", ClubPointPageLoadDel);
    }
    // Restores normal speed after the battle's end state.
    Time.timeScale = 1f;
  }
  /// <summary>
  /// Builds player lines as OnClubPointReportResponse does, but each line shows the server name
  /// (sname) instead of the club. The win comes from the player's own change being positive, not
  /// from a stat field, so a change of 0 counts as a loss.
  /// </summary>
  private void OnArenaReportResponse(uint id, object msg)
  {
    NetworkFrame.ArenaMsgReportRoot _root = msg as NetworkFrame.ArenaMsgReportRoot;
    m_jjc_result_info = new JjcResultInfo();
    GameInfo.SyncUserDataAndGetResult(_root.cache, false, false, true);
    m_jjc_result_info.left_hero_list = new List<ArenaOverLineInfo>();
    for (int i = 0; i < _root.data.team[0].Count; i++)
    {
      NetworkFrame.ArenaMsgReportPlayer _ms_player = _root.data.team[0][i];
      ArenaOverLineInfo _info = new ArenaOverLineInfo();
      if (Single<FightState>.Instance.PlayerBankDic.ContainsKey(_ms_player.uid))
      {
    	   _info.name = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.name;
       	  _info.level = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.lv;
        _info.zhiye = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.zhiye;
        _info.info = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].sname;
        if (Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin != null && Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin.Count > 0)
        {
          _info.head_frame = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin[0];
        }
      }
      else
      {
        _info.name = "Rimo";
      }
      _info.change = _ms_player.result - _ms_player.rate;
      _info.score = _ms_player.rate;
      if (_info.change > 0)
      {
      	_info.kill = 1;
      }
      m_jjc_result_info.left_hero_list.Add(_info);
    }
    m_jjc_result_info.right_hero_list = new List<ArenaOverLineInfo>();
    for (int i = 0; i < _root.data.team[1].Count; i++)
    {
      NetworkFrame.ArenaMsgReportPlayer _ms_player = _root.data.team[1][i];
      ArenaOverLineInfo _info = new ArenaOverLineInfo();
      if (Single<FightState>.Instance.PlayerBankDic.ContainsKey(_ms_player.uid))
      {
        _info.name = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.name;
        _info.level = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.lv;
        _info.zhiye = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.zhiye;
        _info.info = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].sname;
        if (Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin != null && Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin.Count > 0)
        {
          _info.head_frame = Single<FightState>.Instance.PlayerBankDic[_ms_player.uid].base_info.skin[0];
        }
      }
      else
      {
        _info.name = "Rimo";
      }
      Debug.Log("Team1:" + _info.name + " rate:" + _ms_player.rate + " change:" + (_ms_player.result - _ms_player.rate));
      _info.kill = 1;
      _info.change = _ms_player.result - _ms_player.rate;
      _info.score = _ms_player.rate;
      if (_info.change <= 0)
      {
      	_info.kill = 0;
      }
      m_jjc_result_info.right_hero_list.Add(_info);
    }
    
    bool _win = false;
    int _score = 0;
    int _change = 0;
    int _cur_score = 0;
    for (int i = 0; i < m_jjc_result_info.left_hero_list.Count; i++)
    {
      if (m_jjc_result_info.left_hero_list[i].name == GameInfo.UserInfo.Name)
      {
        _score = m_jjc_result_info.left_hero_list[i].score;
        _change = m_jjc_result_info.left_hero_list[i].change;
        m_jjc_result_info.score = _score;
        m_jjc_result_info.change = _change;
        if (m_jjc_result_info.left_hero_list[i].change > 0)
        {
          _win = true;
        }
        m_jjc_result_info.self_team = true;
        _cur_score = _score + _change;
      }
    }
    for (int i = 0; i < m_jjc_result_info.right_hero_list.Count; i++)
    {
      if (m_jjc_result_info.right_hero_list[i].name == GameInfo.UserInfo.Name)
      {
        _score = m_jjc_result_info.right_hero_list[i].score;
        _change = m_jjc_result_info.right_hero_list[i].change;
        m_jjc_result_info.score = _score;
        m_jjc_result_info.change = _change;
        if (m_jjc_result_info.right_hero_list[i].change > 0)
        {
          _win = true;
        }
        m_jjc_result_info.self_team = false;
        _cur_score = _score + _change;
      }
    }

    Single<FightState>.Instance.MyIsWin = _win;
    Single<FightState>.Instance.ClientEngine.SetGameOver(_win);

    // The player's new score, rate plus change (for example 1200 + 15 = 1215), is written to
    // achievement type 3201 for ARENA and 3202 for ARENA3. Other fight types open no result page
    // here.
    if (Single<FightState>.Instance.currentFightType == FightType.ARENA)
    {
      Single<AchievementData>.Instance.WriteAchieveByType(3201, _cur_score);
      if (_win)
      {
        Single<UIHandler>.Instance.ShowPage("JjcWinPage", JjcPageLoadDel);
      }
      else
      {
        Single<UIHandler>.Instance.ShowPage("JjcLosePage", JjcPageLoadDel);
      }
    }
    else if (Single<FightState>.Instance.currentFightType == FightType.ARENA3)
    {
      Single<AchievementData>.Instance.WriteAchieveByType(3202, _cur_score);
      if (_win)
      {
        Single<UIHandler>.Instance.ShowPage("Jjc3WinPage", Jjc3PageLoadDel);
      }
      else
      {
        Single<UIHandler>.Instance.ShowPage("Jjc3LosePage", Jjc3PageLoadDel);
      }
    }
    // Each win reads the count for achievement type 3205 and writes it back plus one.
    if (Single<FightState>.Instance.MyIsWin)
    {
      int _cur_c = (int)Single<AchievementData>.Instance.GetNumByAchieveType(3205) + 1;
      Debug.Log("Count:" + _cur_c);
      Single<AchievementData>.Instance.WriteAchieveByType(3205, _cur_c);
    }

    // Activity and task counters go up by one for every arena report, win or lose.
    Single<ActivityData>.Instance.AddActivityDataByType(10, 1);
    Single<ActivityData>.Instance.AddTaskDataByType(113, 1);
    Time.timeScale = 1f;
  }
  /// <summary>
  /// Load callback for the three-player arena pages. MyIsWin must not change between ShowPage and
  /// this callback, because it decides which page component is fetched. The client engine then
  /// shows the end state and the matching sound plays.
  /// </summary>
  private void Jjc3PageLoadDel(GameObject _go)
  {
    if (Single<FightState>.Instance.MyIsWin)
    {
      _go.GetComponent<Jjc3WinPage>().SetInfo(m_jjc_result_info);
    }
    else
    {
      _go.GetComponent<Jjc3LosePage>().SetInfo(m_jjc_result_info);
    }
    God.GetSingle().GetEngine().Clienter.OverShow(Single<FightState>.Instance.MyIsWin);
    if (Single<FightState>.Instance.MyIsWin)
    {
      SoundMgr.GetSingle().play_se("battle_win");
    }
    else
    {
      SoundMgr.GetSingle().play_se("battle_lose");
    }
  }
  /// <summary>
  /// Fills the battlefield win or lose page with the result that OnZhanChangResponse built, using
  /// the same MyIsWin branch that chose the page.
  /// </summary>
  private void ZcPageLoadDel(GameObject _go)
  {
    if (Single<FightState>.Instance.MyIsWin)
    {
      _go.GetComponent<ZcWinPage>().SetInfo(m_zc_result_info);
    }
    else
    {
      _go.GetComponent<ZcLosePage>().SetInfo(m_zc_result_info);
    }
    God.GetSingle().GetEngine().Clienter.OverShow(Single<FightState>.Instance.MyIsWin);
    if (Single<FightState>.Instance.MyIsWin)
    {
      SoundMgr.GetSingle().play_se("battle_win");
    }
    else
    {
      SoundMgr.GetSingle().play_se("battle_lose");
    }
  }
  /// <summary>
  /// Fills the club point page with the result that OnClubPointReportResponse built. That handler
  /// set MyIsWin just before showing the page.
  /// </summary>
  private void ClubPointPageLoadDel(GameObject _go)
  {
    if (Single<FightState>.Instance.MyIsWin)
    {
      _go.GetComponent<ClubPointWinPage>().SetInfo(m_clubPointResultInfo);
    }
    else
    {
      _go.GetComponent<ClubPointLosePage>().SetInfo(m_clubPointResultInfo);
    }
    God.GetSingle().GetEngine().Clienter.OverShow(Single<FightState>.Instance.MyIsWin);
    if (Single<FightState>.Instance.MyIsWin)
    {
      SoundMgr.GetSingle().play_se("battle_win");
    }
    else
    {
      SoundMgr.GetSingle().play_se("battle_lose");
    }
  }
  /// <summary>
  /// Fills the single-arena win or lose page from m_jjc_result_info, then shows the end state and
  /// plays the matching sound.
  /// </summary>
  private void JjcPageLoadDel(GameObject _go)
  {
    if (Single<FightState>.Instance.MyIsWin)
    {
      _go.GetComponent<JjcWinPage>().SetInfo(m_jjc_result_info);
    }
    else
    {
      _go.GetComponent<JjcLosePage>().SetInfo(m_jjc_result_info);
    }
    God.GetSingle().GetEngine().Clienter.OverShow(Single<FightState>.Instance.MyIsWin);
    if (Single<FightState>.Instance.MyIsWin)
    {
      SoundMgr.GetSingle().play_se("battle_win");
    }
    else
    {
      SoundMgr.GetSingle().play_se("battle_lose");
    }
  }
  #endregion
  #region 回调，和战斗相关
  /// <summary>
  /// Only logs whether the SAVE_FIGHT reply reported success.
  /// </summary>
  public void SaveDel(int status, byte[] _ms)
  { 
    if(status == 1)
    {
      Debug.Log("Save Finish");
      
    }else{
      Debug.Log("Save Error");
    }
  }
  /// <summary>
  /// A successful LOAD_FIGHT reply carries a fight notifier whose msg is handled like a live sync
  /// string. If no driver is bound yet, that string is buffered.
  /// </summary>
  public void LoadDel(int status, byte[] _ms)
  {
    if (status == 1)
    {
      Debug.Log("Load Finish");
      MemoryStream _m_ms = new MemoryStream(_ms);
      Message_FIGHT_NOTIFIER_RESP _root = ProtobufUtility.Deserialize<Message_FIGHT_NOTIFIER_RESP>(_m_ms) as Message_FIGHT_NOTIFIER_RESP;
      ParsSyncMsg(_root.msg);
    }
    else
    {
      Debug.Log("Load Error");
    } 
  }
  /// <summary>
  /// Latency is taken as half the round trip, with GetFurMsFromMs(0) as the reply time. For
  /// example, if the request carried client time 10000 and the reply is handled at 10120, half_ping
  /// is 60 and the timer syncs to server_time + 60.
  /// </summary>
  public void ReadyDel(int status, byte[] _ms)
  {
    if(status == 1)
    {
      MemoryStream _m_ms = new MemoryStream(_ms);
      Message_READY_FIGHT_RESP _root = ProtobufUtility.Deserialize<Message_READY_FIGHT_RESP>(_m_ms) as Message_READY_FIGHT_RESP;
      //往返时间的一半作为延迟补偿
      double _half_ping = Single<FightServerTimer>.Instance.GetFurMsFromMs(0) - _root.client_time;
      _half_ping *= 0.5;
      Single<FightServerTimer>.Instance.Sync(_root.server_time + _half_ping);
    }
  }
  /// <summary>
  /// Confirm callback for the dialog shown when a battle is found to be over during a reconnect. It
  /// clears NeedReconnect and goes to MainPage.
  /// </summary>
  private void FightOutDel(string _dd)
  {
    Single<FightState>.Instance.NeedReconnect=false;
    NGUIDebug.Log("FightOutDel False");
    
    Single<UIHandler>.Instance.ShowDirectionalPage("MainPage", null);
  }
  /// <summary>
  /// On a successful progress reply the handler branches on m_room_type. During a full reconnect
  /// nothing is posted; a dialog leads to FightOutDel instead. Otherwise it posts the cookie, the
  /// fight room id and a JSON log holding star (1 for a win, 0 for a loss), the used time and the
  /// report. The request id depends on the room type, and its handler builds the result page. UNDER
  /// rooms only mark the boss network ready.
  /// </summary>
  public void ProcessDel(int status, byte[] _ms)
  {
  	Debug.LogWarning(Time.time + "收到战斗进度信息 " + status + " " + m_room_type);
    if (status == 1)
    {
    	switch (m_room_type)
    	{
    	case RoomType.ARENA:
        if (Single<FightState>.Instance.NeedReconnect)
        {
          Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, StaticDataMgr.GetStr("FightOverTip"), FightOutDel);
        }
        else
        {
          NetworkArgument _arg = new NetworkArgument();

          _arg.AddParam("$id", (string)GameInfo.Cookie);
          _arg.AddParam("key", Single<FightState>.Instance.FightRoomID);
          RiskCommitInfo _info = new RiskCommitInfo();
          if (Single<FightState>.Instance.MyIsWin)
          {
            _info.star = 1;
          }
          else
          {
            _info.star = 0;
          }
          _info.time = (int)Single<FightState>.Instance.UsedTime;
          _info.report = Single<FightState>.Instance.FightReport;
          _arg.AddParam("logs", ValneLix.JsonMapper.Instance.ToJson(_info));
          // 311001  JJC
          NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_AREAN_REPORT, _arg, OnArenaReportResponse); 
        }
    		break;
    	case RoomType.CLUB_POINT:
        if (Single<FightState>.Instance.NeedReconnect)
        {
          Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, StaticDataMgr.GetStr("FightOverTip"), FightOutDel);
        }
        else
        {
          NetworkArgument _arg = new NetworkArgument();

          _arg.AddParam("$id", (string)GameInfo.Cookie);
          _arg.AddParam("key", Single<FightState>.Instance.FightRoomID);
          RiskCommitInfo _info = new RiskCommitInfo();
          if (Single<FightState>.Instance.MyIsWin)
          {
            _info.star = 1;
          }
          else
          {
            _info.star = 0;
          }
          _info.time = (int)Single<FightState>.Instance.UsedTime;
          _info.report = Single<FightState>.Instance.FightReport;
          _arg.AddParam("logs", ValneLix.JsonMapper.Instance.ToJson(_info));
          NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_ARENA_REPORT, _arg, OnClubPointReportResponse); 
        }
    		break;
    	case RoomType.ZHANCHANG:
        if (Single<FightState>.Instance.NeedReconnect)
        {
          Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, StaticDataMgr.GetStr("FightOverTip"), FightOutDel);
        }
        else
        {
          // The win is decided before posting because star depends on it. A player on the left
          // team (MyTeam true) wins when left_score >= right_score; a player on the right wins
          // when left_score < right_score. A 10 to 10 tie therefore goes to the left.
          bool _left_team = true;
          if (Single<FightState>.Instance.MyTeam == true)
          {
            if (Single<ZhanChangState>.Instance.left_score >= Single<ZhanChangState>.Instance.right_score)
            {
              _left_team = true;
            }
            else
            {
              _left_team = false;
            }
          }
          else
          {
            if (Single<ZhanChangState>.Instance.left_score < Single<ZhanChangState>.Instance.right_score)
            {
              _left_team = true;
            }
            else
            {
              _left_team = false;
            }
          }
          Single<FightState>.Instance.MyIsWin = _left_team;
          NetworkArgument _arg = new NetworkArgument();

          _arg.AddParam("$id", (string)GameInfo.Cookie);
          _arg.AddParam("key", Single<FightState>.Instance.FightRoomID);

          RiskCommitInfo _info = new RiskCommitInfo();
          if (Single<FightState>.Instance.MyIsWin)
          {
            _info.star = 1;
          }
          else
          {
            _info.star = 0;
          }
          _info.time = (int)Single<FightState>.Instance.UsedTime;
          _info.report = Single<FightState>.Instance.FightReport;
          _arg.AddParam("logs", ValneLix.JsonMapper.Instance.ToJson(_info));
          NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ZC_REPORT, _arg, OnZhanChangResponse);
        }
    		break;
    	case RoomType.CLUBFUBEN:
        if (Single<FightState>.Instance.NeedReconnect)
        {
          Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, StaticDataMgr.GetStr("FightOverTip"), FightOutDel);
        }
        else
        {
          // Counts today's club raid runs per story, using the story number as a string key. The
          // first run creates the entry with a count of 1.
          if (GameInfo.UserInfo.record.dayClubRaid.ContainsKey(Single<UnionInfo>.Instance.fubenState.Stage.story + ""))
          {
            GameInfo.UserInfo.record.dayClubRaid[Single<UnionInfo>.Instance.fubenState.Stage.story + ""]++;
          }
          else
          {
            GameInfo.UserInfo.record.dayClubRaid[Single<UnionInfo>.Instance.fubenState.Stage.story + ""] = 1;
          }
          NetworkArgument _arg = new NetworkArgument();

          _arg.AddParam("$id", (string)GameInfo.Cookie);
          _arg.AddParam("key", Single<FightState>.Instance.FightRoomID);
          RiskCommitInfo _info = new RiskCommitInfo();
          if (Single<FightState>.Instance.MyIsWin)
          {
            _info.star = 1;
          }
          else
          {
            _info.star = 0;
          }
          _info.time = (int)Single<FightState>.Instance.UsedTime;
          _info.report = Single<FightState>.Instance.FightReport;
          _arg.AddParam("logs", ValneLix.JsonMapper.Instance.ToJson(_info));
          NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_RAID_UPSET, _arg, OnClubFubenResponse); 
        }
    		break;
    	case RoomType.UNDER:
    		// For UNDER rooms no report is posted here. The flag is set and UnderState decides
    		// whether the run can finish.
    		Single<UnderState>.Instance.UnderBossNetReady = true;
    		Single<UnderState>.Instance.TryUnderFinish();
    		break;
    	default:
    		break;
     	}

    }
  }

  /// <summary>
  /// Restores the room type, room id and server address for a reconnect, and resets the send and
  /// reply counters. It then connects through QuickRecJoinFight, which also records the callback.
  /// </summary>
  public void RecJoinFight(RoomType _type, string _id, string _ip, string _port, RecResultDel _del)
  {
    Debug.Log("ReJoin Fight Room:" + _type);
    m_room_type = _type;
    m_fight_room_id = _id;
    m_rec_num = m_send_num = 0;
    m_fight_url = _ip;
    m_fight_port = _port;
    Single<FightState>.Instance.FightRoomID = m_fight_room_id;
    QuickRecJoinFight(_del);
  }
  /// <summary>
  /// Reconnects to the last stored server address. The old connection is closed before TryConnect,
  /// whose outcome arrives in ConnectDel. Reconnect info is saved right away, without the full
  /// player lists.
  /// </summary>
  public void QuickRecJoinFight(RecResultDel _del)
  {
    m_rec_del = _del;
    SockertMgr.GetSingle().Close();
    SockertMgr.GetSingle().TryConnect(m_fight_url + ":" + m_fight_port, ConnectDel);
    SaveRecInfo(false);
  }
  /// <summary>
  /// First join to a battle server, called from ModifyRoomDel. The room type comes from the current
  /// fight type through RoomPage.GetRtByFt, and the group join for the fight room is sent here
  /// rather than in ConnectDel.
  /// </summary>
  public void JoinFightRoom(string _id, string _ip, string _port)
  {
    m_room_type = RoomPage.GetRtByFt();
    m_fight_room_id = _id;
    m_rec_num = m_send_num = 0;
    m_fight_url = _ip;
    m_fight_port = _port;
    SockertMgr.GetSingle().Close();
    SockertMgr.GetSingle().TryConnect(_ip + ":" + _port, ConnectDel);
    Single<FightState>.Instance.FightRoomID = m_fight_room_id;
    //group=$roomId&act=join&
    McMsgGroup _mg_msg = new McMsgGroup();
    _mg_msg.type = "group";
    _mg_msg.id = Single<FightState>.Instance.FightRoomID;
    _mg_msg.act = "join";
    MessageCenter.GetSingle().SendMsg("room", _mg_msg);
    SaveRecInfo(false);
  }
  /// <summary>
  /// Writes a RecInfo as JSON to PlayerPrefs under RecInfo and asks HosDiskSaver to save,
  /// immediately when _write_now is true. It then restarts the Update countdown. RoomType is 0 for
  /// ARENA and ARENA3, 1 for UNDER, 2 for ZHANCHANG, 3 for CLUB_FUBEN and 4 for CLUB_POINT; other
  /// fight types keep the default value.
  /// </summary>
  public void SaveRecInfo(bool _full, bool _write_now=false)
  {
    RecInfo _r = new RecInfo();
    _r.Uid = GameInfo.UID;
    _r.FightBeginTime = DateTime.Now.ToString();
    _r.FightUrl = m_fight_url;
    _r.FightHost = m_fight_port;
    _r.FightTeamId = m_fight_room_id;
    _r.FightType = (int)Single<FightState>.Instance.currentFightType;
    _r.BossInitHp = Single<FightState>.Instance.BossInitHp;
    switch (Single<FightState>.Instance.currentFightType)
    {
      case FightType.UNDER:
    		_r.StageId = Single<UnderState>.Instance.current_under_id;
        // For UNDER the stage name is looked up in m_raid_dic, so current_under_id must be set
        // before any save.
        _r.LoadSub = StaticDatar.G.m_raid_dic[Single<UnderState>.Instance.current_under_id].name;
    		_r.RoomType = 1;
    		break;
      case FightType.ZHANCHANG:
        _r.StageId = Single<ZhanChangState>.Instance.current_map.id;
        _r.LoadTitle = Single<ZhanChangState>.Instance.current_map.name;
        _r.RoomType = 2;
        break;
      case FightType.CLUB_FUBEN:
        _r.StageId = Single<UnionInfo>.Instance.fubenState.Stage.id;
        _r.RoomType = 3;
        break;
      case FightType.ARENA:
      case FightType.ARENA3:
        _r.RoomType = 0;
        break;
      case FightType.CLUB_POINT:
        _r.RoomType = 4;
        _r.StageId = Single<UnionInfo>.Instance.PointGKID;
        break;
    }
    // A full save, made by FightMotifierDel once both hero lists exist, stores every hero. A
    // partial save stores only the local user on the left list and leaves the right list empty.
    if (_full)
    {
      _r.LeftPlayerList = new List<RecPlayerInfo>();
      for (int i = 0; i < Single<FightState>.Instance.LeftHeroList.Count; i++)
      {
        RecPlayerInfo _p = new RecPlayerInfo();
        _p.uid = Single<FightState>.Instance.LeftHeroList[i].uid;
        _p.name = Single<FightState>.Instance.LeftHeroList[i].name;
        _p.level = Single<FightState>.Instance.LeftHeroList[i].level;
        _p.sid = Single<FightState>.Instance.LeftHeroList[i].sid;
        _r.LeftPlayerList.Add(_p);
      }
      _r.RightPlayerList = new List<RecPlayerInfo>();
      // RightHeroList is null-checked; when it is null it is saved as an empty list.
      if (Single<FightState>.Instance.RightHeroList != null)
      {
        for (int i = 0; i < Single<FightState>.Instance.RightHeroList.Count; i++)
        {
          RecPlayerInfo _p = new RecPlayerInfo();
          _p.uid = Single<FightState>.Instance.RightHeroList[i].uid;
          _p.name = Single<FightState>.Instance.RightHeroList[i].name;
          _p.level = Single<FightState>.Instance.RightHeroList[i].level;
          _p.sid = Single<FightState>.Instance.RightHeroList[i].sid;
          _r.RightPlayerList.Add(_p);
        }
      }
    }
    else
    {
      _r.RightPlayerList = new List<RecPlayerInfo>();
      _r.LeftPlayerList = new List<RecPlayerInfo>();
      RecPlayerInfo _p = new RecPlayerInfo();
      _p.uid = GameInfo.UserInfo.UID;
      _p.name = GameInfo.UserInfo.Name;
      _p.level = GameInfo.UserInfo.Level;
      _p.sid = (int)GameInfo.UserInfo.Occupation;
      _r.LeftPlayerList.Add(_p);
    }
    // Exp, gold and items are read from UnderState for every fight type, and each item is read as
    // an ItemModel for its id and count.
    _r.Exp = Single<UnderState>.Instance.exp;
    _r.Gold = Single<UnderState>.Instance.gb;
    _r.ItemList = new List<RecItemInfo>();
    for (int i = 0; i < Single<UnderState>.Instance.items.Count; i++)
    {
      RecItemInfo _p = new RecItemInfo();
      ItemModel _item = Single<UnderState>.Instance.items[i] as ItemModel;
      _p.id = _item.ID;
      _p.num = _item.Count;
      _r.ItemList.Add(_p);
    }
    string _json = ValneLix.JsonMapper.Instance.ToJson(_r);
    PlayerPrefs.SetString("RecInfo", _json); 
    HosDiskSaver.GetSingle().Save(_write_now);
    Debug.LogWarning("SaveRecInfo");
    // Each save restarts the countdown, so Update writes to disk again mc_rec_time seconds later.
    m_rec_tick = mc_rec_time;
  }
  /// <summary>
  /// Acts only for a full reconnect. It overwrites the saved reconnect data with the text null,
  /// forces an immediate disk save, shows the battle-over dialog and clears NeedReconnect. A quick
  /// reconnect leaves all of this unchanged.
  /// </summary>
  private void ReconnectFail()
  {
    if(Single<FightState>.Instance.NeedReconnect)
    {
      PlayerPrefs.SetString("RecInfo", "null");
      HosDiskSaver.GetSingle().Save(true);
      Single<UIHandler>.Instance.ShowDialog(
      DialogStyle.DS_ConfirmOnly,
      string.Empty,
      StaticDataMgr.GetStr("ZhanDouJieShuTip"));
      Single<FightState>.Instance.NeedReconnect = false;
      NGUIDebug.Log("ReconnectFail False");
    }
  }
  /// <summary>
  /// On status 1, a quick reconnect clears its flag, marks the fight dirty and sends a DmCallReset
  /// to resync. A full reconnect instead releases UI and resources, shows LoaderControl and replays
  /// the payload as an OTHER notification, so FightMotifierDel rebuilds the teams and the scene.
  /// Any other status fails the reconnect. The callback hears the outcome in every case.
  /// </summary>
  private void ReconnectFightDel(int status, byte[] _ms)
  {
  	Debug.Log("RecResp:" + status);
    switch (status)
    {
      case 0:
      default:
        ReconnectFail();
        if (m_rec_del != null)
          m_rec_del(false);
        break;
      case 1:
        if (Single<FightState>.Instance.NeedQuickReconnect)
        {
          Single<FightState>.Instance.NeedQuickReconnect = false;
          Single<FightState>.Instance.FightDitry = true;
    		  DmCallReset _dm = new DmCallReset();
          // The reset goes through SendSyncInfo, so it is applied locally through the driver as
          // well as sent to the server.
          SendSyncInfo(_dm.GetMsg(), _dm);
        }
        else
        {
          Single<UIHandler>.Instance.ReleaseImmediately();
          Single<UIHandler>.Instance.ShowControl("LoaderControl");
          ResMgr.GetSingle().ReleaseImmediately();
          Single<UIHandler>.Instance.ClearMemoryImmediately();
          FightMotifierDel(FightMotiType.OTHER, _ms);
        }
        if (m_rec_del != null)
          m_rec_del(true);
        break;
      case 2:
        //重连异常
        ReconnectFail();
        if (m_rec_del != null)
          m_rec_del(false);
        break;
    }
  }
  /// <summary>
  /// Statuses 1 and 2 both mark CuoHePage as succeeded if it is loaded. Status 0 and unknown
  /// statuses do nothing here.
  /// </summary>
  private void JoinFightDel(int status, byte[] _ms)
  {
  	Debug.Log("====JoinFightDel" + status);
    switch(status)
    {
      case 0://失败,错误
        break;
      case 1://加入想定战斗,等待对方加入
      case 2://加入且是最后一个,这个时候需要返回开始信息
        Debug.Log("JoinSuc!");
        GameObject _go = Single<UIHandler>.Instance.GetPage("CuoHePage");
        if (_go != null)
        {
          _go.GetComponent<CuoHePage>().Suc();
        }
        break;
      default:break;
    }
  }
  public int GetFailNum()
  {
    return m_fail_num;
  }
  /// <summary>
  /// Becomes true only when failures are strictly more than SyncDef.SyncFailResetTimeNum; at
  /// exactly that number it is still false.
  /// </summary>
  public bool IsNeedSyncTime()
  {
    return m_fail_num > SyncDef.SyncFailResetTimeNum;
  }
  public void ClearFailNum()
  {
    m_fail_num = 0;
  }
  /// <summary>
  /// Counts every reply. A failed reply adds to m_fail_num and takes the oldest queued command. If
  /// that command can be undone, its rollback actions run at once against the client engine. If it
  /// must be resent, it goes out again with the same key or normal path, which puts a new entry at
  /// the back of the queue. A successful reply removes the oldest queued command.
  /// </summary>
  private void SysFightDel(int status, byte[] _ms)
  {
    m_rec_num++;
    if (status == 1 && m_sync_info_que.Count > 0)
    {
      m_sync_info_que.Dequeue();
    }
    else if (status != 1)
    {
      m_fail_num++;
      if(m_sync_info_que.Count > 0)
      {
        FightSyncInfo _sync_info = m_sync_info_que.Dequeue();   
        if (_sync_info.drive_msg.CanReback())
        {
          // m_ping is multiplied by 0.001 to turn milliseconds into seconds; for example, 80 ms is
          // passed as 0.08.
          List<IAction> _reback_acts = _sync_info.drive_msg.Reback(SockertMgr.GetSingle().m_ping * 0.001f);
          if (_reback_acts != null)
          {
            for (int i = 0; i < _reback_acts.Count; i++)
            {
    	        _reback_acts[i].BoundInfo(God.GetSingle().GetEngine().Clienter);
              _reback_acts[i].DoLogic();
            }
          }
        }
        if (_sync_info.drive_msg.MustRecSend())
        {
          Debug.Log(Time.time + "ReSend " + _sync_info.drive_msg.GetType());
          if (_sync_info.IsKey)
          {
            SendKeyMsg(_sync_info.drive_msg.GetMsg(), _sync_info.drive_msg, _sync_info.IsFinal);
          }
          else
          {
            SendSyncInfo(_sync_info.drive_msg.GetMsg(), _sync_info.drive_msg);
          }
        }
      }
    }
  }
  /// <summary>
  /// Drops all pending commands and resets every counter. Failure replies that arrive afterwards
  /// find an empty queue until new commands are sent.
  /// </summary>
  public void ClearSync()
  {
    m_sync_info_que.Clear();
    m_fail_num = 0;
    m_rec_num = 0;
    m_send_num = 0;
  }
  /// <summary>
  /// The driver is bound first so that ParsSyncMsg forwards messages instead of buffering them
  /// again. Buffered messages are then replayed oldest first.
  /// </summary>
  public void ExculeRecordInfo(InputDriver _inputr)
  {
    m_input_driver = _inputr;
    while (m_record_msg.Count > 0)
    {
      string _str = m_record_msg.Dequeue();
      ParsSyncMsg(_str);
    }
  }
  /// <summary>
  /// A message is a pipe-separated string whose first field is the numeric DriveMsgType. The whole
  /// string is passed to the matching message constructor; for example, a first field equal to
  /// USE_SKILL builds a DmUseSkill. Null or empty strings are ignored. A non-numeric first field
  /// makes int.Parse throw. Unknown type values are dropped without notice. Each message built is
  /// handed to SendMsgReady.
  /// </summary>
  private void ParsSyncMsg(string _msg)
  {
    if (!string.IsNullOrEmpty(_msg))
    {
      // Before a driver is bound, the whole string is buffered without parsing, keeping arrival
      // order.
      if(m_input_driver == null)
      {
        m_record_msg.Enqueue(_msg);
        return;
      }
      string[] _dd = _msg.Split('|');
      
      int _type = int.Parse(_dd[0]);
      switch ((DriveMsgType)_type)
      {
        case DriveMsgType.CLOSE_TO:
          DmCloseTo _cl_msg = new DmCloseTo(_msg);
          m_input_driver.SendMsgReady(_cl_msg);
          break;
        case DriveMsgType.USE_SKILL:
          DmUseSkill _us_msg = new DmUseSkill(_msg);
          m_input_driver.SendMsgReady(_us_msg);
          break;
        case DriveMsgType.USE_SKILL_SIM:
          DmUseSkillSim _us_msg_sim = new DmUseSkillSim(_msg);
          m_input_driver.SendMsgReady(_us_msg_sim);
          break;
        case DriveMsgType.USE_TALENT_SKILL:
          DmUseTalentSkill _ut_msg = new DmUseTalentSkill(_msg);
          m_input_driver.SendMsgReady(_ut_msg);
          break;
        case DriveMsgType.AI_USE_SKILL:
          DmAiUseSkill _au_msg = new DmAiUseSkill(_msg);
          m_input_driver.SendMsgReady(_au_msg);
          break;
        case DriveMsgType.AI_BOSS_ALERT:
          DmWarningMsg _ai_msg = new DmWarningMsg(_msg);
          m_input_driver.SendMsgReady(_ai_msg);
          break;
        case DriveMsgType.BEGIN_MOVE:
          DmBeginMove _bm_msg = new DmBeginMove(_msg);
          m_input_driver.SendMsgReady(_bm_msg);
          break;
        case DriveMsgType.KEEP_MOVE:
          DmKeepMove _km_msg = new DmKeepMove(_msg);
          m_input_driver.SendMsgReady(_km_msg);
          break;
        case DriveMsgType.FINISH_MOVE:
          DmFinishMove _fm_msg = new DmFinishMove(_msg);
          m_input_driver.SendMsgReady(_fm_msg);
          break;
        case DriveMsgType.HP_CHANGE:
          DmHpChange _hc_msg = new DmHpChange(_msg);
          m_input_driver.SendMsgReady(_hc_msg);
          break;
        case DriveMsgType.DO_SPEC:
          DmDoSpec _ds_msg = new DmDoSpec(_msg);
          m_input_driver.SendMsgReady(_ds_msg);
          break;
        case DriveMsgType.DO_PUSH_BUFFER:
          DmDoPushBuffer _dp_msg = new DmDoPushBuffer(_msg);
          m_input_driver.SendMsgReady(_dp_msg);
          break;
        case DriveMsgType.UPDATE_SCORE:
          DmUpdateScore _us_msg11= new DmUpdateScore(_msg);
          m_input_driver.SendMsgReady(_us_msg11);
          break;
        case DriveMsgType.CHANGE_ROT:

          DmChangeRot _cr_msg = new DmChangeRot(_msg);
          m_input_driver.SendMsgReady(_cr_msg);
          break;
        case DriveMsgType.TAKE_RES:
          DmTakeRes _tr_msg = new DmTakeRes(_msg);
          m_input_driver.SendMsgReady(_tr_msg);
          break;
        case DriveMsgType.USE_GOD:
          DmUseGod _ug_msg = new DmUseGod(_msg);
          m_input_driver.SendMsgReady(_ug_msg);
          break;
        case DriveMsgType.CANCEL_ACTION:
          DmCancelAction _ca_msg = new DmCancelAction(_msg);
          m_input_driver.SendMsgReady(_ca_msg);
          break;
        case DriveMsgType.AREA_STATUS_CHANGE:
          DmChangeAreaStatus _as_msg4=new DmChangeAreaStatus(_msg);
          m_input_driver.SendMsgReady(_as_msg4);
          break;
        case DriveMsgType.SYNC:
          DmSync _s_msg6 = new DmSync(_msg);
          m_input_driver.SendMsgReady(_s_msg6);
          break;
        case DriveMsgType.RESET_FIGHT:
          DmResetFight _rs = new DmResetFight(_msg);
          m_input_driver.SendMsgReady(_rs);
          break;
        case DriveMsgType.CALL_RESET:
          DmCallReset _cs = new DmCallReset(_msg);
          m_input_driver.SendMsgReady(_cs);
          break;
    		case DriveMsgType.REBORN:
    			DmReborn _rb_msg = new DmReborn(_msg);
          m_input_driver.SendMsgReady(_rb_msg);
          break;
    		case DriveMsgType.SYNC_POS:
          DmSyncPos _sp_msg = new DmSyncPos(_msg);
          m_input_driver.SendMsgReady(_sp_msg);
          break;
    		case DriveMsgType.GAME_OVER:
          DmGameOver _go_msg = new DmGameOver(_msg);
          m_input_driver.SendMsgReady(_go_msg);
      		break;
        case DriveMsgType.AI_ADD_EFFECT:
          DmAiAddEffect _ae_msg = new DmAiAddEffect(_msg);
          m_input_driver.SendMsgReady(_ae_msg);
          break;
        case DriveMsgType.AI_MOVE:
          DmAiMove _am_msg = new DmAiMove(_msg);
          m_input_driver.SendMsgReady(_am_msg);
          break;
        case DriveMsgType.AI_REMOVE_EFFECT:
          DmAiRemoveEffect _ar_msg = new DmAiRemoveEffect(_msg);
          m_input_driver.SendMsgReady(_ar_msg);
          break;
        case DriveMsgType.AI_ROTATE:
          DmAiRotate _ro_msg = new DmAiRotate(_msg);
          m_input_driver.SendMsgReady(_ro_msg);
          break;
        case DriveMsgType.AI_SUICIDE:
          DmAiSuicide _su_msg = new DmAiSuicide(_msg);
          m_input_driver.SendMsgReady(_su_msg);
          break;
        case DriveMsgType.AI_TALK:
          DmAiTalk _ta_msg = new DmAiTalk(_msg);
          m_input_driver.SendMsgReady(_ta_msg);
          break;
        case DriveMsgType.TEST_MSG:
          DmTestMsg _tm_msg = new DmTestMsg(_msg);
          m_input_driver.SendMsgReady(_tm_msg);
          break;
        case DriveMsgType.AI_CHANGE_STATE:
          DmAiChangeState _ac_msg = new DmAiChangeState(_msg);
          m_input_driver.SendMsgReady(_ac_msg);
          break;
        case DriveMsgType.AI_OPEN_TASK:
          DmAiOpenTask _ao_msg = new DmAiOpenTask(_msg);
          m_input_driver.SendMsgReady(_ao_msg);
          break;
        case DriveMsgType.AI_CLOSE_TASK:
          DmAiCloseTask _an_msg = new DmAiCloseTask(_msg);
          m_input_driver.SendMsgReady(_an_msg);
          break;
        case DriveMsgType.AI_RESET_STATUS:
          DmAiResetStatus _rs_msg = new DmAiResetStatus(_msg);
          m_input_driver.SendMsgReady(_rs_msg);
          break;
        case DriveMsgType.SPEAK:
          DmSpeak _sk_msg = new DmSpeak(_msg);
          m_input_driver.SendMsgReady(_sk_msg);
          break;
        case DriveMsgType.KILL_TIP:
          DmKillTip _kt_msg = new DmKillTip(_msg);
          m_input_driver.SendMsgReady(_kt_msg);
          break;
        case DriveMsgType.FIND_DOG:
          DmFindDog _fd_msg = new DmFindDog(_msg);
          m_input_driver.SendMsgReady(_fd_msg);
          break;
    	}
   	}
  }
  /// <summary>
  /// Sends a key command on the main channel. The queue entry is flagged key and final, so a failed
  /// reply resends it with the same flags. valid_time is a server time MsgMasterMaxPing ahead,
  /// doubled for final commands; for example, with a setting of 500 the deadline is now plus 1000.
  /// The first field must be numeric or int.Parse throws.
  /// </summary>
  public void SendKeyMsg(string _msg, IDriveMsg _drive_msg, bool _final=false)
  {
    
  	string[] _dd = _msg.Split('|');
  	int _type = int.Parse(_dd[0]);
    FightSyncInfo _sync_info = new FightSyncInfo();
    _sync_info.IsKey = true;
  	_sync_info.IsFinal = _final;
    _sync_info.drive_msg = _drive_msg;
    _sync_info.gid = m_send_num;
    m_sync_info_que.Enqueue(_sync_info);
    m_req_msg = _msg;
    Message_SYS_FIGHT_REQ _req = new Message_SYS_FIGHT_REQ();
    _req.msg = _msg;
    _req.type = 1;
  	if (_final)
  	{
  		_req.valid_time = (ulong)(Single<FightServerTimer>.Instance.GetFurMsFromMs(SyncDef.MsgMasterMaxPing * 2));
  	}
  	else
  	{
  		_req.valid_time = (ulong)(Single<FightServerTimer>.Instance.GetFurMsFromMs(SyncDef.MsgMasterMaxPing));
  	}
    SockertMgr.GetSingle().Send(SocketMsgType.SYS_MAIN_FIGHT_REQ, _req);
    m_send_num++;
  	//这个地方有的专门针对用户输入,比如手动技能,防止用户连续发送,超过服务器容量
    SockertMgr.GetSingle().m_master_beat = SyncDef.SyncMasterBeatTime;
  }
  
  /// <summary>
  /// Unlike SendKeyMsg, this method first applies the command locally through the driver, when one
  /// is bound. The deadline is MsgMasterMaxPing ahead for the master and MsgMaxPing ahead
  /// otherwise. Entries are queued as non-key, so a failed reply resends them through this method,
  /// which applies them locally again.
  /// </summary>
  public void SendSyncInfo(string _msg, IDriveMsg _drive_msg)
  {
    string[] _dd = _msg.Split('|');
    int _type = int.Parse(_dd[0]);

    if (m_input_driver != null)
    {
      m_input_driver.SendMsgReady(_drive_msg);
    }

    FightSyncInfo _sync_info = new FightSyncInfo();
    _sync_info.drive_msg = _drive_msg;
    _sync_info.gid = m_send_num;
    m_sync_info_que.Enqueue(_sync_info);
    m_req_msg = _msg;
    Message_SYS_FIGHT_REQ _req = new Message_SYS_FIGHT_REQ();
    _req.msg = _msg;
    _req.type = 1;
    if (Single<FightState>.Instance.isMaster == true)
    {
      _req.valid_time = (ulong)(Single<FightServerTimer>.Instance.GetFurMsFromMs(SyncDef.MsgMasterMaxPing));
    }
    else
    {
      _req.valid_time = (ulong)(Single<FightServerTimer>.Instance.GetFurMsFromMs(SyncDef.MsgMaxPing));
    }

    NGUIDebug.Log("============HEREB======================");
    SockertMgr.GetSingle().Send(SocketMsgType.SYS_FIGHT_REQ, _req);
    m_send_num++;
  }
  public bool CanSync()
  {
    return true;
  }
  /// <summary>
  /// Sets isMaster by comparing an owner id with the local user id. A non-empty explicit owner
  /// takes priority; otherwise the room's owner is used. With neither, the flag stays as it was,
  /// and it is only written when its value changes.
  /// </summary>
  private void RoomStateCheck(string _owner, Room _room)
  {
    if (!string.IsNullOrEmpty(_owner))
    {
      if (_owner == GameInfo.UserInfo.UID)
      {
        if (Single<FightState>.Instance.isMaster == false)
        {
          Single<FightState>.Instance.isMaster = true;
          Debug.Log("小弟是主机了");
        }
      }
      else
      {
        if (Single<FightState>.Instance.isMaster == true)
        {
          Single<FightState>.Instance.isMaster = false;
          Debug.Log("小弟不是主机了");
        }
      }
    }
    else if (_room != null && !string.IsNullOrEmpty(_room.owner))
    {
      Debug.LogWarning("room master:" + _room.owner);
      if (_room.owner == GameInfo.UserInfo.UID)
      {
        if (Single<FightState>.Instance.isMaster == false)
        {
          Single<FightState>.Instance.isMaster = true;
          Debug.Log("小弟是主机了");
        }
      }
      else
      {
        if (Single<FightState>.Instance.isMaster == true)
        {
          Single<FightState>.Instance.isMaster = false;
          Debug.Log("小弟不是主机了");
        }
      }
    }
  }
  /// <summary>
  /// Handles battle-server notifications. ERROR shows the message and closes the socket. MSG and
  /// PROCESS pass sync strings and room ownership on. OTHER builds both teams and starts the scene.
  /// START_FIGHT starts the engine clock, and LOAD updates loading progress. Any exception is
  /// logged as a warning, and the rest of that notification is skipped.
  /// </summary>
  private void FightMotifierDel(int status, byte[] _ms)
  { 
    try
    {
      MemoryStream _m_ms = new MemoryStream(_ms);
      Message_FIGHT_NOTIFIER_RESP _root = ProtobufUtility.Deserialize<Message_FIGHT_NOTIFIER_RESP>(_m_ms) as Message_FIGHT_NOTIFIER_RESP;
      // SocketFightTimeChaju is the number of seconds between now and the server's send time. A
      // value over 1000 seconds is stored as 0.
      Single<FightState>.Instance.SocketFightTimeChaju = (FightServerTimer.Now - Single<FightServerTimer>.Instance.FromMillSecond((long)_root.server_time)).TotalSeconds;
      if (Single<FightState>.Instance.SocketFightTimeChaju > 1000)
      {
        Single<FightState>.Instance.SocketFightTimeChaju = 0;
      }
      switch (status)
      {
        case FightMotiType.ERROR:
          if (!string.IsNullOrEmpty(_root.err))
          {
            Single<UIHandler>.Instance.ShowPopView(_root.err);
          }
          else
          {
            Single<UIHandler>.Instance.ShowPopView("Net Error");
          }
          SockertMgr.GetSingle().Close();
          break;
        case FightMotiType.MSG:
          ParsSyncMsg(_root.msg);
          RoomStateCheck(_root.owner, _root.room);
          break;
        case FightMotiType.PROCESS:
          if (!string.IsNullOrEmpty(_root.msg))
          {
            ParsSyncMsg(_root.msg);
          }
          RoomStateCheck(_root.owner, _root.room);
          // A PROCESS notice that names a player tells the driver that player's state, passing
          // whether type is 1. If this client is master, the named player's type is not 1, and
          // that player was room master, room mastership moves to this user.
          if (m_input_driver != null && !string.IsNullOrEmpty(_root.playerid))
          {
            m_input_driver.SendMsg(new DmPlayerStateChange(_root.playerid, _root.type == 1));
            if (Single<FightState>.Instance.isMaster == true)
            {
              if (_root.type != 1)
              {
                if (Single<FightState>.Instance.RoomMasterId == _root.playerid)
                {
                  Single<FightState>.Instance.RoomMasterId = GameInfo.UserInfo.UID;
                  Single<FightState>.Instance.IsRoomMaster = true;
                  Debug.Log("U are room master now");
                }
              }
            }
          }
          break;
        case FightMotiType.OTHER:
          // OTHER rebuilds everything from scratch, so the player bank and both hero lists are
          // cleared and the server timer is synced first.
          Single<FightState>.Instance.PlayerBankDic.Clear();
          Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();
          
          Single<FightState>.Instance.RightHeroList = new List<R3HeroInfo>();
          Single<FightServerTimer>.Instance.Sync(_root.server_time);
          Single<FightState>.Instance.Lbtime = Single<FightServerTimer>.Instance.FromMillSecond((long)_root.room.init_time);
          Debug.Log("LBTIME:" + Single<FightState>.Instance.Lbtime + " Now:" + FightServerTimer.Now);
          
          // MyTeam starts as true and turns false only when the local player's entry has team 1.
          Single<FightState>.Instance.MyTeam = true;
          for (int i = 0; i < _root.room.players.Count; i++)
          {
            Player _player = _root.room.players[i];
            if (_player.playerid == Single<SelectServerState>.Instance.CurUID)
            {
              if (_player.team == 1)
              {
                Single<FightState>.Instance.MyTeam = false;
              }
            }
          }
          Debug.Log("MyTeam:" + Single<FightState>.Instance.MyTeam);
          for (int i = 0; i < _root.room.players.Count; i++)
          {
            Player _player = _root.room.players[i];
            int _z_value = _player.base_info.zhiye;
            if (Single<FightState>.Instance.PlayerBankDic.ContainsKey(_player.playerid))
            {
              // A repeated playerid replaces the earlier bank entry instead of making Add throw.
              Single<FightState>.Instance.PlayerBankDic[_player.playerid] = _player;
            }
            else
            {
              Single<FightState>.Instance.PlayerBankDic.Add(_player.playerid, _player);
            }

            // Each attribute becomes the pair [attr_val, attr_per] at the same index. For example,
            // values [100, 50] with percents [10, 0] give [[100, 10], [50, 0]].
            List<List<int>> _main_attr_info = new List<List<int>>();
            for (int i1 = 0; i1 < _player.base_info.attr_val.Count; i1++)
            {
              List<int> _attr_emin = new List<int>();
              _attr_emin.Add(_player.base_info.attr_val[i1]);
              _attr_emin.Add(_player.base_info.attr_per[i1]);

              _main_attr_info.Add(_attr_emin);
            }
            R3HeroInfo _hero = new R3HeroInfo(_player.playerid, StaticDatar.GetSingle().m_NClass_dic[_z_value], _main_attr_info);
            _hero.level = _player.base_info.lv;
            _hero.name = _player.base_info.name;
            _hero.server = _player.sname;

            _hero.clubName = _player.base_info.club;
            if (_player.base_info.skin != null && _player.base_info.skin.Count > 0)
            {
              _hero.head_frame = _player.base_info.skin[0];
            }

            // Only positive equipment ids are added to equip_list.
            for (int epo_id = 0; epo_id < _player.base_info.epos.Count; epo_id++)
            {
              if (_player.base_info.epos[epo_id] > 0)
              {
                _hero.equip_list.Add(_player.base_info.epos[epo_id]);
              }
            }
            _hero.wing = new WingInfo();
            _hero.wing.id = _player.base_info.wing;

            //装备锻造总等级
            _hero.jx = EquipHelper.EquipBuffLevel(_player.base_info.epos_lv);

            //技能附魔
            Dictionary<int, int> _fill_dic = new Dictionary<int, int>();
            // skill_fw pairs with skill_id by index. A repeated skill id would make Dictionary.Add
            // throw, which ends this notification in the catch.
            for (int i1 = 0; i1 < _player.base_info.skill_id.Count; i1++)
            {
              _fill_dic.Add(_player.base_info.skill_id[i1], _player.base_info.skill_fw[i1]);
            }

            //技能信息
            for (int i1 = 1; i1 < _root.room.players[i].base_info.spos.Count; i1++)
            {
              // Skill slots start at index 1. A slot counts only if it is unlocked for this zhiye
              // at this level; its level is the spos value and its fw comes from the map,
              // defaulting to 0.
              if (!SkillHelper.IsLocked((OccType)_player.base_info.zhiye, i1, _player.base_info.lv))
              {
                int _skill_lvl = _root.room.players[i].base_info.spos[i1];
                R3FightSkillInfo _skill = new R3FightSkillInfo();
                _skill.id = SkillHelper.GetSkillId(_root.room.players[i].base_info.zhiye, i1);
                _skill.lv = _skill_lvl;
                if (_fill_dic.ContainsKey(_skill.id))
                {
                  _skill.fw = _fill_dic[_skill.id];
                }
                else
                {
                  _skill.fw = 0;
                }
                _hero.skill_list.Add(_skill);
              }
            }
            //计算天赋技能
            for (int _j = 0; _j < _player.base_info.talent.Count; _j++)
            {
              // Each positive talent id adds its non-zero skills at level 1 with fw 0.
              int _id = _player.base_info.talent[_j];
              if (_id > 0)
              {
                JDNTalent _info = StaticDatar.G.m_NTalent_dic[_id];
                for (int j1 = 0; j1 < _info.skill.Count; j1++)
                {
                  if (_info.skill[j1] != 0)
                  {
                    R3FightSkillInfo _skill = new R3FightSkillInfo();
                    _skill.id = _info.skill[j1];
                    _skill.fw = 0;
                    _skill.lv = 1;
                    _hero.skill_list.Add(_skill);
                  }
                }
              }
            }
            for (int _j = 0; _j < _player.base_info.pet_id.Count; _j++)
            {
              // pet_lv and pet_rank are read at the same index as pet_id, so the three lists must
              // be the same length.
              int _id = _player.base_info.pet_id[_j];
              R3GirlGodInfo _temp = new R3GirlGodInfo();
              _temp.id = _id;
              _temp.lv = _player.base_info.pet_lv[_j];
              _temp.rank = _player.base_info.pet_rank[_j];
              _hero.god_list.Add(_temp);
            }


            for (int _j = 0; _j < _player.base_info.rune.Count; _j++)
            {
              int _id = _player.base_info.rune[_j];
              // The rune's skill list is indexed by zhiye minus 1. The loop stops at the first
              // rune with a positive skill, so at most one rune skill is added.
              if (StaticDatar.G.m_runeRandAttr_dic.ContainsKey(_id))
              {
                int _skill_id = StaticDatar.G.m_runeRandAttr_dic[_id].skill_list[_player.base_info.zhiye - 1];
                if (_skill_id > 0)
                {
                  R3FightSkillInfo _skill = new R3FightSkillInfo();
                  _skill.id = _skill_id;
                  _skill.fw = 0;
                  _skill.lv = 1;
                  _skill.ctype = R3FightSkillClassType.HUFU;
                  _skill.shipin_icon = StaticDatar.G.m_runeRandAttr_dic[_id].icon;
                  _hero.skill_list.Add(_skill);
                  break;//只取一个技能符文
                }
              }
            }
            SkillHelper.BuildEquipSkill(_hero.skill_list, _player.base_info.epos);
            // In the default case, every player goes on the left list as SELF or TEAMMATE. ARENA,
            // ZHANCHANG and CLUB_POINT split players by team: team 1 goes right and every other
            // team goes left, and the type follows MyTeam. For example, with the local player on
            // team 1 (MyTeam false), another team-1 player is a TEAMMATE on the right and a team-0
            // player is an ENEMY on the left.
            switch (m_room_type)
            {
              default:
                if (_root.room.players[i].playerid == Single<SelectServerState>.Instance.CurUID)
                {
                  _hero.m_type = SpriteType.SELF;
                }
                else
                {
                  _hero.m_type = SpriteType.TEAMMATE;
                }

                Single<FightState>.Instance.LeftHeroList.Add(_hero);
                break;
              case RoomType.ARENA:
              case RoomType.ZHANCHANG:
              case RoomType.CLUB_POINT:
                _hero.m_type = SpriteType.ENEMY;
                if (_root.room.players[i].team != 1)
                {
                  if (_root.room.players[i].playerid == Single<SelectServerState>.Instance.CurUID)
                  {
                    _hero.m_type = SpriteType.SELF;
                  }
                  else if (Single<FightState>.Instance.MyTeam)
                  {
                    _hero.m_type = SpriteType.TEAMMATE;
                  }
                  else
                  {
                    _hero.m_type = SpriteType.ENEMY;
                  }
                  Single<FightState>.Instance.LeftHeroList.Add(_hero);
                }
                else
                {
                  if (_root.room.players[i].playerid == Single<SelectServerState>.Instance.CurUID)
                  {
                    _hero.m_type = SpriteType.SELF;
                  }
                  else if (!Single<FightState>.Instance.MyTeam)
                  {
                    _hero.m_type = SpriteType.TEAMMATE;
                  }
                  else
                  {
                    _hero.m_type = SpriteType.ENEMY;
                  }
                  Single<FightState>.Instance.RightHeroList.Add(_hero);
                }
                break;
            }

            // Only the local player's hero gets the current experience progress.
            if (_hero.m_type == SpriteType.SELF)
            {
              _hero.exp_offset = GameInfo.UserInfo.ExpProgress;
            }
          }
          Single<FightState>.Instance.FightRoomID = _root.room.roomid;
          switch (m_room_type)
          {
            default:
              // The default case uses the UNDER stage found by current_under_id for both scene and
              // map.
              JDraid _unders = StaticDatar.G.m_raid_dic[Single<UnderState>.Instance.current_under_id];
              Single<FightState>.Instance.Scene = _unders.scene;
              Single<FightState>.Instance.Map = _unders.map;
              FightCenter.GetSingle().Play(FightType.UNDER);
              // The first dash field seeds DRandomer. With one robot, the first two left heroes
              // are checked for the roles FUZHU, DPS_CLOSE and DPS_FAR in that order, and one
              // robot takes the first missing role. For example, a DPS_CLOSE and DPS_FAR pair gets
              // a FUZHU robot. If no role is missing, one robot is built with all three roles.
              if (!string.IsNullOrEmpty(_root.room.robot))
              {
                string[] _d_str0 = _root.room.robot.Split('-');
                Single<FightState>.Instance.AiPlayerNum = _d_str0.Length;
                int _da = int.Parse(_d_str0[0]);
                DRandomer.Single().SetSeed(_da);
                
    			      if (Single<FightState>.Instance.AiPlayerNum == 1)
          			{
          				List<R3Def.OccLogicType> _list_zhi1 = new List<R3Def.OccLogicType>();
          				for (int ii = 0; ii < 2; ii++)
          				{
          					R3Def.OccLogicType _zhi = R3Def.GetLogicTypeFromOcc((OccType)Single<FightState>.Instance.LeftHeroList[ii].sid);
          					_list_zhi1.Add(_zhi);
          				}

          				if (!_list_zhi1.Contains(R3Def.OccLogicType.FUZHU))
          				{
          					List<R3Def.OccLogicType> _ls02 = new List<R3Def.OccLogicType> ();
          					_ls02.Add (R3Def.OccLogicType.FUZHU);
          					Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildUnderRobot(_ls02));
          				}
          				else if (!_list_zhi1.Contains(R3Def.OccLogicType.DPS_CLOSE))
          				{
          					List<R3Def.OccLogicType> _ls02 = new List<R3Def.OccLogicType> ();
          					_ls02.Add (R3Def.OccLogicType.DPS_CLOSE);
          					Single<FightState>.Instance.LeftHeroList.Add (R3Def.BuildUnderRobot (_ls02));
          				}
          				else if (!_list_zhi1.Contains(R3Def.OccLogicType.DPS_FAR))
          				{
          					List<R3Def.OccLogicType> _ls02 = new List<R3Def.OccLogicType> ();
          					_ls02.Add (R3Def.OccLogicType.DPS_FAR);
          					Single<FightState>.Instance.LeftHeroList.Add (R3Def.BuildUnderRobot (_ls02));
          				}
          				else
          				{
          					List<R3Def.OccLogicType> _ls02 = new List<R3Def.OccLogicType> ();
          					_ls02.Add (R3Def.OccLogicType.DPS_FAR);
          					_ls02.Add (R3Def.OccLogicType.DPS_CLOSE);
          					_ls02.Add (R3Def.OccLogicType.FUZHU);
          					Single<FightState>.Instance.LeftHeroList.Add (R3Def.BuildUnderRobot (_ls02));	
          				}
          			}
          			else
          			{
          				// With more robots, the values 0, 1 and 2 are cast to OccLogicType, and a
          				// robot is added for each one that differs from the first hero's type.
          				R3Def.OccLogicType _zhi = R3Def.GetLogicTypeFromOcc ((OccType)Single<FightState>.Instance.LeftHeroList [0].sid);
          				for (int ii = 0; ii < 3; ii++)
          				{
          					R3Def.OccLogicType _all = (R3Def.OccLogicType)ii;
          					if (_zhi != _all)
          					{
          						List<R3Def.OccLogicType> _ls02 = new List<R3Def.OccLogicType> ();
          						_ls02.Add (_all);
          						Single<FightState>.Instance.LeftHeroList.Add (R3Def.BuildUnderRobot (_ls02));
          					}
          				}
          			}
              }
              break;
            case RoomType.ARENA:
              Single<ArenaState>.Instance.data_ditry = true;
              // More than one left hero selects the three-player arena (Scene3, Map3 and ARENA3);
              // a single hero selects the plain arena.
              if (Single<FightState>.Instance.LeftHeroList.Count > 1)
              {
                Single<FightState>.Instance.Scene = StaticDatar.G.m_arenaBase1_dic["Scene3"].val;
                Single<FightState>.Instance.Map = StaticDatar.G.m_arenaBase1_dic["Map3"].val;
                FightCenter.GetSingle().Play(FightType.ARENA3);
              }
              else
              {
                Single<FightState>.Instance.Scene = StaticDatar.G.m_arenaBase1_dic["Scene"].val;
                Single<FightState>.Instance.Map = StaticDatar.G.m_arenaBase1_dic["Map"].val;
                FightCenter.GetSingle().Play(FightType.ARENA);
              }
              break;
            case RoomType.CLUB_POINT:
              // The club point scene and map are looked up by PointGKID, and UnionInfo's next time
              // is written before play starts.
              Single<FightState>.Instance.Scene = StaticDatar.GetSingle().m_UnionPoint_dic.GetElement(Single<UnionInfo>.Instance.PointGKID).scene;
              Single<FightState>.Instance.Map = StaticDatar.GetSingle().m_UnionPoint_dic.GetElement(Single<UnionInfo>.Instance.PointGKID).map;
              Single<UnionInfo>.Instance.WriteNextTime();
              FightCenter.GetSingle().Play(FightType.CLUB_POINT);
              break;
            case RoomType.ZHANCHANG:
              Single<FightState>.Instance.Scene = Single<ZhanChangState>.Instance.current_map.scene;
              Single<FightState>.Instance.Map = Single<ZhanChangState>.Instance.current_map.map;

              FightCenter.GetSingle().Play(FightType.ZHANCHANG);
              break;
            case RoomType.CLUBFUBEN:
              Single<FightState>.Instance.Scene = Single<UnionInfo>.Instance.fubenState.Stage.scene;
              Single<FightState>.Instance.Map = Single<UnionInfo>.Instance.fubenState.Stage.map;
              FightCenter.GetSingle().Play(FightType.CLUB_FUBEN);
              break;
          }

          // The hero lists are complete at this point, so the full reconnect data is saved and
          // written to disk immediately.
          Single<UIHandler>.Instance.ShowControl("NetLoaderControl");
          SaveRecInfo(true, true);
          break;
        case FightMotiType.START_FIGHT:
          // init_time is converted to a server-clock DateTime, and the engine starts at that
          // moment.
          DateTime _fight_start_time = Single<FightServerTimer>.Instance.FromMillSecond((long)_root.room.init_time);
          God.GetSingle().Go(_fight_start_time);
          RoomStateCheck(_root.room.owner, _root.room);
          break;
        case FightMotiType.LOAD:
          // Loading progress for the named player goes to NetLoaderControl only if that control is
          // shown.
          GameObject _go = Single<UIHandler>.Instance.GetControl("NetLoaderControl");
          if (_go != null)
          {
            _go.GetComponent<NetLoaderControl>().UpdatePross(_root.playerid, (int)_root.process);
          }
          RoomStateCheck(_root.owner, _root.room);
          break;
      }
    }
    catch (Exception _e)
    {
      Debug.LogWarning(_e.Message);
    }
  }
  
  /// <summary>
  /// Negative progress is clamped to 0. Normally it sends the progress together with the client
  /// time in Unix epoch milliseconds, which ReadyDel later uses to measure the round trip. During a
  /// full reconnect nothing is sent, and only the local loader bar is updated.
  /// </summary>
  public void SendMyPross(int _pross)
  {
    if(_pross<0){
      _pross=0;
    }
    if (Single<FightState>.Instance.NeedReconnect == false)
    {
      Message_READY_FIGHT_REQ _req = new Message_READY_FIGHT_REQ();
      _req.client_time = (ulong)(FightServerTimer.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds;
      _req.process = (uint)_pross;
      SockertMgr.GetSingle().Send(SocketMsgType.READY_FIGHT_REQ, _req);
    }
    else
    {
      GameObject _go = Single<UIHandler>.Instance.GetControl("NetLoaderControl");
      if (_go != null)
	    {
	      _go.GetComponent<NetLoaderControl>().UpdatePross(GameInfo.UserInfo.UID, _pross);
	    }
    }
  }
  #endregion
}
