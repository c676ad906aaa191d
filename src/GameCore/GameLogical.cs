/*
 * Acts as a persistent scene controller that boots services, loads localized message tables and
 * registers event listeners in Awake, then drives the process and timer managers every frame from
 * LateUpdate. Unity lifecycle callbacks feed in here: pause and focus changes trigger a server
 * time sync, SDK resume and sound muting, and the log callback stores exceptions and may offer a
 * quit dialog. The Escape key is read each frame, either directly or through a short double-press
 * window. ResetGame tears down shared singletons and is the common core of Relogin, SwitchRole and
 * ReConnect, and time scale can be toggled through StopTime and ResumeTime.
 */
using UnityEngine;
using System;
using System.Collections;
using ValneLix;

namespace GameCore
{
	public class GameLogical : MonoSingle<GameLogical>
	{
        [NonSerialized]
        public bool FirstShowAnnounce = true;
        /// <summary>
        /// Created only when running in the editor, so it stays null on device builds.
        /// </summary>
        private DataMaker m_data_maker;
		public PLATFORM test_platform;
        public int test_guide_step;
        public int test_plot_group;
        public bool test_mode;
        public bool test_first_challenge;
        public bool test_local_hotfix;
        public string test_store_type;
        public string test_switch_uid = string.Empty;

        /// <summary>
        /// Gates all Escape handling in LateUpdate; nothing in this class changes it from true.
        /// </summary>
        private bool IsBackBtnEnable= true;
        private int err_count = 0;

        #region EscapeAction
        /// <summary>
        /// Set by a first Escape press while the double-press window is open; cleared either by a
        /// second press or by the timeout.
        /// </summary>
        private bool waiteDableEscape   = false;// 等待双击
        private float firstEscapeTime   = 0f;
        /// <summary>
        /// Window in seconds for a second Escape press to count as a double press.
        /// </summary>
        private float ESCAPE_TIME_OUT   = 0.2f; // 两次单击时间差异
        #endregion


        public void SyncLog(string log) {
        }
        /// <summary>
        /// Clears the stored exception log and forces a disk save so the cleared state persists.
        /// </summary>
        private void SyncSuc(uint id, object msg) {
            PlayerPrefs.DeleteKey("ExceptionLog");
            HosDiskSaver.GetSingle().Save(true);
        }

        private void SyncTimeSuc(uint id, object msg) { }

        /// <summary>
        /// Runs on resume only (paused false); the time sync request needs loaded static data and a
        /// non-empty cookie, while the SDK resume hook runs regardless.
        /// </summary>
        void OnApplicationPause(bool paused) {
            if (StaticDatar.IsLoaded && !paused) {
                if (!string.IsNullOrEmpty((string)GameInfo.Cookie)) {
                    NetworkFrame.NetworkArgument args = new NetworkFrame.NetworkArgument();
                    args.AddParam("branch", (string)GameInfo.Cookie);
                    NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_PING, args, SyncTimeSuc);
                }
            }
            if (!paused) {
                SDKManager.OnApplicationResume();
            }
        }

        /// <summary>
        /// Mutes sound while the app lacks focus and unmutes it when focus returns.
        /// </summary>
        void OnApplicationFocus(bool focused)
        {
            if (focused)
            {
                SoundMgr.GetSingle().Mute(false);
            }
            else
            {
                SoundMgr.GetSingle().Mute(true);
            }
        }

