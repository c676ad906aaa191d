/*
 * Keeps one Socket.IO connection to the selected server. Incoming named events go to handlers that
 * update shared singletons for friends, club, chat, mail and orders, then refresh UI pages.
 * StartConnect builds the websocket URL from the server's host:port string, calls Init to bind the
 * scene's SocketIO component and register every handler, then connects. When the socket opens,
 * OnOpen queues a login message. All outgoing messages go through a queue that Update drains one
 * per frame, and only while connected. Close removes the handlers and drops anything still queued,
 * so StartConnect must run again before the connection is used.
 */
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using WebSocketSharp;
using NetworkFrame;
using ValneLix;
using CodeStage.AntiCheat.ObscuredTypes;
using SocketIO;

public class MessageCenter : MonoBehaviour
{
    const float mc_state_check_time = 3f;
    /// <summary>
    /// Instance cached by GetSingle after a scene search.
    /// </summary>
    static MessageCenter _single;
    bool logined = false;
    SocketIOComponent socket;
    private float m_state_check_tick = -1f;

    /// <summary>
    /// Outgoing messages waiting for Update. SendMsg only enqueues, so nothing is sent until the
    /// socket reports connected and a frame runs.
    /// </summary>
    Queue<McMessage> m_send_msg_que = new Queue<McMessage>();

    /// <summary>
    /// Returns the cached instance and searches the scene the first time, or after the cached
    /// object was destroyed, since Unity's == null is true for destroyed objects. Returns null when
    /// no MessageCenter exists in the scene.
    /// </summary>
    public static MessageCenter GetSingle()
    {
        if (_single == null)
        {
            _single = FindObjectOfType<MessageCenter>();
        }

        return _single;
    }

    /// <summary>
    /// Needs a GameObject named SocketIO that carries a SocketIOComponent. Close removes exactly
    /// this set of event names, so the two lists must be kept in step.
    /// </summary>
    void Init(string _url)
    {
        Debug.Log("message center socket Init");
        #region 2d
        GameObject go = GameObject.Find("SocketIO");
        socket = go.GetComponent<SocketIOComponent>();
        socket.Init(_url);
        socket.On("open", OnOpen);
        socket.On("connect",   OnConnect);
        socket.On("disconnect", OnDisConnect);
        socket.On("error", OnError);
        socket.On("close", OnClose);
        socket.On("online", OnLine);
        socket.On("logout",OnLogout);
        socket.On("login", OnLogin);
        socket.On("usrError", OnUserError);
        socket.On("chat",OnChat);
        socket.On("club", OnUnion);
        socket.On("mail",OnMail);
        socket.On("friend",OnFriend);
        socket.On("payment", OnPayment);
        socket.On("user_not_online", OnUserNotOnLine);
        #endregion
    }
    /// <summary>
    /// Broadcasts the order id to listeners, then hands it to OnGetOrderId.
    /// </summary>
    public void OnPayment(SocketIOEvent e)
    {
        McMsgPayment json = JsonMapper.Instance.ToObject<McMsgPayment>(e.data.ToString());
        Single<EventManager>.Instance.SendEvent<string>("MCMSGPAYMENT", json.orderid);
        OnGetOrderId(json.orderid);
    }

    /// <summary>
    /// Creates and fetches an order only when none with this id exists, so a repeated payment event
    /// for the same id does not start a second fetch.
    /// </summary>
    public void OnGetOrderId(string id)
    {
        if(!OrderManager.IsOrderExsists(id))
        {
            Order order = OrderManager.CreateOrder(id);
            CoroutineService.Start(OrderManager.Fetch(order));
        }
    }

    public void OnConnect(SocketIOEvent e)
    {
        Single<UIHandler>.Instance.HideControl("NetStateControl");
    }

    /// <summary>
    /// The network state control is shown only outside a fight; OnConnect hides it again.
    /// </summary>
    public void OnDisConnect(SocketIOEvent e)
    {
        Debug.Log("message center socket disconnect");
        if (!Single<FightState>.Instance.InFight)
            Single<UIHandler>.Instance.ShowControl("NetStateControl");
    }

    /// <summary>
    /// The pop view is shown for any non-null payload, before parsing. The friend's online value is
    /// cleared only when the uid is both in the friend list and has a detail entry.
    /// </summary>
    public void OnUserNotOnLine(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        Single<UIHandler>.Instance.ShowPopView(4985);

        McMsgUnOnline json = JsonMapper.Instance.ToObject<McMsgUnOnline>(e.data.ToString());

        if (Single<FriendData>.Instance.FriendList.Contains(json.uid) && Single<FriendData>.Instance.RoleDtailInfoDic.ContainsKey(json.uid))
            Single<FriendData>.Instance.RoleDtailInfoDic[json.uid].online = 0;

        Single<UIHandler>.Instance.RefreshCurrentPage("PrivateChatPage");
    }

