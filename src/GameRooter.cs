/*
 * Runs the game's startup: version check, splash and facade screen, login, server selection, and
 * the loading that comes after a server is picked. Init starts the Task coroutine, which checks
 * the version, shows the facade, repeats login until a token is saved, and then fetches and shows
 * the server list. After a server is chosen, StartLoadGame hands this object to ProcessManager and
 * sets ROLE_LIST. Update then moves through State once per step: role list, static data load,
 * parse (sometimes on a worker thread), hotfix load and parse, then OVER. Network and asset
 * callbacks change the shared mState to start the next step, while mProgress moves toward each
 * step's mTargetProgress. IsFinished turns true at 1, End then runs LoadGame, and StartGame later
 * restores saved cooldowns and may offer to rejoin an unfinished fight.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using NetworkFrame;
using ResourceLoad;
using ValneLix;
using GameCore;

/// <summary>
/// Uses the Single&lt;&gt; singleton base and implements IProcess, which is why StartLoadGame can
/// pass this instance to ProcessManager.AddAndForceStart and why it has Start, Update, IsFinished
/// and End.
/// </summary>
public class GameRooter : Single<GameRooter>, IProcess
{
	public bool IsFinished()
	{
		// Update clamps mProgress at 1, so this is true only after the OVER step raises the target
		// to 1 and the bar catches up. Any step that sets speed to 0 keeps it false.
		return mProgress >= 1;
	}

	/// <summary>
	/// Draws three 200x50 buttons side by side along the top edge, at x = 0, 200 and 400. Each
	/// button writes its quality level into Config.Quality.
	/// </summary>
	public void OnGUI()
	{
        if (GUI.Button(new Rect(0, 0, 200, 50), "QUALITY.LOW"))
		{
			Config.Quality = QUALITY.LOW;
		}
		if (GUI.Button(new Rect(200, 0, 200, 50), "QUALITY.MIDDLE"))
		{
			Config.Quality = QUALITY.MIDDLE;
		}
		if (GUI.Button(new Rect(400, 0, 200, 50), "QUALITY.HIGH"))
		{
            Config.Quality = QUALITY.HIGH;
		}
	}

    /// <summary>
    /// Steps of the loading state machine in Update. Every non-Idle case sets Idle first, so it
    /// runs once, and a callback or a later case moves it forward.
    /// </summary>
    public enum State
    {
        Idle,
        ROLE_LIST,//  选人界面
        SDATA_LOAD,
        SDATA_PARSE,
        HOT_FIX_LOAD,
        HOT_FIX_PARSE,
        OVER
    }
    /// <summary>
    /// When set, ShowFacadeTask treats the facade as already touched and clears the flag, so the
    /// setting applies to a single pass.
    /// </summary>
    static public bool autoTouchFacadePage = false;

    string mTextFieldContent = string.Empty;
    /// <summary>
    /// Passed by ref to Utility.TryDoIt each time the static data download returns null, so the
    /// count carries across retries.
    /// </summary>
    int try_count = 0;
    /// <summary>
    /// Static data text passed from the download callback to ParseStaticData. It stays null on the
    /// local-data path, and the md5 check in SDATA_PARSE is skipped when it is null.
    /// </summary>
    string sdata = null;
    bool mDebugTool = false;
    State mState = State.Idle;
    /// <summary>
    /// Progress added per unit of deltaTime. Failure paths set it to 0, which stops the bar below 1
    /// and keeps IsFinished false.
    /// </summary>
    float speed;
    float mProgress;
    /// <summary>
    /// Ceiling for the current step: Update only adds to mProgress while it is below this value.
    /// </summary>
    float mTargetProgress;
    LoaderControl loader;
    public void LogoViewFinished()
    {
        Flower.Instance.SetAlpha(true);
        Blocker.Instance.Block = false;
    }

    /// <summary>
    /// Shows the Blocker and Flower controls and unloads unused assets before the startup coroutine
    /// begins.
    /// </summary>
    public void Init()
    {
        Debug.Log("[GameRooter] Init");
        Single<UIHandler>.Instance.ShowControl("Blocker", 0);
        Single<UIHandler>.Instance.ShowControl("Flower", 2000);
        MonoSingle<GameLogical>.Instance.UnLoadUnUsed();
        CoroutineService.Start(Task());
    }

    public IEnumerator Task()
    {
        // Waits one frame before any SDK or version work begins.
        yield return null;

        SDKManager.OnWillInitGame();

        Debug.Log("[GameRooter] VersionCheck");
        bool versionOk = true;
        // The callback only clears versionOk on an invalid result, and a failed check ends the
        // whole startup coroutine here.
        yield return Task_VersionCheck((bool valid) =>
        {
            if (!valid)
            {
                versionOk = false;
                return;
            }
        });
        if (!versionOk)
        {
            yield break;
        }

        yield return ShowFacadeTask();

        bool isLogied = false;
        // Task_Login is called again after each failure. On the normal flow that shows the login
        // page again, and on SDK flows it reruns the SDK login.
        while (!isLogied)
        {
            Debug.Log("[GameRooter] Task_Login");
            yield return Task_Login((bool _isSuccess) =>
            {
                isLogied = _isSuccess;
            });
        }

        Debug.Log("[GameRooter] Task_SelectServer");
        yield return Task_SelectServer();
    }

    /// <summary>
    /// Also restarted from OnGotRoleList when the chosen server is full and the account has no role
    /// there, which sends the player back to the server list.
    /// </summary>
    public IEnumerator Task_SelectServer()
    {
        ServerMsg serverinfo = null;

        yield return Task_GetServerList((uint id, object msg) =>
        {
            serverinfo = msg as ServerMsg;
        });

        // Expects the response to be a ServerMsg with data; the as-cast gives null for any other
        // message type.
        Single<SelectServerState>.Instance.ServerList = serverinfo.data.rows;
        // compare puts the highest sid first, so the list shows in descending server id order.
        Single<SelectServerState>.Instance.ServerList.Sort(compare);

        Single<UIHandler>.Instance.ShowPage("ServerPage");
    }

    /// <summary>
    /// Repeats the SDK login until the status is "SUCCESS". After success it switches the login
    /// URLs and then either trades the SDK account for a server token or, when ForceNormalLogin is
    /// set, falls back to the LoginPage.
    /// </summary>
    IEnumerator Task_LoginWithSDKFlow(System.Action<bool/*isSuccess*/, ServerToken/*result token*/> result)
    {
        string status = null; JsonData userInfo = null;

        //  如果成功，跳出登录循环
        while (status != "SUCCESS")
        {
            yield return SDKManager.Task_LoginSDK((string _status, JsonData _userInfo) => 
            {
                status = _status;
                userInfo = _userInfo;
            });

            // If the quit request returns without the game closing, status is still "CANCEL" and
            // the loop asks the SDK to log in again.
            if (status == "CANCEL")
            {
                yield return MonoSingle<GameLogical>.Instance.Task_RequestQuitGame();
            }

            if (status == "FAIL")
            {
                string choice = null;

                yield return CoroutineHelper.Task_LocalizeDialog(
                    DialogStyle.DS_ConfirmCancel,
                    "SDK_LOGIN_FAIL_IF_RETRY",
                    (string _choice) => choice = _choice);

                // Any choice other than "cancel" falls through, and the while loop retries the SDK
                // login. Any status other than the three named ones also loops.
                if (choice == "cancel")
                {
                    // 终结游戏
                    Application.Quit();
                }
            }
        }

        Debug.Log("[GameRooter] SDK Account Login Success");

        // from here, sdk account login successfully

        // SDK登录成功，马上把区服服务器地址配置信息改掉
        Config.InitLoginURL();

        // The ForceNormalLogin branch always reports success and passes on the token the LoginPage
        // obtained.
        if (!SDKManager.ForceNormalLogin)
        {
            yield return LoginGameWithSDKAccount(userInfo, result);
        }
        else
        {
            var page = Single<UIHandler>.Instance.ShowPage<LoginPage>();
            yield return CoroutineHelper.WaitEvent("LoginPage.LoginSuccess");
            var c = MainCamera.GetSingle();
            c.CloseBlur();
            result(true, page.serverToken);
        }
        var camera = MainCamera.GetSingle();
        camera.CloseBlur();
    }

    // SDK Login is Done...then uses account to request server token
    IEnumerator LoginGameWithSDKAccount(JsonData sdkUserInfo, System.Action<bool/*isSuccess*/, ServerToken/*result token*/> result)
    {
        // The SDK user info must have "token" and "uid" entries; both are sent as strings to the
        // platform login request.
        string token = sdkUserInfo["token"].ToString();
        string uid = sdkUserInfo["uid"].ToString();

        Debug.Log("[GameRooter] Request NetworkCmd.NC_MSG_PLATFROM_LOGIN");

        NetworkArgument args = new NetworkArgument();
        args.AddParam("uid", uid);
        args.AddParam("token", token);

        // The request is yielded as a coroutine, so response is read only after it completes.
        GameRequest request = new GameRequest(NetworkCmd.NC_MSG_PLATFROM_LOGIN, args, true);
        yield return request;
       	 
        ServerToken serverToken = request.response as ServerToken;
        // Success depends only on whether the response cast to ServerToken is non-null. A missing
        // or differently typed response counts as failure, and the caller's login loop then tries
        // again.
        bool isSuccess = serverToken != null;

        Debug.Log("[GameRooter] serverToken: " + serverToken);

        result(isSuccess, serverToken);
    }

    // 外平台登陆游戏
    IEnumerator Task_Login(System.Action<bool/*isSuccess*/> result)
    {
        bool isSucces = false;
        ServerToken serverToken = null;
        switch (SDKManager.Flow)
        {
            case SDKManager.FlowType.Normal:
                //  普通账号登录
                var page = Single<UIHandler>.Instance.ShowPage<LoginPage>();
                yield return CoroutineHelper.WaitEvent("LoginPage.LoginSuccess");
                isSucces = true;
                serverToken = page.serverToken;
                break;
            default:
                // SDK账号登陆
                yield return Task_LoginWithSDKFlow((bool _isSuccess, ServerToken _serverToken) =>
                {
                    isSucces = _isSuccess;
                    serverToken = _serverToken;
                });
                break;
        }

        if (isSucces)
        {
            SaveGameToken(serverToken);
        }

        result(isSucces);
    }

    /// <summary>
    /// Blocks input, loads the login scene if needed, and shows the splash over a blurred facade
    /// page. It then waits one frame and 2 seconds, unblocks input, fades the splash out over 0.3
    /// seconds and waits until the facade is touched.
    /// </summary>
    IEnumerator ShowFacadeTask()
    {
        Blocker.Instance.Block = true;
        bool facadeTouched = false;
        var go = GameObject.Find("Artist");
        // Same as the Artist object being missing or inactive. In either case the scene is loaded
        // asynchronously, and OnLoadDRJM runs when it is ready.
        if (go == null || (go != null && !go.activeSelf))
        {
            Single<SceneMgr>.Instance.LoadAsync("DRJM", OnLoadDRJM, false, true, true);
        }
        Blocker.Instance.Block = true;
        Single<UIHandler>.Instance.ShowControl("SolroriaSplashControl");
        MainCamera.GetSingle().OpenBlur(1, 3, 4);
        FacadePage page = Single<UIHandler>.Instance.ShowPage<FacadePage>();
        Single<UIHandler>.Instance.HideControl("LoaderControl");

        GameObject splashControl = Single<UIHandler>.Instance.GetControl("SolroriaSplashControl");
        // Forces the splash fully opaque so the later fade always starts from 1.
        splashControl.GetComponent<UIPanel>().alpha = 1;

        // 等着渲染框架加载出来
        yield return null;
        yield return new WaitForSeconds(2f);

        Blocker.Instance.Block = false;

        // 让alpha val从1渐变到0
        TweenAlpha.Begin(splashControl, 0.3f, 0);

        // Checked before the Touch handler is assigned, so a preset flag lets the wait loop below
        // end on its first check.
        if (autoTouchFacadePage)
        {
            autoTouchFacadePage = false;
            facadeTouched = true;
        }
        page.Touch = () => { facadeTouched = true; };

        // Polls once per frame; only the Touch callback or the auto flag ends this wait.
        while (!facadeTouched)
        {
            yield return null;
        }

    }

    /// <summary>
    /// Acts only if the scene's DRJMScene singleton exists: it puts the main camera in LOGIN mode
    /// and activates the scene object.
    /// </summary>
    void OnLoadDRJM()
    {
        if (MonoSingle<DRJMScene>.Instance != null)
        {
            var camera = MainCamera.GetSingle();
            camera.SetInfo(null, CameraMode.LOGIN, null, true, 1f);
            MonoSingle<DRJMScene>.Instance.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the version check control and holds the coroutine until a "VersionValid" event
    /// arrives, then passes on its bool.
    /// </summary>
    IEnumerator Task_VersionCheck(System.Action<bool/*valid*/> result)
    {
        Single<UIHandler>.Instance.ShowControl("VersionCheckControl", 980);

        bool valid = false;
        yield return CoroutineHelper.WaitEvent<bool>("VersionValid", (bool _valid) => valid = _valid);

        result(valid);
    }

    /// <summary>
    /// ResetGame runs first so earlier game state is cleared before the new OID and token are
    /// written. SID and UID are copied only when the token carries a login section, and they are
    /// mirrored into SelectServerState as the current ids.
    /// </summary>
    private void SaveGameToken(ServerToken tokenMsg)
    {
        MonoSingle<GameLogical>.Instance.ResetGame(false);

        GameInfo.OID = tokenMsg.data.oid;
        GameInfo.Token = tokenMsg.data.token;

        if (tokenMsg.data.login != null)
        {
            GameInfo.SID = tokenMsg.data.login.sid;
            GameInfo.UID = tokenMsg.data.login.uid;

            Single<SelectServerState>.Instance.CurSID = GameInfo.SID;
            Single<SelectServerState>.Instance.CurUID = GameInfo.UID;
        }
    }

    /// <summary>
    /// Resets the machine for a new run. At speed 0.04 the first target of 0.2 is reached after 5
    /// units of deltaTime. StartLoadGame sets ROLE_LIST after handing this object over, so its
    /// assignment comes after any Start call made during the hand-off.
    /// </summary>
    public void Start()
    {
        mState = State.Idle;
        mProgress = 0;
        mTargetProgress = 0.2f;
        speed = 0.04f;
    }

    /// <summary>
    /// Wraps onResponse in a proxy that also sets got, and sends the request only from the
    /// CheckUnpackList callback. The coroutine then polls each frame until the response arrives.
    /// </summary>
    public IEnumerator Task_GetServerList(NetworkCallback onResponse)
    {
        bool got = false;

        NetworkCallback proxy = delegate(uint id, object msg)
        {
            onResponse(id, msg);
            // The caller's callback runs before got is set, so whatever it stores is ready when
            // this coroutine resumes.
            got = true;
        };

		Single<UnPackMgr>.Instance.CheckUnpackList(delegate()
		{
			Flower.Instance.Hide();
            // Shows and then hides FontControl with the TempFonts text before the server list
            // request is sent.
            FontControl.Show(Single<Utility>.Instance.ReadStringFromBytesFile("TempFonts"));
            FontControl.Hide();

			NetworkArgument args = new NetworkArgument();
			args.AddParam("affcode", Config.ServerBranch);
            // In test mode a fixed version string is sent in place of Config.VersionCode.
            if (Config.ModeTest)
            {
                args.AddParam("version", "10000");
            }
            else
            {
			    args.AddParam("version", Config.VersionCode);
            }
			args.AddParam("platform", Config.CurPlatform.ToString());
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SERVER_LIST, args, proxy);
		});

        while (!got)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Sorts by descending sid, breaking ties with string.Compare on name. For example, entries
    /// (3,"x"), (5,"b") and (5,"a") sort as (5,"a"), (5,"b"), (3,"x").
    /// </summary>
    int compare(ServerInfo l, ServerInfo r)
    {
        if (l.sid > r.sid)
            return -1;
        else if (l.sid < r.sid)
            return 1;
        else
            return string.Compare(l.name, r.name);
    }

    void LoadStaticData()
    {
        mState = State.SDATA_LOAD;
    }

    /// <summary>
    /// Asset name comes from locale and data version; for example, locale "en" and version 12 give
    /// "StaticData_en_12". A null result sets speed to 0 and hands this same method to TryDoIt as
    /// the retry action, with try_count shared by ref. Any other result moves on to parsing.
    /// </summary>
    void DownloadStaticData()
    {
        Single<AssetHandler>.Instance.LoadAsset("StaticData_" + Config.curLocalName + "_" + Config.curDataVersion, delegate(string s)
        {
            if (s == null)
            {
                speed = 0;
                Single<Utility>.Instance.TryDoIt(DownloadStaticData, Localization.Get("staticdata_error"), ref try_count, true);
            }
            else
            {
                OnStaticDataLoadFinish(s);
            }
        }, true);
    }

    /// <summary>
    /// The parameter defaults to null for the local-data path; the new state is picked up by the
    /// next Update.
    /// </summary>
    void OnStaticDataLoadFinish(string info = null)
    {
        sdata = info;
        mState = State.SDATA_PARSE;
    }

    /// <summary>
    /// Loads hotfix scripts only when a hotfix version above 0 is configured or local hotfix is
    /// enabled. Otherwise it reports success at once, and HOT_FIX_PARSE then finds no scripts and
    /// goes straight to OVER.
    /// </summary>
    void LoadHotfix()
    {
        if ((Config.curHotFixVersion > 0) || Config.UseLocalHotfix)
        {
            Single<HotfixManager>.Instance.LoadHotfix(OnHotfixLoaded);
        }
        else
        {
            OnHotfixLoaded(true);
        }
    }

    /// <summary>
    /// On failure the state stays Idle with speed 0, so progress stops and IsFinished never turns
    /// true.
    /// </summary>
    void OnHotfixLoaded(bool suc)
    {
        if (suc)
        {
            mState = State.HOT_FIX_PARSE;
        }
        else
        {
            mState = State.Idle;
            speed = 0;
        }
    }

    /// <summary>
    /// Releases the static data and guide singletons so this load starts from fresh instances. The
    /// role-list step runs on the next Update.
    /// </summary>
    public void StartLoadGame()
    {
        StaticDatar.Release();
        Single<GuideCenter>.Release();
        Single<ProcessManager>.Instance.AddAndForceStart(this);
        mState = State.ROLE_LIST;
    }

    void GetRoleList()
    {
        if (Single<SelectServerState>.Instance.CurServer != null && !string.IsNullOrEmpty(Single<SelectServerState>.Instance.CurServer.host))
        {
            string[] hostArray = Single<SelectServerState>.Instance.CurServer.host.Split(',');
            string host = hostArray[ServerTime.Now.Second % hostArray.Length];
            string[] urlSplit = host.Replace("http://", string.Empty).Split(':');
            string url = urlSplit[0];
            int port = 80;
            if (urlSplit.Length > 1)
            {
                port = int.Parse(urlSplit[1]);
            }

            AddressFamily newAddressFamily = AddressFamily.InterNetwork;
            // GetIPType overwrites url and newAddressFamily through its out parameters; only its
            // return value is stored here.
            NetworkInitializer.GameURL = Single<IPV6Proxy>.Instance.GetIPType(urlSplit[0], port, out url, out newAddressFamily);
        }

        NetworkArgument args = new NetworkArgument();
        args.AddParam("sid", Single<SelectServerState>.Instance.CurSID.ToString());
        args.AddParam("oid", GameInfo.OID);

        // The reply goes to OnGotRoleList, which decides whether loading goes on.
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, args, OnGotRoleList);
    }

    /// <summary>
    /// Runs inline, or on a ThreadMgr thread named "ParseStaticData" when data was downloaded and
    /// threads are enabled. Init must run before the _Pre passes. The final HOT_FIX_LOAD assignment
    /// is seen by the next Update, which ends that thread entry.
    /// </summary>
    void ParseStaticData()
    {
        Debug.Log("ParseStaticData sdata");
        StaticDatar.G.Init(sdata);

        //  处理数据

        StaticDatar.GetSingle().itemGroup_Pre();

        StaticDatar.GetSingle().itemGroupInfo_Pre();

        StaticDatar.GetSingle().NElement_Pre();

        StaticDatar.GetSingle().AiBehaviorTree_Pre();

        StaticDatar.GetSingle().guideStep_Pre();

        StaticDatar.GetSingle().achieveTask_Pre();

        mState = State.HOT_FIX_LOAD;
    }

    /// <summary>
    /// A null data field becomes an empty list. An empty list on a server whose busy value is 2
    /// unblocks input, restarts server selection, shows the localized "Fulling" dialog and returns
    /// while the state is still Idle, so loading stops there. Every other case moves on to loading
    /// static data.
    /// </summary>
    void OnGotRoleList(uint id, object msg)
    {
        ServerListMsg serverList = msg as ServerListMsg;
        GameInfo.UID = Single<SelectServerState>.Instance.CurUID;
        if (serverList.data != null)
        {
            Single<SelectServerState>.Instance.RoleList = serverList.data;
        }
        else
        {
            Single<SelectServerState>.Instance.RoleList = new List<ServerRoleInfo>();
        }

        if (Single<SelectServerState>.Instance.RoleList == null || (Single<SelectServerState>.Instance.RoleList.Count == 0))
        {
            if (Single<SelectServerState>.Instance.CurServer.busy == 2)
            {
                Blocker.Instance.Block = false;
                CoroutineService.Start(Task_SelectServer());
                Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("Fulling"), delegate(string a) { }, string.Empty);
                return;
            }
        }
        mState = State.SDATA_LOAD;
    }

    /// <summary>
    /// If the account has a role in this career, builds its avatar from the equipped item ids
    /// (skipping empty slots), equipment buff level, wing, and an offset of 0.5 to the left, and
    /// loads that career's show effect inactive. Otherwise it builds the career's default model. In
    /// both cases the avatar goes straight to AvatarBank.ReleaseGo.
    /// </summary>
    void PreLoad(JDNClass nclass)
    {
        //  用于加载界面的模型：见选人界面
        ServerRoleInfo role = Single<SelectServerState>.Instance.GetRoleByCareer(nclass.id);
        GameObject mo = null;
        if (role != null)
        {
            List<int> equips = new List<int>();
            List<EquipData> ePos = role.EPos;
            for (int i = 0; i < ePos.Count; ++i)
            {
                EquipData myEquip = ePos[i];
                if ((ePos[i] != null) && (ePos[i].Data != null))
                {
                    equips.Add(ePos[i].Data.id);
                }
            }
            mo = MonoSingle<UIScene>.Instance.GetAvatar(role.zhiye, equips, EquipHelper.EquipBuffLevel(role.EPos), Vector3.left * 0.5f, role.wing);

            string s = string.Empty;
            // Career ids 1 to 6 each pick their own effect name; any other id uses id 1's name
            // through the shared default label.
            switch (nclass.id)
            {
                case 1:
                default:
                    s = "UI_ZS_show_01";
                    break;
                case 2:
                    s = "UI_QS_show_01";
                    break;
                case 3:
                    s = "UI_CK_show_01";
                    break;
                case 4:
                    s = "UI_LR_show_01";
                    break;
                case 5:
                    s = "UI_FS_show_01";
                    break;
                case 6:
                    s = "UI_MS_show_01";
                    break;
            }
            Single<PrefabHandler>.Instance.LoadPrefab("Prefab_Skill_Effects/UI_Effect/" + s, (GameObject go) => { go.SetActive(false); });
        }
        else
        {
            mo = MonoSingle<UIScene>.Instance.GetAvatarDirect(nclass.id, nclass.show_model_list, Vector3.zero, null);
        }

        AvatarBank.GetSingle().ReleaseGo(mo);
    }

    /// <summary>
    /// Marks FightState for a reconnect, fills per-room state from the saved fight record and
    /// static data, then rejoins through OnlineMgr with CheckinMainPage as the callback. The direct
    /// CheckinMainPage call at the end does nothing while NeedReconnect is still true.
    /// </summary>
    private void RealReConnect(RecInfo _info)
    {
        Debug.Log("需要重连");
        Single<FightState>.Instance.currentFightType = (FightType)_info.FightType;
        Single<FightState>.Instance.NeedReconnect = true;
        NGUIDebug.Log("FightOutDel True");
        Single<FightState>.Instance.FightDitry = true;
        Single<FightState>.Instance.NeedLobby = true;
        Single<FightState>.Instance.RecInfo = _info;
        // Player count comes from the length of the saved LeftPlayerList.
        Single<FightState>.Instance.RoomPlayerNum = _info.LeftPlayerList.Count;

        switch ((RoomType)_info.RoomType)
        {
            case RoomType.ZHANCHANG:
                Single<ZhanChangState>.Instance.current_map = StaticDatar.G.m_battleMap_dic[_info.StageId];
                break;
            case RoomType.CLUBFUBEN:
                Single<UnionInfo>.Instance.fubenState.gkid = _info.StageId;
                var cs = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(_info.StageId);
                var monster = StaticDatar.G.m_Monster_dic[cs.boss_list[0]];
                // Boss max HP comes from the first boss of the club raid stage, so that stage's
                // boss_list must not be empty.
                Single<FightState>.Instance.BossMaxHp = Single<GameInfo>.Instance.GetMonsterHP(cs.boss_list[0], 0);
                Single<FightState>.Instance.BossInitHp = _info.BossInitHp;
                Single<UnionInfo>.Instance.fubenState.single = false;
                break;
            case RoomType.UNDER:
                Single<UnderState>.Instance.current_under_id = _info.StageId;
                Single<FightState>.Instance.FightRoomID = _info.FightTeamId;
                Single<UnderState>.Instance.exp = _info.Exp;
                Single<UnderState>.Instance.gb = _info.Gold;
                // The item list is rebuilt from the saved ItemList, so items from an earlier fight
                // are not carried over.
                Single<UnderState>.Instance.items = new List<object>();
                for (int i = 0; i < _info.ItemList.Count; i++)
                {
                    ItemModel _item = GameInfo.GetItemModeById(_info.ItemList[i].id, _info.ItemList[i].num);
                    Single<UnderState>.Instance.items.Add(_item);
                }
                break;
            case RoomType.CLUB_POINT:
                Single<UnionInfo>.Instance.PointGKID = _info.StageId;
                break;
        }

        OnlineMgr.GetSingle().RecJoinFight((RoomType)_info.RoomType, _info.FightTeamId, _info.FightUrl, _info.FightHost, CheckinMainPage);

        GameInfo.InGame = true;
        CheckinMainPage(Single<FightState>.Instance.NeedReconnect);
    }

    /// <summary>
    /// Handles the first reconnect dialog using the fight record saved in PlayerPrefs. Confirm
    /// rejoins at once. Anything else shows a second dialog giving the cooldown seconds for that
    /// fight type, and RealRecConnectDel handles that answer. Fight types not listed give 0
    /// seconds.
    /// </summary>
    private void RecConnectDel(string s)
    {
        string _info = PlayerPrefs.GetString("RecInfo", "null");
        RecInfo myInfo = JsonMapper.Instance.ToObject<RecInfo>(_info);
        if (s.Equals("confirm"))
        {
            RealReConnect(myInfo);
        }
        else
        {
            int _time = 0;
            switch ((FightType)myInfo.FightType)
            {
                case FightType.ARENA:
                    _time = int.Parse(StaticDatar.G.m_base_dic["RecFobirdTime1v1"].val);
                    break;
                case FightType.ARENA3:
                    _time = int.Parse(StaticDatar.G.m_base_dic["RecFobirdTime3v3"].val);
                    break;
                case FightType.CLUB_FUBEN:
                    _time = int.Parse(StaticDatar.G.m_base_dic["RecFobirdTimeClub"].val);
                    break;
                case FightType.UNDER:
                    _time = int.Parse(StaticDatar.G.m_base_dic["RecFobirdTimeUnder"].val);
                    break;
                case FightType.ZHANCHANG:
                    _time = int.Parse(StaticDatar.G.m_base_dic["RecFobirdTimeZc"].val);
                    break;
                case FightType.CLUB_POINT:
                    _time = int.Parse(StaticDatar.G.m_base_dic["RecFobirdTimeClubPoint1v1"].val);
                    break;
            }
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, null, string.Format(StaticDataMgr.GetStr("NeedRecTiper1"), _time), RealRecConnectDel, string.Empty);
        }
    }


    /// <summary>
    /// Confirm rejoins. Declining stores a time, now plus the per-type cooldown (for example "300"
    /// gives now + 300 seconds), in FightState and in PlayerPrefs as a tick string that StartGame
    /// reads back. It then overwrites the saved record with the "null" marker and saves to disk.
    /// Either way it sets InGame and, unless a reconnect is pending, shows the main page.
    /// </summary>
    private void RealRecConnectDel(string s)
    {
        string _info = PlayerPrefs.GetString("RecInfo", "null");
        RecInfo myInfo = JsonMapper.Instance.ToObject<RecInfo>(_info);
        if (s.Equals("confirm"))
        {
            RealReConnect(myInfo);
        }
        else
        {
            switch ((FightType)myInfo.FightType)
            {
                case FightType.ARENA:
                    Single<FightState>.Instance.RecFobirdTime1v1 = DateTime.Now.AddSeconds(double.Parse(StaticDatar.G.m_base_dic["RecFobirdTime1v1"].val));
                    PlayerPrefs.SetString("RecFobirdTime1v1", Single<FightState>.Instance.RecFobirdTime1v1.Ticks.ToString());
                    break;
                case FightType.ARENA3:
					Single<FightState>.Instance.RecFobirdTime3v3 = DateTime.Now.AddSeconds(double.Parse(StaticDatar.G.m_base_dic["RecFobirdTime3v3"].val));
					PlayerPrefs.SetString("RecFobirdTime3v3", Single<FightState>.Instance.RecFobirdTime3v3.Ticks.ToString());
                    break;
                case FightType.CLUB_FUBEN:
					Single<FightState>.Instance.RecFobirdTimeClub = DateTime.Now.AddSeconds(double.Parse(StaticDatar.G.m_base_dic["RecFobirdTimeClub"].val));
					PlayerPrefs.SetString("RecFobirdTimeClub", Single<FightState>.Instance.RecFobirdTimeClub.Ticks.ToString());
                    break;
                case FightType.UNDER:
					Single<FightState>.Instance.RecFobirdTimeUnder = DateTime.Now.AddSeconds(double.Parse(StaticDatar.G.m_base_dic["RecFobirdTimeUnder"].val));
					PlayerPrefs.SetString("RecFobirdTimeUnder", Single<FightState>.Instance.RecFobirdTimeUnder.Ticks.ToString());
                    break;
                case FightType.ZHANCHANG:
					Single<FightState>.Instance.RecFobirdTimeZc = DateTime.Now.AddSeconds(double.Parse(StaticDatar.G.m_base_dic["RecFobirdTimeZc"].val));
					PlayerPrefs.SetString("RecFobirdTimeZc", Single<FightState>.Instance.RecFobirdTimeZc.Ticks.ToString());
                    break;
                case FightType.CLUB_POINT:
                    Single<FightState>.Instance.RecFobirdTimeClubPoint1v1 = DateTime.Now.AddSeconds(double.Parse(StaticDatar.G.m_base_dic["RecFobirdTimeClubPoint1v1"].val));
                    PlayerPrefs.SetString("RecFobirdTimeClubPoint1v1", Single<FightState>.Instance.RecFobirdTimeClubPoint1v1.Ticks.ToString());
                    break;
            }

            PlayerPrefs.SetString("RecInfo", "null");
            HosDiskSaver.GetSingle().Save(true);
			Debug.LogWarning("GameRooter Delete RecInfo");
        }

        GameInfo.InGame = true;
        CheckinMainPage(Single<FightState>.Instance.NeedReconnect);
    }

    /// <summary>
    /// Shows the loader, drops login-scene and UI resources, then either starts the forced guide or
    /// restores saved cooldowns and checks for an unfinished fight. The early return for the
    /// reconnect dialog skips the InGame assignment below; the dialog callbacks set it instead.
    /// </summary>
    public void StartGame()
    {
        Single<UIHandler>.Instance.ShowControl("LoaderControl");
        Single<UIHandler>.Instance.DestroyControl("LoginStateControl");

        if (MonoSingle<DRJMScene>.Instance != null)
        {
            MonoSingle<DRJMScene>.Instance.Release();
        }

        Single<UIHandler>.Instance.ReleaseResource();
        Single<UIHandler>.Instance.ClearMemoryImmediately();

        if (Single<GuideCenter>.Instance.IsInForceGuide && Single<GuideCenter>.Instance.isInitStep)
        {
            GuideStart();
        }
        else
        {
            // A missing key falls back to the current time in ticks, so a cooldown that was never
            // stored counts as already expired.
            string fillString = DateTime.Now.Ticks.ToString();
            Single<FightState>.Instance.QuitFobirdTime1v1 = new DateTime(long.Parse(PlayerPrefs.GetString("QuitFobirdTime1v1", fillString)));
            Single<FightState>.Instance.QuitFobirdTime3v3 = new DateTime(long.Parse(PlayerPrefs.GetString("QuitFobirdTime3v3", fillString)));
            Single<FightState>.Instance.QuitFobirdTimeZc = new DateTime(long.Parse(PlayerPrefs.GetString("QuitFobirdTimeZc", fillString)));
            Single<FightState>.Instance.QuitFobirdTimeUnder = new DateTime(long.Parse(PlayerPrefs.GetString("QuitFobirdTimeUnder", fillString)));
            Single<FightState>.Instance.QuitFobirdTimeClub = new DateTime(long.Parse(PlayerPrefs.GetString("QuitFobirdTimeClub", fillString)));
            Single<FightState>.Instance.RecFobirdTime1v1 = new DateTime(long.Parse(PlayerPrefs.GetString("RecFobirdTime1v1", fillString)));
            Single<FightState>.Instance.RecFobirdTime3v3 = new DateTime(long.Parse(PlayerPrefs.GetString("RecFobirdTime3v3", fillString)));
            Single<FightState>.Instance.RecFobirdTimeZc = new DateTime(long.Parse(PlayerPrefs.GetString("RecFobirdTimeZc", fillString)));
            Single<FightState>.Instance.RecFobirdTimeUnder = new DateTime(long.Parse(PlayerPrefs.GetString("RecFobirdTimeUnder", fillString)));
            Single<FightState>.Instance.RecFobirdTimeClub = new DateTime(long.Parse(PlayerPrefs.GetString("RecFobirdTimeClub", fillString)));
            Single<FightState>.Instance.RecFobirdTimeClubPoint1v1 = new DateTime(long.Parse(PlayerPrefs.GetString("RecFobirdTimeClubPoint1v1", fillString)));
            Single<FightState>.Instance.NeedReconnect = false;
            NGUIDebug.Log("start game False");
            Single<FightState>.Instance.RecInfo = null;
            string _info = PlayerPrefs.GetString("RecInfo", "null");
            Debug.LogWarning("_rec_info=" + _info);
            // "null" is the marker written when no fight record is kept; any other text is parsed
            // as a record.
            if (_info != "null")
            {
                RecInfo myInfo = JsonMapper.Instance.ToObject<RecInfo>(_info);
                if (myInfo != null && myInfo.Uid == GameInfo.UserInfo.UID)
                {
                    DateTime oldTime = DateTime.Parse(myInfo.FightBeginTime);
                    Debug.Log("RecTime:" + oldTime + " Now:" + DateTime.Now);
                    // The dialog is offered only for the same user within RecMaxTime seconds of
                    // the fight start. For example, a limit of "600" and a fight that began 200
                    // seconds ago gives 200 < 600, so the dialog shows.
                    if ((DateTime.Now - oldTime).TotalSeconds < int.Parse(StaticDatar.G.m_base_dic["RecMaxTime"].val))
                    {
                        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, null, (StaticDataMgr.GetStr("NeedRecTiper")), RecConnectDel, string.Empty);
                        return;
                    }
                }
            }

            CheckinMainPage(Single<FightState>.Instance.NeedReconnect);
        }
        GameInfo.InGame = true;
    }

    /// <summary>
    /// Does nothing while a reconnect is pending; otherwise it shows the main page and battery
    /// control and clears the flag.
    /// </summary>
    void CheckinMainPage(bool needReconnect)
    {
        if (needReconnect)
            return;

        Single<UIHandler>.Instance.ShowPage("MainPage");

        Single<UIHandler>.Instance.ShowControl("BatteryControl", 1980);
        Single<FightState>.Instance.NeedReconnect = false;
        NGUIDebug.Log("check main page False");
    }

    void GuideStart()
    {
        Single<GuideHelper>.Instance.Challenge("101");
    }

    /// <summary>
    /// Creates each core object only if none of that type exists yet, so repeated loads do not make
    /// duplicates. It then preloads the role select page and the current career's avatar and
    /// reports full progress. Next it either enters the awake guide's first battle or sets the
    /// camera to CREATE mode and shows the role select page after 1.2.
    /// </summary>
    void LoadGame()
    {
        Single<UIHandler>.Instance.ShowControl("BroadCastControl", 990);

        if (UnityEngine.Object.FindObjectOfType<GameMain>() == null)
        {
            Single<UIHandler>.Instance.GetUnitInstance("GameMain", MonoSingle<GameLogical>.Instance.transform, Vector3.one);
        }

        if (UnityEngine.Object.FindObjectOfType<AvatarBank>() == null)
        {
            Single<UIHandler>.Instance.GetUnitInstance("AvatarBank", MonoSingle<GameLogical>.Instance.transform, Vector3.one);
        }

        if (UnityEngine.Object.FindObjectOfType<SkillHelpMo>() == null)
        {
            Single<UIHandler>.Instance.GetUnitInstance("SkillHelpMo", MonoSingle<GameLogical>.Instance.transform, Vector3.one);
        }

        if (UnityEngine.Object.FindObjectOfType<LobbyConfig>() == null)
        {
            Single<UIHandler>.Instance.GetUnitInstance("LobbyConfig", MonoSingle<GameLogical>.Instance.transform, Vector3.one);
        }

        if (UnityEngine.Object.FindObjectOfType<MainCamera>() == null)
        {
            Single<UIHandler>.Instance.GetUnitInstance("MainCamera", MonoSingle<GameLogical>.Instance.transform, Vector3.one);
        }

        // 预加载选人界面
        Single<UIHandler>.Instance.PreLoadPage("SelectRolePage", null, false);
        // Preloads using the NClass entry for the currently selected career.
        PreLoad(StaticDatar.GetSingle().m_NClass_dic.GetElement(Single<SelectServerState>.Instance.curCareer));

        Single<EventManager>.Instance.SendEvent<float>("LoginProgress", 1);

        if (Single<GuideCenter>.Instance.IsInAwakeGuide && !FirstBattleHelper.InFirstBattle)
        {
            Single<UIHandler>.Instance.ShowControl("LoaderControl");
            Single<GuideCenter>.Instance.Init(1);
            FirstBattleHelper.FirstBattle();
        }
        else
        {
            MainCamera.GetSingle().SetInfo(null, CameraMode.CREATE, null, false, 1f);

            Single<TimerMgr>.Instance.Wait(1.2f, delegate()
            {
                Blocker.Instance.Block = false;
                Single<UIHandler>.Instance.ShowPage("SelectRolePage&1");
            });
        }

        // Clears memory and then notifies services that static data is loaded.
        Single<UIHandler>.Instance.ClearMemoryImmediately();
		ServiceManager.NotifyStaticDataLoaded();
    }

    /// <summary>
    /// The four message tables are appended under "des" before LoadGame, so their strings are
    /// available when its pages are shown.
    /// </summary>
    public void End()
    {
        Localization.Append("des", StaticDatar.GetSingle().m_MsgList_dic.StringDic);
        Localization.Append("des", StaticDatar.GetSingle().m_MsgList1_dic.StringDic);
        Localization.Append("des", StaticDatar.GetSingle().m_MsgList2_dic.StringDic);
        Localization.Append("des", StaticDatar.GetSingle().m_MsgList3_dic.StringDic);
        LoadGame();
    }

    /// <summary>
    /// Raises mProgress by speed times deltaTime while it is below the step target, clamped only at
    /// 1, so it can pass the target. For example, 0.19 + 0.04 * 0.5 = 0.21 with a target of 0.2,
    /// and then it stops. The progress event is sent every frame, even while Idle.
    /// </summary>
    public void Update(float deltaTime)
    {
        if (mProgress < mTargetProgress)
        {
            mProgress += speed * deltaTime;
            if (mProgress >= 1)
            {
                mProgress = 1;
            }
        }

        Single<EventManager>.Instance.SendEvent<float>("LoginProgress", mProgress);

        switch (mState)
        {
            case State.Idle:
                break;
            case State.ROLE_LIST:
                mState = State.Idle;
                speed = 0.04f;
                mTargetProgress = 0.1f;
                GetRoleList();
                break;
            case State.SDATA_LOAD:
                mState = State.Idle;
                speed = 0.04f;
                mTargetProgress = 0.5f;
                if (!Config.useLocalData)
                {
                    DownloadStaticData();
                }
                else
                    OnStaticDataLoadFinish();
                break;
            case State.SDATA_PARSE:
                mState = State.Idle;
                speed = 0.04f;
                mTargetProgress = 0.7f;
                // Ends the UnzipData and ReadFileThread entries in ThreadMgr before the data is
                // checked and parsed.
                Single<ThreadMgr>.Instance.End("UnzipData");
                Single<ThreadMgr>.Instance.End("ReadFileThread");
                Single<EventManager>.Instance.SendEvent("StaticDataLoadFinish");
                // The md5 check runs only when there is downloaded text and version info. A
                // mismatch leaves the state Idle with speed 0, so loading stops here.
                if (sdata != null && Single<GameInfo>.Instance.versionInfo != null && !Single<Utility>.Instance.CheckKey(sdata, Single<GameInfo>.Instance.versionInfo.md5))
                {
                    mState = State.Idle;
                    speed = 0;
                    break;
                }
                // Parsing moves to a worker thread only for downloaded data with threading
                // enabled; otherwise it runs inline in this Update.
                if (!Config.useLocalData && !Single<ThreadMgr>.Instance.disableThread)
                {
                    Single<ThreadMgr>.Instance.Start("ParseStaticData", new Thread(() => ParseStaticData()), null);
                }
                else
                    ParseStaticData();
                break;
            case State.HOT_FIX_LOAD:
                mState = State.Idle;
                speed = 0.04f;
                mTargetProgress = 0.8f;
                Single<ThreadMgr>.Instance.End("ParseStaticData");
                LoadHotfix();
                break;
            case State.HOT_FIX_PARSE:
                speed = 0.04f;
                mTargetProgress = 0.9f;
                mState = State.Idle;
                // Empty hotscripts skip both the md5 check and parsing, and go straight to OVER.
                if (!string.IsNullOrEmpty(Single<HotfixManager>.Instance.hotscripts))
                {
                    if (!Single<Utility>.Instance.CheckKey(Single<HotfixManager>.Instance.hotscripts, Single<GameInfo>.Instance.versionInfo.hot_md5))
                    {
                        // On an md5 mismatch the state is already Idle, so with speed 0 the
                        // machine stops before OVER.
                        speed = 0;
                        break;
                    }

                    Single<HotfixManager>.Instance.parse();
                }

                mState = State.OVER;
                break;

            case State.OVER:
                mState = State.Idle;
                // Speed 5 with target 1 fills the rest of the bar quickly: from 0.9 it takes 0.02
                // units of deltaTime. EndAll then stops all remaining ThreadMgr threads.
                speed = 5;
                mTargetProgress = 1;
                Single<ThreadMgr>.Instance.EndAll();
                break;
        }
    }
}