        void Awake()
        {
			Debug.Log("[GameLogic] Awake");
			// The command line control is shown before services start, which lets HandleLog write
			// exceptions to it afterwards.
			Single<UIHandler>.Instance.ShowControl("CommandLineControl", 2200);
            // 服务列表启动
            ServiceManager.LanchAllServices();
            SDKManager.OnGameLogicAwake();
			Single<EventManager>.Instance.AddListener<string>("FOCUSESWITCH",OnFocuseSwitch);
            // Keeps this object alive across scene loads, so the listeners and log callback
            // registered here stay active until OnDestroy.
            DontDestroyOnLoad(gameObject);
            Single<EventManager>.Instance.AddListener(EVENTTYPE.SWITCH_DAY.ToString(), Single<GameInfo>.Instance.ClearRecord);
			Single<EventManager>.Instance.AddListener<string>("TimeInvalid", TimeInvalid);
			
			// Every text asset listed in the reference is appended to Localization before GameInit
			// runs, so later Localization.Get calls can resolve keys.
			TextReference tr = Resources.Load<TextReference> ("LocalDynamicRes/MsgListRef");
			foreach (TextAsset ta in tr.targetList) {
				Debug.Log("[GameLogic] Add TextAsset: " + ta.name);
				Localization.Append(ta);
			}

			// Falls back to the given default when the manifest has no affcode entry.
			Config.affcode = GameManifestManager.TryGet("affcode", "solroria");
            Single<EventManager>.Instance.AddListener<JsonData>("BatteryChanged", OnBatteryChanged);
            GameInit();
             
            // Registered last, so exceptions thrown earlier in Awake are not routed through
            // HandleLog.
            Application.RegisterLogCallback(HandleLog);
        }

        /// <summary>
        /// Expects level and scale as numeric JSON fields; for example level 45 and scale 100 give
        /// a battery value of 0.45.
        /// </summary>
        public void OnBatteryChanged(JsonData jo)
        {
            Debug.Log("[GameLogic] reviced battery changed msg, jo: " + jo);
            int level = int.Parse(jo["level"].ToString());
            float scale = float.Parse(jo["scale"].ToString());
            PlatformProxy.Instance.battery_val = level / scale;
        }

        /// <summary>
        /// Maps the string payload onto the focus handler; any value other than "true" counts as
        /// losing focus.
        /// </summary>
        private void OnFocuseSwitch(string msg)
        {
            if (msg == "true")
            {
                this.OnApplicationFocus(true);
            }
            else
            {
                this.OnApplicationFocus(false);
            }
        }

        /// <summary>
        /// Every exception is echoed to the command line control; the counting, saving and dialog
        /// below happen only when the close_log switch is not set.
        /// </summary>
        void HandleLog(string msg, string stack, LogType type) {
            if (type == LogType.Exception) CommandLineControl.Instance.WriteLine(LogLevel.Error, msg + "\n" + stack);
            // Default cap used until static data is loaded, after which max_err comes from the
            // base table.
            int max_err = 10;//10个exception不弹窗了
            if (StaticDatar.IsLoaded) {
                max_err = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("max_err").val);
                if (StaticDatar.GetSingle().m_base_dic.ContainsKey("close_log") && StaticDatar.GetSingle().m_base_dic.GetElement("close_log").val == "1")
                    return;
            }
            // Exceptions beyond the cap stop being counted or saved; the counter goes back to zero
            // only in ResetGame.
            if (type == LogType.Exception && err_count <= max_err) {
                err_count++;
                string val = msg + "\n" + stack;
                SyncLog(val);
                // The latest exception text overwrites the previous one in PlayerPrefs and is
                // saved immediately, so it survives a crash.
                PlayerPrefs.SetString("ExceptionLog", val);
                HosDiskSaver.GetSingle().Save(true);
                // In debug mode each counted exception opens a confirm dialog, and confirming
                // force-quits the game.
                if (err_count > max_err * 2 || Config.ModeDebug) {
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get("detectExcep"), (string m) => {
                        if (m.Equals("confirm")) {
                            Functions.ForceQuitGame();
                        }
                    }, true, val);
                }
            }
        }

        void GameInit() {
			Debug.Log("[GameLogic] GameInit");
            Config.CommonSet();
            // Local data refresh is only attempted inside the editor and only when
            // Config.useLocalData is set.
            if (Application.isEditor)
            {
                m_data_maker = new DataMaker();
                if (Config.useLocalData) m_data_maker.TryRefresh();
            }
            Single<GameRooter>.Instance.Init();
        }

        /// <summary>
        /// Removes the listeners added in Awake and unhooks the log callback, so no handler points
        /// at the destroyed object.
        /// </summary>
        void OnDestroy() {
			Single<EventManager>.Instance.RemoveListener(EVENTTYPE.SWITCH_DAY.ToString(), Single<GameInfo>.Instance.ClearRecord);
			Single<EventManager>.Instance.RemoveListener<string>("TimeInvalid", TimeInvalid);
			Single<EventManager>.Instance.RemoveListener<string>("FOCUSESWITCH", OnFocuseSwitch);
			Single<EventManager>.Instance.RemoveListener<JsonData>("BatteryChanged", OnBatteryChanged);
            Application.RegisterLogCallback(null);
        }

        void Start() {
            SoundMgr.GetSingle().play_bgm("login", 1);
        }

		/// <summary>
		/// Process and timer managers are ticked here every frame with the frame delta, before
		/// Escape input is checked.
		/// </summary>
		void LateUpdate() {
            Single<ProcessManager>.Instance.Update();
            Single<TimerMgr>.Instance.Update(Time.deltaTime);
            #region
            if (IsBackBtnEnable)
            {
                // With this cui value, Escape goes through the double-press logic; otherwise every
                // press is handled at once as a single escape.
                if (GameInfo.Instance.versionInfo != null && GameInfo.Instance.versionInfo.cui == 1991)
                {
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        if (!waiteDableEscape)
                        {
                            waiteDableEscape    = true;
                            firstEscapeTime     = Time.time;
                        }
                        else
                        {
                            waiteDableEscape    = false;
                            OnDoubleEscape();
                            print("DoubleTime: " + (Time.time - firstEscapeTime));
                        }
                    }
                    // Trace: a press at 1.00 s opens the window; a second press at 1.15 s is a
                    // double; with no second press, the first frame at or after 1.20 s fires the
                    // single escape.
                    if (waiteDableEscape && (Time.time - firstEscapeTime) >= ESCAPE_TIME_OUT)
                    {
                        waiteDableEscape = false;
                        OnSingleEscape();
                    }
                }
                else
                {
                    if (Input.GetKeyDown(KeyCode.Escape))
                        OnSingleEscape();
                }
            }