    public void OnMail(SocketIOEvent e)
    {
        Debug.Log("OnMail");
        if (e.data == null)
            return;

        Debug.Log(e.data.ToString());
        // The mail page is refreshed only when MailPageData.Add reports true.
        MailRowData _md = JsonMapper.Instance.ToObject<MailRowData>(e.data.ToString());
        if(_md!=null)
        {
            if (Single<MailPageData>.Instance.Add(_md))
            {
                Single<UIHandler>.Instance.RefreshCurrentPage("MailPage");
            }
        }
    }

    /// <summary>
    /// favor decides the action. 0 adds the friend and shows a notification. 1 adds the friend,
    /// raises the friendship achievement count and shows a pop view. Any other value, for example
    /// 2, removes the friend. FriendPage is refreshed even when parsing gives null.
    /// </summary>
    public void OnFriend(SocketIOEvent e)
    {
        Debug.Log("OnFriend");
        if (e.data == null)
            return;

        Debug.Log(e.data.ToString());
        FriendSimpleData _fsd = JsonMapper.Instance.ToObject<FriendSimpleData>(e.data.ToString());
        if(_fsd!=null)
        {
            if(_fsd.favor==0)
            {
                Single<FriendData>.Instance.AddData(_fsd);
                FriendPage.ShowNotification();
            }
            else if(_fsd.favor==1)
            {
                Single<FriendData>.Instance.AddData(_fsd);

				// Reads the current count, adds one and writes it back; for example, 4 becomes 5.
				// The check that follows uses the new value.
				Single<AchievementData>.Instance.WriteAchieveByType(AchieveType.FriendShip_Count, (int)Single<AchievementData>.Instance.GetNumByAchieveType(AchieveType.FriendShip_Count) + 1);
				Single<AchievementData>.Instance.CheckGetNewAchieve(true);

                Single<UIHandler>.Instance.ShowPopView(Localization.Get(4882));
            }
            else
            {
                Single<FriendData>.Instance.RemoveFrined(_fsd.uid);
            }
        }

        Single<UIHandler>.Instance.RefreshCurrentPage("FriendPage");
    }

    /// <summary>
    /// Login is queued, not emitted here, so it goes out on the next frame in which Update sees a
    /// connected socket. GameInfo.UserInfo must already be set.
    /// </summary>
    public void OnOpen(SocketIOEvent e)
    {
        Debug.Log("message center socket open");        
        McMsgLogin _msgLogin = new McMsgLogin();
        _msgLogin.token = GameInfo.Cookie;
        _msgLogin.uid = GameInfo.UserInfo.UID;
        SendMsg("login", _msgLogin);
    }

    /// <summary>
    /// _info is kept by reference and serialized only when Update sends it, so changes made to the
    /// object after queueing are still sent.
    /// </summary>
    public void SendMsg(string _type, object _info)
    {
        Debug.Log("Push Msg" + _type);
        McMessage _msg = new McMessage();        
        _msg.name = _type;
        _msg.json = _info;
        m_send_msg_que.Enqueue(_msg);
    }