#endregion
        }

        /// <summary>
        /// An active loader screen swallows the key. Otherwise the current page goes back, or the
        /// quit dialog opens when there is no page view or a forced guide is running.
        /// </summary>
        private void OnSingleEscape()
        {
            //如果有loader界面。不执行其他操作
            if (Single<UIHandler>.Instance.LoadedControlAndActive("LoaderControl"))
            {
                return;
            }
            PageInfo info = Single<UIHandler>.Instance.GetCurrentPageInfo();
            if (info != null && info.view != null && !Single<GuideCenter>.Instance.IsInForceGuide)
            {
                info.view.ShowLastPage();
            }
            else
            {
                QuitGameWithDialog();
            }
            return;
        }

        /// <summary>
        /// Toggles the command line console only when version info is present with the same cui
        /// value checked in LateUpdate.
        /// </summary>
        private void OnDoubleEscape()
        {
            Debug.Log("GameInfo.Instance.versionInfo : " + GameInfo.Instance.versionInfo);
            if (GameInfo.Instance.versionInfo != null)
            {
                Debug.Log("CUI: " + GameInfo.Instance.versionInfo.cui);
                if (GameInfo.Instance.versionInfo.cui == 1991)
                {
                    CommandLineControl.Instance.SwitchVisible();
                }
            }
        }

#region Quit_Game
        /// <summary>
        /// Coroutine that shows the quit dialog and yields every frame; only the cancel path sets
        /// the flag that ends the loop.
        /// </summary>
        public IEnumerator Task_RequestQuitGame()
        {
            bool onCancel = false;
            QuitGameWithDialog(() =>
            {
                onCancel = true;
            });

            while (!onCancel)
                yield return null;

        }

        /// <summary>
        /// Confirm calls OnQuitGame; any other dialog result calls onCancel when one was given.
        /// </summary>
        public void QuitGameWithDialog(System.Action onCancel = null)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get("DialogQuitWarning"), (string msg) => 
			{
				if (msg.Equals("confirm"))
				{
					OnQuitGame();
				}
				else if (onCancel != null)
				{
                    	onCancel();
                }
			}, true, string.Empty);
        }
        /// <summary>
        /// 结束游戏
        /// </summary>
        public void OnQuitGame()
        {
            // 走一个dailyNotification流程
            HOSLocalNotificationTaskManager.Instance.GenNotificationAndSchedule();

            // 推送进入后台游戏事件
            SDKManager.OnWillCloseGame();

            // Notifications are scheduled and the SDK is told before the application is asked to
            // quit.
            Application.Quit();
        }
#endregion

		/// <summary>
		/// Reports the cheat to the server when notification is enabled, then, when forced logout
		/// is enabled, shows a dialog whose confirm does a full relogin that also drops fight info.
		/// </summary>
		private void TimeInvalid(string msg)
		{
			//发个log通知到服务器
			if (SyncDef.ClientCheatNotify) {
				NetworkFrame.NetworkArgument cheatArg = new NetworkFrame.NetworkArgument();
				cheatArg.AddParam("$id",(string)GameInfo.Cookie);
				cheatArg.AddParam("tag","1");
				NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_LOG_CHEAT,cheatArg,CheatDel);
			}
			if (SyncDef.ClientCheatOut) {
				// These two message sources skip the logout dialog, but the server report above
				// has already been sent.
				if (msg == "socket" || msg == "dog") return;
				string sss = string.Empty;
				// The raw message is shown as the dialog title only in debug mode; otherwise the
				// title is empty.
				if (Config.ModeDebug) sss = msg;
				Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly,sss,StaticDataMgr.GetStr("CheatTimeError"),(string s) => { GameLogical.Instance.Relogin(true); }, string.Empty);
			}
		}
		private void CheatDel(uint id,object msg){}

		/// <summary>
		/// Stops threads and timers before clearing network and game info, so no queued work runs
		/// against the cleared state; the flag is passed through to FightRelease.
		/// </summary>
		public void ResetGame(bool _remove_fight_info) {
            Single<ThreadMgr>.Instance.EndAll();
            Single<TagsManager>.Instance.raidReq.Clear();
            Single<UserDataLoader>.Instance.Release();
            Single<TimerMgr>.Instance.Clear();
            // Restarts the exception cap used by HandleLog for the new session.
            err_count = 0;
            if (CgRoot.GetSingle() != null) {
                CgRoot.GetSingle().ForceSkip();
            }
            // Fight data is released only when both God and FightCenter singletons exist.
            if (God.GetSingle() != null && FightCenter.GetSingle() != null) {
                FightCenter.GetSingle().FightRelease(_remove_fight_info);
            }
            NetworkFrame.NetworkHandler.Instance.Clear();
            GameInfo.ResetInfo();
            Single<ObscuredMgr>.Instance.StopDetection();
            Blocker.Instance.Block = false;
            Single<UIHandler>.Instance.HideAllControl();
            MessageCenter.GetSingle().Close();
            MonoSingle<UIScene>.Instance.Release();
        }

        /// <summary>
        /// UI and resources are released immediately before the reset, then the GameRooter task is
        /// started again as a coroutine to rebuild the game flow.
        /// </summary>
        public void Relogin(bool _remove_fight_info = false) {
            Single<UIHandler>.Instance.ReleaseImmediately();
            ResMgr.GetSingle().ReleaseImmediately();
            ResetGame(_remove_fight_info);
            CoroutineService.Start(Single<GameRooter>.Instance.Task());
        }

        /// <summary>
        /// 登出后调用方法，菜单按钮使用
        /// </summary>
        public void SwitchRole() {
            // Clearing the role list and showing the role selection page happen before ResetGame,
            // which hides all controls afterwards.
            Single<SelectServerState>.Instance.RoleList = null;
            Single<UIHandler>.Instance.ShowPage("SelectRolePage&2");
            ResetGame(false);
        }

        /// <summary>
        /// Unlike Relogin, only the user data loader is started again, without releasing UI or
        /// resources or restarting GameRooter.
        /// </summary>
        public void ReConnect() {
            ResetGame(false);
            Single<UserDataLoader>.Instance.Init();
        }

        public void UnLoadUnUsed() {
        }

        #region Control_TimeScale

        /// <summary>
        /// Reports the flag set by StopTime and cleared by ResumeTime; changes made to
        /// Time.timeScale elsewhere are not reflected.
        /// </summary>
        public bool isPaused() {
            return paused;
        }
        private bool paused;
        public void ResumeTime() {
            Time.timeScale = 1f;
            paused = false;
        }

        public void StopTime() {
            // A time scale of zero freezes scaled time, including Time.deltaTime passed to
            // TimerMgr in LateUpdate.
            Time.timeScale = 0f;
            paused = true;
        }

        #endregion
    }
}