    /// <summary>
    /// Only the acts join, leave and level are handled; any other act is ignored. Local club state
    /// changes only when the message is about this user, but the club chat line is pushed for every
    /// member.
    /// </summary>
    public void OnUnion(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        McMsgUnion json = JsonMapper.Instance.ToObject<McMsgUnion>(e.data.ToString());
        switch (json.act)
        {
            case "join":
                {
                    if (GameInfo.UserInfo.UID == json.uid)
                    {
                        // The club object is replaced, not updated; val is taken as the club
                        // level.
                        GameInfo.UserInfo.club = new UnionData();
                        GameInfo.UserInfo.club.id = json.id;
                        GameInfo.UserInfo.club.name = json.clubName;
                        GameInfo.UserInfo.club.level = json.val;

						int achieveNum = (int)Single<AchievementData>.Instance.GetNumByAchieveType(AchieveType.Union_Count) + 1;
						Single<AchievementData>.Instance.WriteAchieveByType(AchieveType.Union_Count, achieveNum);
                    }
                    Single<ChatMsgData>.Instance.PushMsg(Localization.Get(4850, json.name.OrangeColor()), CHANNEL.CLUB);
                }
                break;
            case "leave":
                {
                    if (GameInfo.UserInfo.UID == json.uid)
                    {
                        // Leaving leaves an empty club that keeps only the leave time as a server
                        // timestamp, and clears the cached union info.
                        GameInfo.UserInfo.club = new UnionData();
                        GameInfo.UserInfo.club.time = Single<ServerTime>.Instance.ConvertToTimestamp(ServerTime.Now);
                        Single<UnionInfo>.Instance.Clear();
                        // Leaves union pages only if the union main page is on the page stack.
                        // Before going to MainPage, the fight is released, but only when both God
                        // and FightCenter singletons exist.
                        if (Single<UIHandler>.Instance.PageStackContains("UnionMainPage"))
                        {
                            if(God.GetSingle() != null && FightCenter.GetSingle() != null)
                                FightCenter.GetSingle().FightRelease(true);
                            Single<UIHandler>.Instance.ShowPage("MainPage");
                        }
                    }
                    Single<ChatMsgData>.Instance.PushMsg(Localization.Get(4849, json.name.OrangeColor()), CHANNEL.CLUB);
                }
                break;
            case "level":
                {
                    // Skips the update when the level is unchanged. Otherwise union info is marked
                    // dirty so it is reloaded, and the union page is refreshed.
                    if (GameInfo.UserInfo.UID == json.uid && GameInfo.UserInfo.club.level != json.val)
                    {
                        Debug.Log("1");
                        GameInfo.UserInfo.club.level = json.val;
                        Single<UnionInfo>.Instance.dirty = true;
                        Single<UIHandler>.Instance.RefreshCurrentPage("UnionMainPage");
                    }
                    Single<ChatMsgData>.Instance.PushMsg(Localization.Get(4851, json.name.OrangeColor(), Single<UnionInfo>.Instance.GetTitleWithColor(json.val)), CHANNEL.CLUB);
                }break;
        }
    }

    public void OnChat(SocketIOEvent e)
    {
        Debug.Log("OnChat");
        if (e.data == null)
            return;
        Debug.Log("e.data.ToString():" + e.data.ToString());
        ChatInfo json = JsonMapper.Instance.ToObject<ChatInfo>(e.data.ToString());

        // cid is read as a CHANNEL. Every channel except BROADCAST also updates the stored chats.
        switch ((CHANNEL)json.cid)
        {
            case CHANNEL.INVIT:
                {
                    RaidReq _rr = new RaidReq();
                    // args must have the form key@name. With no '@', index 1 throws. msg must hold
                    // an integer, or int.Parse throws.
                    var _args = json.args.Split('@');
                    _rr.key = _args[0];
                    _rr.fb = int.Parse(json.msg);
                    _rr.uid = json.uid;
                    _rr.lv = json.lv;
                    _rr.name = _args[1];
                    Single<TagsManager>.Instance.raidReq.Add(_rr);
                    // The invitation is always stored; the main page and the invitation control
                    // are touched only while in game.
                    if (GameInfo.InGame)
                    {
                        var _p = Single<UIHandler>.Instance.GetPage("MainPage");
                        if (_p != null)
                        {     
                            _p.GetComponent<MainPage>().RefreshInvitMsg();
                        }
                        Single<UIHandler>.Instance.ShowControl("GetInvitionControl", ((GameObject _control) =>
                        {
                            // Integer division gives the room type from fb; for example, fb
                            // 3000012 gives 3.
                            RoomType _roomType = (RoomType)(_rr.fb / 1000000);
                            // Used when the room type is none of the three cases below.
                            string icon = "JingJiChang";
                            switch (_roomType)
                            {
                                case RoomType.UNDER: icon = "DiXiaCheng";
                                    break;
                                case RoomType.ZHANCHANG: icon = "ZhanChang";
                                    break;
                                case RoomType.CLUBFUBEN: icon = "FuBen";
                                    break;
                            }
                            Single<UIHandler>.Instance.GetControl("GetInvitionControl").GetComponent<GetInvitionControl>().SetIcon(icon);
                        }));
                    }
                    Single<ChatMsgData>.Instance.UpdateChats(json);
                }
                break;
            case CHANNEL.TEAM:               
                {                    
                    Single<EventManager>.Instance.SendEvent<bool>("CombatChatNewMsg", true);
                    Single<ChatMsgData>.Instance.UpdateChats(json);
                } break;
            // Broadcasts are only forwarded as an event and are not stored in chat data.
            case CHANNEL.BROADCAST:
                {
                    Single<EventManager>.Instance.SendEvent<NetworkFrame.ChatInfo>("NEW_BROADCAST", json);
                }break;
            default:
                {
                    Single<ChatMsgData>.Instance.UpdateChats(json);
                } break;
        }
    }

    /// <summary>
    /// Code 203 shows a confirm dialog whose confirm button triggers Relogin, and nothing else is
    /// done. Otherwise msg is a key into the system-error table. A missing key shows msg itself as
    /// a pop view.
    /// </summary>
    public void OnUserError(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        McMsgError json = JsonMapper.Instance.ToObject<McMsgError>(e.data.ToString());
        if (json.code == 203)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("AccountLogout"), (string m) =>
            {
                MonoSingle<GameLogical>.Instance.Relogin(false);
            }, true);
            return;
        }
        //新提示数据结构
        string msg = json.msg;
        if (StaticDatar.G.m_SysError_dic.ContainsKey(msg))
        {
            JDSysError _data = StaticDatar.G.m_SysError_dic[msg];
            string pcode = _data.msg;
            // The entry's msg is replaced by its localized text when the error-code table has it;
            // otherwise it is shown as is.
            if (StaticDatar.G.m_errorCode_dic.ContainsKey(pcode))
                pcode = StaticDatar.G.m_errorCode_dic[pcode].chinese;
            // show_type picks pop view, dialog or chat tip. Any other value shows nothing.
            switch (_data.show_type)
            {
                case (int)MessageErrorShowType.FLOW_VIEW:
                    Single<UIHandler>.Instance.ShowPopView(pcode);
                    break;
                case (int)MessageErrorShowType.DIALGE:
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, "Error", pcode);
                    break;
                case (int)MessageErrorShowType.CHAT:
                    // The tip goes into the currently active chat channel, stamped with the
                    // current server time.
                    ChatInfo _ci = new ChatInfo();
                    _ci.cid = (int)Single<ChatMsgData>.Instance.ActiveChatUnt.CurChat;
                    _ci.msg = pcode;
                    _ci.type = (int)ChatType.TIP;
                    _ci.time = Single<ServerTime>.Instance.ConvertToTimestamp(ServerTime.Now).ToString();
                    _ci.id = "e";
                    Single<ChatMsgData>.Instance.UpdateChats(_ci);
                    break;
                default:
                    break;
            }
        }
        else
        {
            Single<UIHandler>.Instance.ShowPopView(msg);
        }
    }

    /// <summary>
    /// Registered for the login event but ignores it.
    /// </summary>
    public void OnLogin(SocketIOEvent e)
    {

    }

    /// <summary>
    /// Events about this user are ignored. For a member of the user's club, the online value is set
    /// to 0 and a club chat line is pushed even if the member is not in the cached list. For a
    /// friend, the detail is set offline and a world chat line is pushed. Unlike OnLine, no page is
    /// refreshed.
    /// </summary>
    public void OnLogout(SocketIOEvent e)
    {
        if (e.data == null)
            return;
        Debug.Log(e.name + " e.data.ToString():" + e.data.ToString());
        McMsgLogout json = JsonMapper.Instance.ToObject<McMsgLogout>(e.data.ToString());
        if (GameInfo.UID == json.uid)
            return;
        if (GameInfo.UserInfo.club != null &&GameInfo.UserInfo.club.id > 0 && json.club == GameInfo.UserInfo.club.id)
        {
            if (Single<UnionInfo>.Instance.members != null)
            {
                for (int i = 0; i < Single<UnionInfo>.Instance.members.Count; i++)
                {
                    if (Single<UnionInfo>.Instance.members[i]._id == json.uid)
                    {
                        Single<UnionInfo>.Instance.members[i].online = 0;
                        break;
                    }
                }
            }
            Single<ChatMsgData>.Instance.PushMsg(Localization.Get(4953, json.name.OrangeColor()), CHANNEL.CLUB);
        }

        if (Single<FriendData>.Instance.FriendList.Contains(json.uid))
        {
            if (Single<FriendData>.Instance.RoleDtailInfoDic.ContainsKey(json.uid))
                Single<FriendData>.Instance.RoleDtailInfoDic[json.uid].online = 0; 
            Single<ChatMsgData>.Instance.PushMsg(Localization.Get(4952, json.name.OrangeColor()), CHANNEL.WORLD);
        }

    }

    /// <summary>
    /// Mirrors OnLogout, but stores ServerTime.Tickets as the online value where OnLogout stores 0.
    /// It also refreshes the union member and friend pages. The payload is parsed with the same
    /// type as the login message this client sends.
    /// </summary>
    public void OnLine(SocketIOEvent e)
    {
		if(e.data == null)
			return;
        Debug.Log(e.name+" e.data.ToString():" + e.data.ToString());
        McMsgLogin json = JsonMapper.Instance.ToObject<McMsgLogin>(e.data.ToString());
        if (GameInfo.UID == json.uid)
            return;
        if (GameInfo.UserInfo.club != null &&GameInfo.UserInfo.club.id > 0 && json.club == GameInfo.UserInfo.club.id)
        {
            if (Single<UnionInfo>.Instance.members != null)
            { 
                for (int i = 0; i < Single<UnionInfo>.Instance.members.Count; i++)
                {
                    if (Single<UnionInfo>.Instance.members[i]._id == json.uid)
                    {
                        Single<UnionInfo>.Instance.members[i].online = ServerTime.Tickets;
                        break;
                    }
                }
            }
            Single<ChatMsgData>.Instance.PushMsg(Localization.Get(4951, json.name.OrangeColor()), CHANNEL.CLUB);
            Single<UIHandler>.Instance.RefreshCurrentPage("UnionMemberPage");
            Single<UIHandler>.Instance.RefreshCurrentPage("UnionMemPage");
        }
        
        if (Single<FriendData>.Instance.FriendList.Contains(json.uid))
        {
            if (Single<FriendData>.Instance.RoleDtailInfoDic.ContainsKey(json.uid))
                Single<FriendData>.Instance.RoleDtailInfoDic[json.uid].online = ServerTime.Tickets; 
            Single<ChatMsgData>.Instance.PushMsg(Localization.Get(4950, json.name.OrangeColor()), CHANNEL.WORLD);          
            Single<UIHandler>.Instance.RefreshCurrentPage("FriendPage");
            Single<UIHandler>.Instance.RefreshCurrentPage("PrivateChatPage");
        }
    }

    /// <summary>
    /// OnError and OnClose only log.
    /// </summary>
    public void OnError(SocketIOEvent e)
    {
        Debug.Log("message center socket close" + e.name + " " + e.data);
    }

    public void OnClose(SocketIOEvent e)
    {
        Debug.Log("message center socket close" + e.name + " " + e.data);       
    }

    /// <summary>
    /// Sends at most one queued message per frame; three queued messages take three frames. The
    /// payload is serialized with JsonMapper, then wrapped in a JSONObject for Emit.
    /// </summary>
    public void Update()
    {
        if (socket == null || !socket.IsConnected)
            return;
        if (m_send_msg_que.Count > 0)
        {
            McMessage _msg = m_send_msg_que.Dequeue();
            Debug.Log("Send MessageC Msg:" + _msg.name);

            string _json = JsonMapper.Instance.ToJson(_msg.json);
            var json = new JSONObject(_json);
            socket.Emit(_msg.name, json);
        }
    }

    /// <summary>
    /// Does nothing if Init never ran. Clearing the queue drops every unsent message, including a
    /// pending login.
    /// </summary>
    public void Close()
    {
        if(socket != null)
        {
            socket.Close();
            socket.Off("open", OnOpen);
            socket.Off("connect", OnConnect);
            socket.Off("disconnect", OnDisConnect);
            socket.Off("error", OnError);
            socket.Off("close", OnClose);
            socket.Off("online", OnLine);
            socket.Off("logout", OnLogout);
            socket.Off("login", OnLogin);
            socket.Off("usrError", OnUserError);
            socket.Off("chat", OnChat);
            socket.Off("club", OnUnion);
            socket.Off("mail", OnMail);
            socket.Off("friend", OnFriend);
            socket.Off("payment", OnPayment);
            socket.Off("user_not_online", OnUserNotOnLine);
            m_state_check_tick = -1f;
            m_send_msg_que.Clear();
        }
    }

    /// <summary>
    /// Needs a prior StartConnect, because socket is read before Close checks it for null.
    /// Reconnects by closing and running StartConnect again.
    /// </summary>
    public void Test()
    {
        Debug.LogError("socket.IsConnected:"+socket.IsConnected);
        Close();        
        StartConnect();
    }

    /// <summary>
    /// Any reachability other than NotReachable counts as reachable; TryConnect repeats the same
    /// check inline.
    /// </summary>
    bool checkNetReachable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }

    public void StartConnect()
    {
        #region 2d socket.io
        string[] _ips = Single<SelectServerState>.Instance.CurServer.socket.Split(':');
        string url = "ws://" + _ips[0] + ":" + _ips[1] + "/socket.io/?EIO=4&transport=websocket";
        Init(url);
        TryConnect();
        m_state_check_tick = -1;
        #endregion
    }

    /// <summary>
    /// Returns without connecting when the network is unreachable, and calls Connect only if the
    /// socket is not already connected.
    /// </summary>
    void TryConnect()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        if (!socket.IsConnected)
        {
            socket.Connect();
        }
    }
}
