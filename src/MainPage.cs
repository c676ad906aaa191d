/*
 * MainPage is the lobby screen's controller. Awake binds its buttons to page navigation and
 * registers event listeners, and OnDestroy removes the same listeners. RefreshView decides which
 * entry buttons and badges are visible. It queues scene, camera, lobby and memory work as SceneMgr
 * tasks, and once GameInfo.LoadHall completes it rebuilds the fold and cultivate menus and the
 * wish and next-system hints. The PVE and PVP mode models are built lazily on first use and then
 * kept, so later calls only update their lock and info text. Team requests are held in m_raid_req,
 * which shares TagsManager's list, and drive the invite button and its counter.
 */
using GameCore; using NetworkFrame; using UnityEngine; public class MainPage : GameCore.View { [UIComponent("MailBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton MailBtn;
	[UIComponent("ChatBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton ChatBtn;
	[UIComponent("FriendBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton FriendBtn;
	[UIComponent("ActivityBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton ActivityBtn;
	[UIComponent("AnnounceBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton AnnounceBtn;
	[UIComponent("TaskBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton TaskBtn;
	[UIComponent("RewardBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton RewardBtn;
	[UIComponent("FightValueLabel", UIComponentAttribute.E_KeyType.Name, true)] private UILabel mFightValueLabel;
	[UIComponent("InvitBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton InvitBtn;
	[UIComponent("FirstChargeBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton FirstChargeBtn;
	[UIComponent("FightValue", UIComponentAttribute.E_KeyType.Name, true)] public UITable table;
	public UILabel nextTip;
	public GameObject nextNode;
	[UIComponent("MarketBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton MarketBtn;
	[UIComponent("ScoreboardBtn", UIComponentAttribute.E_KeyType.Name, true)] public UIButton ScoreboardBtn;
	/// <summary>
	/// Bound by hierarchy path rather than by name, so moving InvitBtn or its TipNumer child in the
	/// prefab breaks this lookup.
	/// </summary>
	[UIComponent("TopLeft/Offset/InvitBtn/TipNumer", UIComponentAttribute.E_KeyType.Hierarchy, true)] public TipNumer ZuduiTiper;
	[UIComponent("Right/Offset/AdvBtn/offset/TagUnit", UIComponentAttribute.E_KeyType.Hierarchy, true)] public UnityEngine.GameObject EventTiper;
	[UIComponent("TopRight/Offset", UIComponentAttribute.E_KeyType.Hierarchy, true)] private UIGrid mTopRightGrid;
	[UIComponent("CarnivalBtn", UIComponentAttribute.E_KeyType.Name, true)] private UIButton mCarnivalBtn;
	[UIComponent("InvitCodeBtn", UIComponentAttribute.E_KeyType.Name, true)] private UIButton mInvitCodeBtn;
	[UIComponent("ChargeGiftBtn", UIComponentAttribute.E_KeyType.Name, true)] private UIButton mChargeGiftBtn;
	[UIComponent("BattleBtn", UIComponentAttribute.E_KeyType.Name, true)] private UIButton mBattleBtn;
	[UIComponent("AdvBtn", UIComponentAttribute.E_KeyType.Name, true)] private UIButton mAdvBtn;
	[UIComponent("BottomRight", UIComponentAttribute.E_KeyType.Name, true)] private FoldMenu mFoldMenu;
	[UIComponent("PlayerInfoUnit", UIComponentAttribute.E_KeyType.Name, true)] private PlayerInfoUnit mPlayerInfoUnit;
	[UIComponent("GuideBtn", UIComponentAttribute.E_KeyType.Name, true)] private GameObject mGuideBtnObj;
	[UIComponent("Ani", UIComponentAttribute.E_KeyType.Name, true)] private UIAnimController mAni;
	/// <summary>
	/// Read nowhere in this class; quality tracking goes through q instead.
	/// </summary>
	private QUALITY curQuality;
	/// <summary>
	/// q holds the quality last applied, so RefreshView can spot a change. The two node lists are
	/// built on first refresh and reused afterwards. Awake must run InitComponents first, because
	/// every attribute-bound field used below stays null until it does.
	/// </summary>
	public GameObject wishBtn; private QUALITY q; private bool initOnlinePlayers; public GuideMsgDialog wishDialog; public BoardUnit targetBoard; public BoardUnit cultivateBoard; public GameObject targetTag; public UILabel wishTip; public UISprite nextIcon; public UILabel NextSysName; public System.Collections.Generic.List<GameObject> effs = new System.Collections.Generic.List<GameObject>(); public UIGrid topRightGrid; public GameObject QuestionBtn; public GameObject QuestiongTag; private System.Collections.Generic.List<ModeAccessModel> mFoldMenuNodeModelList = new System.Collections.Generic.List<ModeAccessModel>(); private System.Collections.Generic.List<ModeAccessModel> mCultivateMenuNodeModelList = new System.Collections.Generic.List<ModeAccessModel>(); private PlayModePageModel mPvpModePageModel; private PlayModePageModel mPveModePageModel; private ModeAccessModel _battleFieldMode; private ModeAccessModel _jjcFiledMode; private float delay; public GameObject NewOpenTargetObj; public FoldMenu FoldMenu { get { return mFoldMenu; } } public void Awake() { UIComponentAttribute.InitComponents(base.gameObject, this);
		// EventDelegate.Set replaces any callbacks already on the button, so each button ends up
		// with exactly the one handler given here.
		EventDelegate.Set(MailBtn.onClick, new EventDelegate.Callback(OnMail));
		EventDelegate.Set(FriendBtn.onClick, new EventDelegate.Callback(OnFriend));
		EventDelegate.Set(MarketBtn.onClick, new EventDelegate.Callback(ShowMarket));
		EventDelegate.Set(ScoreboardBtn.onClick, new EventDelegate.Callback(OnScoreboard));
		EventDelegate.Set(mBattleBtn.onClick, new EventDelegate.Callback(OnPvp));
		EventDelegate.Set(mAdvBtn.onClick, new EventDelegate.Callback(OnPve));
		EventDelegate.Set(ChatBtn.onClick, new EventDelegate.Callback(OnChat));
		EventDelegate.Set(TaskBtn.onClick, new EventDelegate.Callback(OnTask));
		EventDelegate.Set(mCarnivalBtn.onClick, new EventDelegate.Callback(OnCarnival));
		EventDelegate.Set(RewardBtn.onClick, new EventDelegate.Callback(OnReward));
		EventDelegate.Set(mPlayerInfoUnit.Btn.onClick, new EventDelegate.Callback(OnPlayer));
		EventDelegate.Set(InvitBtn.onClick, new EventDelegate.Callback(InvitB));
		EventDelegate.Set(ActivityBtn.onClick, new EventDelegate.Callback(ActivityB));
		EventDelegate.Set(AnnounceBtn.onClick, new EventDelegate.Callback(AnnounceB));
		EventDelegate.Set(FirstChargeBtn.onClick, new EventDelegate.Callback(FirstChargeB));
		EventDelegate.Set(mChargeGiftBtn.onClick, new EventDelegate.Callback(OnChargeGift));
		EventDelegate.Set(mInvitCodeBtn.onClick, new EventDelegate.Callback(OnInvitCode));
		UIEventListener.Get(mGuideBtnObj).onClick = OnFunctionAccess;
		// Attaches the TopBar control at depth 4 and, once it is created, limits it to three
		// resource types in this order: AztecPoint, Gold, Diamond.
		Single<UIHandler>.Instance.AddControl("MainPage", "TopBar", 4, delegate(GameObject go) { TopBar topBar = go.GetComponent<TopBar>(); topBar.SetResourceType(new int[] { (int)E_ResourceType.AztecPoint, (int)E_ResourceType.Gold, (int)E_ResourceType.Diamond }); }
		);
		Single<UIHandler>.Instance.AddControl("MainPage", "MiniChatControl", 5, null);
		MonoSingle<UIScene>.Instance.ResetSelfAavatar();
		// Each listener added here has a matching RemoveListener in OnDestroy. Any new
		// subscription needs both, or the singleton EventManager keeps calling into a destroyed
		// page.
		Single<EventManager>.Instance.AddListener<string>("HERO_CLICK", HeroDetail);
		Single<EventManager>.Instance.AddListener("Login", FoldReset);
		Single<EventManager>.Instance.AddListener<int>("CULTIVATE_EVENT", OnCultivateGroup);
		Single<EventManager>.Instance.AddListener("FoldNewOpenAnimEnd", FoldNewOpenAnimEnd);
		Single<EventManager>.Instance.AddListener<int>("SystemNewOpen", SystemNewOpen);
		Single<EventManager>.Instance.AddListener("CLICK_EMPTY", CloseBoard);
		// During a forced guide the NPCs stay hidden here; RefreshView later shows only NPC 10002
		// in that case.
		if (!Single<GuideCenter>.Instance.IsInForceGuide)
		{
			MonoSingle<UIScene>.Instance.ShowAllNpc();			
		}
		
		q = Config.Quality;
		MainCamera.GetSingle().SetCameraByCache("MainPage");
		// Both boards must be initialised before RefreshView calls SetInfo on them or queries
		// IsShow.
		targetBoard.Init(); cultivateBoard.Init();
	}
	public void OnChargeGift() { Single<UIHandler>.Instance.ShowPage("TimeGiftPage"); }
	public void OnInvitCode() { Single<UIHandler>.Instance.ShowPage("InvitePage"); }
	/// <summary>
	/// Handler for the fold menu's new-open animation end. It runs the after-refresh step and only
	/// then clears the Blocker block.
	/// </summary>
	private void FoldNewOpenAnimEnd() { AfterRefreshView();	Blocker.Instance.Block = false;
		
		}
	/// <summary>
	/// Runs on CLICK_EMPTY and from SyncFoldMenu. It folds whichever board is open: the target
	/// board through its switch, and the cultivate board with state 0, which toggles it.
	/// </summary>
	private void CloseBoard() {
		if (targetBoard.IsShow) OnTargetGroup();
		if (cultivateBoard.IsShow) OnCultivateGroup(0);
	}
	private void OnCarnival() {
		Single<UIHandler>.Instance.ShowPage("CarnivalPage");
	}
	public override bool UISound { get { return false; } }
	/// <summary>
	/// The back action on the lobby asks to quit the game instead of returning to an earlier page.
	/// </summary>
	public override void ShowLastPage() { MonoSingle<GameLogical>.Instance.QuitGameWithDialog(null); }
	/// <summary>
	/// Resets the wish-tip delay and marks online players for reload, so the next RefreshView
	/// queues the friend and lobby sync again. If the current city object exists but is inactive,
	/// the main city and non-world mode are restored.
	/// </summary>
	void OnEnable() { delay = 0;
		initOnlinePlayers = true;
		if (World.GetSingle().curCity != null && !World.GetSingle().curCity.activeSelf) {
			World.GetSingle().SetMainCity();
			World.GetSingle().SetWorld(false);
		}
		
	}
	public void OnWish() {
		Single<UIHandler>.Instance.ShowPage("WishGiftPage");
	}
	private void HeroDetail(string id) {
		// Page names carry arguments after '&'; here the clicked hero id is appended, for example
		// "CharacterInfoPage&42".
		Single<UIHandler>.Instance.ShowPageDelay("CharacterInfoPage&" + id);
	}
	void OnDestroy() { Single<EventManager>.Instance.RemoveListener<string>("HERO_CLICK", HeroDetail);
		Single<EventManager>.Instance.RemoveListener("Login", FoldReset);
		Single<EventManager>.Instance.RemoveListener<int>("CULTIVATE_EVENT", OnCultivateGroup);
		Single<EventManager>.Instance.RemoveListener("FoldNewOpenAnimEnd", FoldNewOpenAnimEnd);
		Single<EventManager>.Instance.RemoveListener<int>("SystemNewOpen", SystemNewOpen);
		Single<EventManager>.Instance.RemoveListener("CLICK_EMPTY", CloseBoard); }
	void OnReward() { Single<UIHandler>.Instance.ShowPageDelay("SignPage&0"); }
	void OnTask() { Single<UIHandler>.Instance.ShowPageDelay("ActivityPage"); }
	void OnPlayer() { Single<UIHandler>.Instance.ShowPageDelay("SelfPage"); }
	void AnnounceB() { Single<UIHandler>.Instance.ShowPageDelay("AnnouncePage"); }
	void ActivityB() { Single<UIHandler>.Instance.ShowPageDelay("DynamicPage"); }
	void FirstChargeB() { Single<UIHandler>.Instance.ShowPageDelay("FirstPayPage"); }
	/// <summary>
	/// The AdvEventHelper check applies the Period limit and presumably shows its own hint when it
	/// fails; the page opens only when the check returns true. OnTreasureCave and OnBlackMarcket
	/// follow the same pattern.
	/// </summary>
	void OnAdvKin() {
		if (AdvEventHelper.CheckLimitAndShowHint(AdvEventLimit.Period, new AdvEventType[] { AdvEventType.Gladiator }))
			Single<UIHandler>.Instance.ShowPageDelay("AdventureKinDetailPage");
	}
	void OnTreasureCave() {
		if (AdvEventHelper.CheckLimitAndShowHint(AdvEventLimit.Period, new AdvEventType[] { AdvEventType.ElementCave, AdvEventType.GoblinCave }))
			Single<UIHandler>.Instance.ShowPageDelay("TreasureCavePage");
	}
	void OnBlackMarcket() {
		if (AdvEventHelper.CheckLimitAndShowHint(AdvEventLimit.Period, new AdvEventType[] { AdvEventType.BlackMarcket })) {
			// The shop type is passed as its integer value after '&'.
			Single<UIHandler>.Instance.ShowPageDelay("ShopPage&" + ((int)E_ShopType.HEI_SHOP).ToString());
		}
	}
	/// <summary>
	/// Toggles the target board, then recomputes its badge, because the badge is hidden while the
	/// board is open.
	/// </summary>
	public void OnTargetGroup() {
		targetBoard.SwitchState();
		RefrshTargetTag();
	}
	/// <summary>
	/// State 0 toggles the cultivate board, 1 plays the fold animation and 2 plays the unfold
	/// animation. Any other value leaves the board alone and only refreshes the badge.
	/// </summary>
	public void OnCultivateGroup(int state) {
		if (0 == state) cultivateBoard.SwitchState();
		else if(1 == state) cultivateBoard.PlayFoldAnim();
		else if(2 == state) cultivateBoard.PlayUnfoldAnim();
		RefrshCultivateTag();
	}
	private void OnWorldBoss() { Single<UIHandler>.Instance.ShowPageDelay("AdventureEvilPage"); }
	/// <summary>
	/// Builds the PVP mode model once, with three access points in this order: ids 4, 7 and 10. The
	/// arena and battlefield entries are also kept in fields so OnPvp can update their info text on
	/// every open.
	/// </summary>
	private void InitPvpMode() {
		if (mPvpModePageModel == null) {
			mPvpModePageModel = new PlayModePageModel();
			mPvpModePageModel.Title = Localization.Get("MainPageBattleTitle");
			{//离线PVP
				ModeAccessModel oPvp = new ModeAccessModel();
				oPvp.id = 4;
				oPvp.ReleatedInfo = "OfflinePvpPage";
				oPvp.IconSpriteName = "ZhanShengDian";
				oPvp.Name = Localization.Get("MainPageOfflinePvp");
				oPvp.RelatedPageName = "OfflinePvpPage&refresh";
				mPvpModePageModel.AccessPoints.Add(oPvp);
			}
			{//竞技场
				ModeAccessModel jjc = new ModeAccessModel();
				jjc.id = 7;
				jjc.ReleatedInfo = "ArenaRootPage";
				jjc.IconSpriteName = "JingJiChang";
				jjc.Name = Localization.Get("MainPageArena");
				jjc.RelatedPageName = "ArenaRootPage";
				_jjcFiledMode = jjc;
				mPvpModePageModel.AccessPoints.Add(jjc);
			}
			{//战场
				ModeAccessModel battleField = new ModeAccessModel();
				battleField.id = 10;
				battleField.ReleatedInfo = "ZhanChangPage";
				battleField.IconSpriteName = "ZhanChang";
				battleField.Name = Localization.Get("BattleField");
				battleField.RelatedPageName = "ZhanChangPage";
				mPvpModePageModel.AccessPoints.Add(battleField);
				_battleFieldMode = battleField;
			}
		}
	}
	/// <summary>
	/// The same model instance is handed to the page on each open. The Infomation edits below
	/// therefore act on the object the page holds, even though they run after ShowPageDelay is
	/// requested.
	/// </summary>
	void OnPvp() {
		InitPvpMode();
		Single<UIHandler>.Instance.ShowPageDelay("PlayModePage", delegate(GameObject go) {
			PlayModePage pvpPage = go.GetComponent<PlayModePage>();
			pvpPage.PageModel = mPvpModePageModel;
			pvpPage.RefreshView();
		}
		);
		if (_battleFieldMode != null) {
			bool hasOpend = false;
			// Scans battle maps only until the first one ZhanChangState reports as open. The info
			// text is set only when a map is open and the entry is not locked; otherwise it is
			// cleared.
			for (int i = 0; i < StaticDatar.G.m_battleMap_list.Count; ++i) {
				JDbattleMap bMap = StaticDatar.G.m_battleMap_list[i];
				if (Single<ZhanChangState>.Instance.Open(bMap)) {
					hasOpend = true;
					break;
				}
			}
			if (hasOpend && !_battleFieldMode.IsLocked) {
				_battleFieldMode.Infomation = StaticDataMgr.GetStr("KaiFangZhong1");
			} else {
				_battleFieldMode.Infomation = string.Empty;
			}
		}
		if (_jjcFiledMode != null && Single<ArenaState>.Instance.Open() && !_jjcFiledMode.IsLocked) {
			_jjcFiledMode.Infomation = StaticDataMgr.GetStr("KaiFangZhong1");
		} else if (_jjcFiledMode != null) {
			_jjcFiledMode.Infomation = string.Empty;
		}
	}
	/// <summary>
	/// Builds the PVE mode model once, with six access points: ids 1, 3, 30, 33, 35 and 34. The
	/// last four carry their related JDevent lists in ReleatedInfo and route clicks through
	/// OnClickCallback instead of the plain page name.
	/// </summary>
	private void InitPveMode() {
		if (mPveModePageModel == null) {
			mPveModePageModel = new PlayModePageModel();
			mPveModePageModel.Title = Localization.Get("MainPageAdventure");
			{//冒险
				ModeAccessModel adventure = new ModeAccessModel();
				adventure.id = 1;
				adventure.ReleatedInfo = "RiskPage";
				adventure.IconSpriteName = "FuBen";
				adventure.Name = Localization.Get("MainPageRisk");
				adventure.RelatedPageName = "RiskPage";
				mPveModePageModel.AccessPoints.Add(adventure);
			}
			{//地下城
				ModeAccessModel under = new ModeAccessModel();
				under.id = 3;
				under.ReleatedInfo = "UnderPage";
				under.IconSpriteName = "DiXiaCheng";
				under.Name = Localization.Get("MainPageUnder");
				under.RelatedPageName = "UnderPage";
				mPveModePageModel.AccessPoints.Add(under);
			}
			{//宝藏洞窟
				ModeAccessModel treasureCave = new ModeAccessModel();
				System.Collections.Generic.List<JDevent> tcList = new System.Collections.Generic.List<JDevent>();
				tcList.Add(StaticDatar.G.m_event_dic.GetElement((int)AdvEventType.GoblinCave));
				tcList.Add(StaticDatar.G.m_event_dic.GetElement((int)AdvEventType.ElementCave));
				treasureCave.id = 30;
				treasureCave.ReleatedInfo = tcList;
				treasureCave.IconSpriteName = "BaoZangDongXue";
				treasureCave.Name = Localization.Get("TreasureCaveTitle");
				treasureCave.RelatedPageName = "TreasureCavePage";
				treasureCave.OnClickCallback = new EventDelegate(OnTreasureCave);
				mPveModePageModel.AccessPoints.Add(treasureCave);
			}
			{//世界树
				ModeAccessModel worldTree = new ModeAccessModel();
				System.Collections.Generic.List<JDevent> wtList = new System.Collections.Generic.List<JDevent>();
				wtList.Add(StaticDatar.G.m_event_dic.GetElement((int)AdvEventType.WorldTree));
				worldTree.id = 33;
				worldTree.ReleatedInfo = wtList;
				worldTree.IconSpriteName = "ShiJieShu";
				// The display name comes from the first event's data rather than from
				// Localization, so the event dictionary must contain WorldTree.
				worldTree.Name = wtList[0].name;
				worldTree.RelatedPageName = "WorldTreePage";
				worldTree.OnClickCallback = new EventDelegate(delegate() {
					// Clears OfflinePvpController's last state before opening the world tree page
					// with the refresh argument.
					OfflinePvpController.Instance.ClearLastState();
					Single<UIHandler>.Instance.ShowPage("WorldTreePage&refresh");
				});
				mPveModePageModel.AccessPoints.Add(worldTree);
			}
			{//角斗竞技场
				ModeAccessModel arena = new ModeAccessModel();
				System.Collections.Generic.List<JDevent> arenaList = new System.Collections.Generic.List<JDevent>();
				arenaList.Add(StaticDatar.G.m_event_dic.GetElement((int)AdvEventType.Gladiator));
				arena.id = 35;
				arena.ReleatedInfo = arenaList;
				arena.IconSpriteName = "JiaoDouZhiWang";
				arena.Name = Localization.Get(4148);
				arena.RelatedPageName = "AdventureKinDetailPage";
				arena.OnClickCallback = new EventDelegate(OnAdvKin);
				mPveModePageModel.AccessPoints.Add(arena);
			}
			{//万物入侵
				ModeAccessModel worldBoss = new ModeAccessModel();
				System.Collections.Generic.List<JDevent> bossList = new System.Collections.Generic.List<JDevent>();
				// Collects event ids 9 to 22 inclusive, 14 entries in all, and takes the entry
				// name from id 9.
				for (int i = 9; i <= 22; ++i)
					bossList.Add((StaticDatar.G.m_event_dic.GetElement(i)));
				worldBoss.id = 34;
				worldBoss.ReleatedInfo = bossList;
				worldBoss.IconSpriteName = "MoWuRuQing";
				worldBoss.Name = bossList[0].name;
				worldBoss.RelatedPageName = "AdventureEvilPage";
				worldBoss.OnClickCallback = new EventDelegate(OnWorldBoss);
				worldBoss.Infomation = string.Empty;
				mPveModePageModel.AccessPoints.Add(worldBoss);
			}

		}
	}
	void OnPve() {
		InitPveMode();
		Single<UIHandler>.Instance.ShowPageDelay("PVEPlayModePage", delegate(GameObject go) {
			PVEPlayModePage pvePage = go.GetComponent<PVEPlayModePage>();
			pvePage.PageModel = mPveModePageModel;
			pvePage.RefreshView();
		}
		);
	}
	private void UpdatePageLimit(PlayModePageModel modePageModel) {

	}
	public void OnQuestionGift() {
		// The required level is read from the QALevel config entry; int.Parse throws if that value
		// is not a plain integer.
		int level = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("QALevel").val);
		if (GameInfo.UserInfo.Level < level)
			Single<UIHandler>.Instance.ShowPopView(Localization.Get("openafterlevel", level), -1);
		
			else {
				Application.OpenURL("http://" + StaticDatar.GetSingle().m_base_dic.GetElement("QAURL").val);
				// This per-user PlayerPrefs key is what RefreshView tests with HasKey to keep the
				// question badge hidden after the first visit.
				PlayerPrefs.SetInt("QA_" + Utility.UIDTag, 1);
				HosDiskSaver.GetSingle().Save();
				QuestiongTag.SetActive(false);
			}
		
	}
	/// <summary>
	/// Opens the first entry in the "charge" right group whose page passes IsPageCheckIn. If none
	/// pass, or the list is empty, nothing opens.
	/// </summary>
	public void ShowMarket() {
		System.Collections.Generic.List<JDSystemOpen> rightList = Single<GameInfo>.Instance.RightGroupDic.GetElement("charge");
		foreach (JDSystemOpen sysInfo in rightList) {
			if (Single<UIHandler>.Instance.IsPageCheckIn(sysInfo.uiName)) {
				Single<UIHandler>.Instance.ShowPageDelay(sysInfo.uiName);
				break;
			}
		}
	}
	private void OnScoreboard() {
		Single<UIHandler>.Instance.ShowPageDelay("ScoreboardPage");
	}
	public override void RefreshView() {
		// A quality change since the last refresh releases the lobby, resets the view size and
		// forces the online-player reload below.
		if (Config.Quality != q) { q = Config.Quality; Single<LobbyState>.Instance.Release(); Config.SetViewSize(); initOnlinePlayers = true; }
		bool showQst = !string.IsNullOrEmpty(StaticDatar.GetSingle().m_base_dic.GetElement("QAURL").val);
		QuestionBtn.SetActive(showQst);
		// The question badge shows only when a QA URL is configured, the player has reached
		// QALevel, and this user's QA_ key is not yet stored.
		QuestiongTag.SetActive(showQst && GameInfo.UserInfo.Level >= int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("QALevel").val) && !PlayerPrefs.HasKey("QA_" + Utility.UIDTag));
		mCarnivalBtn.gameObject.SetActive(Single<CarnivalData>.Instance.isOpen);
		// The charge-gift button shows only while timeGift.data.use is 0 and TimeGiftPage passes
		// its check-in; FirstChargeBtn works the same way with FPay.
		mChargeGiftBtn.gameObject.SetActive(Single<GameInfo>.Instance.timeGift.data.use == 0 && Single<UIHandler>.Instance.IsPageCheckIn("TimeGiftPage"));
		FirstChargeBtn.gameObject.SetActive(Single<SignInfo>.Instance.RewardData.FPay == 0 && Single<UIHandler>.Instance.IsPageCheckIn("FirstPayPage"));
		InvitBtn.gameObject.SetActive((Single<TagsManager>.Instance.raidReq.Count > 0));
		// The grid is repositioned after the toggles so hidden buttons leave no gaps.
		topRightGrid.Reposition();

		// The online-player reload runs as a SceneMgr task that chains friend sync and then lobby
		// refresh, calling cb only at the end of that chain. The flag is cleared only there, so a
		// reload interrupted before completion is retried on the next refresh.
		if(initOnlinePlayers && !Single<GuideCenter>.Instance.IsInForceGuide) Single<SceneMgr>.Instance.PushTask((cb) => {
			Single<FriendData>.Instance.SyncFriendDetail(()=> {
				Single<LobbyState>.Instance.RefreshOnline(() => {
					// The lobby is shown only if the user is still on MainPage when the refresh
					// returns and there is at least one entry in m_ai_list.
					if (Single<UIHandler>.Instance.CurrentPageName.Equals("MainPage")) { if (Single<LobbyState>.Instance.m_ai_list.Count > 0) Single<LobbyState>.Instance.Show(); }
					initOnlinePlayers = false; cb();
				});
			});
		});
		else if (Single<UIHandler>.Instance.CurrentPageName.Equals("MainPage")) { if (Single<LobbyState>.Instance.m_ai_list.Count > 0) Single<LobbyState>.Instance.Show(); }
		
		if(Single<UIHandler>.Instance.CurrentPageName.Equals("MainPage")) {
			// Queued only while MainPage is current. It re-enables the player outline outside
			// forced guides, resets the avatar unless scene CS_02 is already loaded, and locks the
			// camera to the avatar in LOBBY mode. It then shows NPCs and effects, broadcasts the
			// fold state, and syncs the player info panel.
			Single<SceneMgr>.Instance.PushTask(cb => { if (!Single<GuideCenter>.Instance.IsInForceGuide) { MainCamera.GetSingle().playerOutline.Set(true); } if (!Single<SceneMgr>.Instance.Loaded("CS_02")) MonoSingle<UIScene>.Instance.ResetSelfAavatar();
			MainCamera.GetSingle().SetInfo(MonoSingle<UIScene>.Instance.SelfAavatar.gameObject, CameraMode.LOBBY, null, hold: true);
			if (!Single<GuideCenter>.Instance.IsInForceGuide)
			{ MonoSingle<UIScene>.Instance.ShowAllNpc();}
			else MonoSingle<UIScene>.Instance.ShowNpc(10002);
			SetEff(true);
			// FoldMenuClose carries true when the fold menu is currently folded, that is, the
			// negation of isUnFold.
			Single<EventManager>.Instance.SendEvent<bool>("FoldMenuClose", !this.FoldMenu.isUnFold);SyncPlayerInfo(); cb();
			});
			// Queued after the scene task, so UI and resource release and the memory clear run
			// once the lobby is set up.
			Single<SceneMgr>.Instance.PushTask(cb => { Single<UIHandler>.Instance.ReleaseResource(); ResMgr.GetSingle().ReleaseResources(); Single<UIHandler>.Instance.ClearMemory(); cb(); }
				);
			
		}
		GameInfo.LoadHall(true, delegate() {
			// this delay synchronize the visibility of current page and its switching page.
			// for the reason of asynchronous releasing of the resource, those two may be different.
			if(!this.Go.activeSelf) return;

			// 因为默认的cs_01有可能不是主城，因此要在这里为不同的场景设置主城。
			if (!World.GetSingle().curCity.activeSelf)
			{
				World.GetSingle().SetMainCity();
				World.GetSingle().SetWorld(false);
			}

			if (Single<UIHandler>.Instance.CurrentPageName.Equals("MainPage")) {
				
				// A level-up cached during earlier pages is processed here, and any GetPage left
				// in the page stack is removed.
				if (Single<GuideCenter>.Instance.cacheLevelUp > 0) {
					Single<GuideCenter>.Instance.CheckLevelUp();
					Single<UIHandler>.Instance.RemovePageInStack("GetPage");
				}

				// HallMover is placed four depth levels above this page and is given a HallHero
				// wrapping the player's avatar.
				Single<UIHandler>.Instance.ShowControl("HallMover", Depth + 4);
				HallMover mover = Single<UIHandler>.Instance.GetControlInfo("HallMover").view as HallMover;
				HallHero hero = new HallHero(MonoSingle<UIScene>.Instance.SelfAavatar);
				mover.Set(hero);

				// The wish button needs both the stage and the level thresholds of system-open
				// entry 63, and the wish must not be finished yet.
				bool showWish = 
					Single<RiskState>.Instance.TopPassStageID >= StaticDatar.GetSingle().m_SystemOpen_dic[63].gkid &&
					GameInfo.UserInfo.Level >= StaticDatar.GetSingle().m_SystemOpen_dic[63].lv &&
					!Single<RiskState>.Instance.isWishFinished;
				wishBtn.SetActive(showWish);

				// The stage check against the last wish's limit guarantees the loop below finds an
				// entry. The first wish whose limit exceeds TopPassStageID becomes the target.
				if (showWish && Single<RiskState>.Instance.TopPassStageID < StaticDatar.GetSingle().m_storyWish_list[StaticDatar.GetSingle().m_storyWish_list.Count - 1].limit) {
					int targetId = 0;
					foreach (JDstoryWish wish in StaticDatar.GetSingle().m_storyWish_list) {
						if (wish.limit > Single<RiskState>.Instance.TopPassStageID) {
							targetId = wish.id; break;
						}
					}

					int limit = StaticDatar.GetSingle().m_storyWish_dic.GetElement(targetId).limit;
					// The limit is split into two numbers: for example, limit 305 shows as "3-5"
					// after the localized prefix.
					wishTip.text = Localization.Get(4870) + (limit / 100) + "-" + (limit % 100);
					// Starts the repeating wish tip with a 3-second first delay.
					ShowTip(3);
				} else {
					wishTip.text = Localization.Get(4869);
					wishDialog.Hide();
				}
				
				SyncFoldMenu();

				RefrshTargetTag();
				RefrshCultivateTag();
				RefreshTag();

				Single<GuideCenter>.Instance.CheckSystemOpen();
			} else {
				MainCamera.GetSingle().SetCameraByCache("MainPage");
			}

			// A positive id means there is a next system to preview. Its unlock text is the third
			// '&'-separated field of that system's check-in string.
			int next = Single<GuideCenter>.Instance.GetNextSysOpen();
			if (next > 0 && !Single<GuideCenter>.Instance.IsInForceGuide) {
				nextNode.SetActive(true);
				AtlasBank.Instance.SetSprite(nextIcon, StaticDatar.GetSingle().m_SystemOpen_dic.GetElement(next).icon, AtlasBank.ATALSTYPE.COMMON1);
				string precon = Single<UIHandler>.Instance.PageCheckIn(next).Split('&')[2];
				// For the CN and TW locales a line break is inserted before the last two
				// characters; for example, "abcdef" becomes "abcd", a newline, then "ef".
				if (Config.CurLocal == Local.Local_CN || Config.CurLocal == Local.Local_TW) { precon = precon.Insert(precon.Length - 2, "\n"); }
				nextTip.text = precon;
				NextSysName.text = StaticDatar.GetSingle().m_SystemOpen_dic.GetElement(next).name;
				// The invite button shifts to x 100 to make room for the preview node, and back to
				// x 5 when the node is hidden.
				InvitBtn.transform.localPosition = new Vector3(100, -308);
			}
			else { nextNode.SetActive(false); InvitBtn.transform.localPosition = new Vector3(5, -308); }
		});

		string scoreboardPage = Single<UIHandler>.Instance.PageCheckIn("ScoreboardPage");
		// The scoreboard button is shown only when the check-in string for ScoreboardPage begins
		// with "true".
		ScoreboardBtn.gameObject.SetActive(scoreboardPage.StartsWith("true"));
		mTopRightGrid.Reposition();
		HosDiskSaver.GetSingle().Check();
       
	}
	void RefrshCultivateTag() {
		// The cultivate badge is hidden while the cultivate board is open and shown again once it
		// closes.
		if (cultivateBoard.IsShow) CultivateHelper.HideNotification();
		else CultivateHelper.ShowNotification();
	}
	void RefreshTag() {
		DynamicPage.ShowNotification();
		SignPage.ShowNotification();
		ActivityPage.ShowNotification();
		WishGiftPage.ShowNotification();
		MailPage.ShowNotification();
		FriendPage.ShowNotification();
		InviteUnionHelper.ShowNotification();
		if (Single<CarnivalData>.Instance.isOpen) CarnivalPage.ShowNotification();
	}
	void RefrshTargetTag() {
		// With the board open, both notification refreshes still run but the tag is forced off.
		// With it closed, the tag is on when either page reports a notification.
		if (targetBoard.IsShow) { AchievementPage.ShowNotification(); SoulChapterBookPage.ShowNotification(); targetTag.SetActive(false); return; }
		targetTag.SetActive(AchievementPage.ShowNotification() || SoulChapterBookPage.GetNotification());
	}
	/// <summary>
	/// Waits moreTime seconds under the "ShowWishTip" timer key, shows the tip of the first wish
	/// whose limit exceeds TopPassStageID (or hides the dialog if there is none or its tip is
	/// empty), then re-arms itself at 10 seconds. The cycle ends only when OnDisable removes the
	/// timer key.
	/// </summary>
	private void ShowTip(float moreTime) {
        delay = moreTime; Single<TimerMgr>.Instance.Wait("ShowWishTip", delay, () => {
			int targetId = 0;
			foreach(JDstoryWish wish in StaticDatar.GetSingle().m_storyWish_list) {
				if (wish.limit > Single<RiskState>.Instance.TopPassStageID) {
					targetId = wish.id; break;
				}
			}
			if (targetId > 0 && !string.IsNullOrEmpty(StaticDatar.GetSingle().m_storyWish_dic.GetElement(targetId).tip)) {
				wishDialog.Show(StaticDatar.GetSingle().m_storyWish_dic.GetElement(targetId).tip);
			}
			else { wishDialog.Hide(); }
			ShowTip(10);
		});
	}
	private void SetEff(bool show) {
		if(show) {
			// On LOW quality only the first two effects are enabled and the rest are disabled;
			// other qualities enable all of them.
			if(Config.Quality == QUALITY.LOW) { for(int i = 0; i < effs.Count; i++) { if(i < 2) effs[i].SetActive(true); else effs[i].SetActive(false); } }
			else foreach(GameObject go in effs) go.SetActive(true);
		} else {
			foreach(GameObject go in effs) go.SetActive(false);
		}
	}
	/// <summary>
	/// Returns true if any id in idList belongs to a node of either the fold menu or the cultivate
	/// menu.
	/// </summary>
	private bool HasNode(System.Collections.Generic.List<int> idList) {
		foreach (ModeAccessModel model in mFoldMenuNodeModelList) {
			if (idList.Contains(model.id)) return true;
		}
		foreach (ModeAccessModel model in mCultivateMenuNodeModelList) {
			if (idList.Contains(model.id)) return true;
		}
		return false;
	}
	
	/// <summary>
	/// Builds a node from the system-open entry for id, with the lock state taken from
	/// BasicHelper.IsOpen. The notification manager is picked from tabGroup, and a uiName of
	/// "ShopPage&amp;3" then overrides it. For example, a gem-tab entry whose uiName is
	/// ShopPage&amp;3 ends up with ShopHelper.
	/// </summary>
	private ModeAccessModel GetModel(int id, string GroupName, int order, string nodeName, bool addlistener = false) {
		ModeAccessModel model = new ModeAccessModel();
		JDSystemOpen sysOpen = StaticDatar.GetSingle().m_SystemOpen_dic.GetElement(id);
		model.IconSpriteName = sysOpen.icon;
		model.groupName = sysOpen.tabGroup;
		model.Name = nodeName;
		model.id = id;
		model.order = order;
		if (sysOpen.tabGroup == "character") {
			model.NotificationMgr = "CharacterPage";
		} else if (sysOpen.tabGroup == "gem") {
			model.NotificationMgr = "GemHelper";
		} else if (sysOpen.tabGroup == "cultivate") {
			model.NotificationMgr = "CultivateHelper";
		}
		if (sysOpen.uiName == "ShopPage&3") {
			model.NotificationMgr = "ShopHelper";
		}
		model.RelatedPageName = sysOpen.uiName;
		model.tagListener = addlistener;
		model.IsLocked = !BasicHelper.IsOpen(sysOpen);

		return model;
	}
	/// <summary>
	/// Ascending order by the order field, used to sort both menus.
	/// </summary>
	private int compare(ModeAccessModel _l, ModeAccessModel _r) {
		if (_l.order > _r.order) return 1;
		else if (_l.order < _r.order) return -1;
		else return 0;
	}
	public void OnAchievement() {
		Single<UIHandler>.Instance.ShowPage("AchievementPage");
	}
	/// <summary>
	/// The first call, or the first after FoldReset, builds seven nodes with orders 1 to 7 and
	/// sorts them. Later calls keep the list and only refresh each node's IsLocked from the current
	/// system-open data.
	/// </summary>
	private void RefreshFoldMenu() {
		if (mFoldMenuNodeModelList.Count > 0) {
			for (int i = 0; i < mFoldMenuNodeModelList.Count; ++i) {
				JDSystemOpen sysOpen = StaticDatar.GetSingle().m_SystemOpen_dic.GetElement(mFoldMenuNodeModelList[i].id);
				mFoldMenuNodeModelList[i].IsLocked = !BasicHelper.IsOpen(sysOpen);
			}
		}
		else {
			ModeAccessModel model = GetModel(56,
				string.Empty, 1, Localization.Get("4936"));
			if (model != null) mFoldMenuNodeModelList.Add(model);
			model = GetModel(36,
				string.Empty, 2, Localization.Get("4937"));
			if (model != null) mFoldMenuNodeModelList.Add(model);
			model = GetModel(50,
				string.Empty, 3, Localization.Get("4212"));
			if (model != null) mFoldMenuNodeModelList.Add(model);
			model = GetModel(71,
				string.Empty, 4, Localization.Get("4965"));
			if (model != null) mFoldMenuNodeModelList.Add(model);
			model = GetModel(73,
				string.Empty, 5, Localization.Get("4986"));
			if (model != null) mFoldMenuNodeModelList.Add(model);

			model = GetModel(69,
				"cultivate", 6, Localization.Get("4938"), true);
			if (model != null) mFoldMenuNodeModelList.Add(model);
			model = GetModel(55,
				"character", 7, Localization.Get("MainPageCharacter"));
			if (model != null) mFoldMenuNodeModelList.Add(model);

			mFoldMenuNodeModelList.Sort(compare);
		}
	}
	/// <summary>
	/// Same build-once, refresh-lock pattern as the fold menu; these five nodes are sorted by their
	/// order values 1, 2, 3, 5 and 6.
	/// </summary>
	private void RefreshCultivateMenu() {
		if (mCultivateMenuNodeModelList.Count > 0) {
			for (int i = 0; i < mCultivateMenuNodeModelList.Count; ++i) {
				JDSystemOpen sysOpen = StaticDatar.GetSingle().m_SystemOpen_dic.GetElement(mCultivateMenuNodeModelList[i].id);
				mCultivateMenuNodeModelList[i].IsLocked = !BasicHelper.IsOpen(sysOpen);
			}
		}
		else {
			ModeAccessModel model = GetModel(62,
				string.Empty, 1, Localization.Get("MainEnchant"));
			if (model != null) mCultivateMenuNodeModelList.Add(model);
			model = GetModel(29,
				"gem", 2, Localization.Get("MainPageGem"));
			if (model != null) mCultivateMenuNodeModelList.Add(model);
			model = GetModel(64,
			    "rune", 3, Localization.Get("CharacterRune"));
			if (model != null) mCultivateMenuNodeModelList.Add(model);
			model = GetModel(51,
				string.Empty, 5, Localization.Get("MainPageValkyrjaTitle"));
			if (model != null) mCultivateMenuNodeModelList.Add(model);
			model = GetModel(22,
				"equip", 6, Localization.Get("4942"));
			if (model != null) mCultivateMenuNodeModelList.Add(model);

			mCultivateMenuNodeModelList.Sort(compare);
		}
	}
	/// <summary>
	/// Runs when another page takes focus. It caches the avatar position and, if an avatar exists,
	/// the camera, so returning to the page can restore both through SetCameraByCache. It then
	/// hides HallMover, the lobby and the effects.
	/// </summary>
	public override void UnFocusView() {
		MonoSingle<UIScene>.Instance.CacheCurrentPosition();
		if (MonoSingle<UIScene>.Instance.selfAvatar != null) {
			MainCamera.GetSingle().CacheCamera("MainPage");
		}
		Single<UIHandler>.Instance.HideControl("HallMover");
		Single<LobbyState>.Instance.Hide();
		MonoSingle<UIScene>.Instance.Release();
		SetEff(false);
		if (!Single<GuideCenter>.Instance.IsInForceGuide)
		{
			MainCamera.GetSingle().playerOutline.Set(false);
		}
		
		
	}
	/// <summary>
	/// Stronger teardown than UnFocusView: it also releases the lobby and removes the hall-sync and
	/// wish-tip timers, which stops the ShowTip loop.
	/// </summary>
	public void OnDisable() {
		MonoSingle<UIScene>.Instance.CacheCurrentPosition();
		MonoSingle<UIScene>.Instance.Release();
		Single<LobbyState>.Instance.Release();
		Single<UIHandler>.Instance.HideControl("HallMover");
		Single<TimerMgr>.Instance.Remove("SyncHallData");
		Single<TimerMgr>.Instance.Remove("ShowWishTip");
		MainCamera.GetSingle().StopRain();
    }
	/// <summary>
	/// Both lists are refreshed before being pushed to their boards, and Finished runs once the
	/// fold menu has been set. While new-open animations are pending, any open board is closed.
	/// </summary>
	private void SyncFoldMenu() {
		RefreshFoldMenu();
		RefreshCultivateMenu();
		cultivateBoard.SetInfo(mCultivateMenuNodeModelList);
		mFoldMenu.SetInfo(mFoldMenuNodeModelList, Finished);
		if (Single<GuideCenter>.Instance.openAnimid.Count > 0) CloseBoard();
	}
	private void Finished() {
		// Does nothing while system 63 is on its first open.
		if (Single<GuideCenter>.Instance.IsFirstOpen(63)) return;
		int level = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("NoticeLv").val);
		// The notice page is shown at most once per showNotice flag, which is cleared first, and
		// only outside forced guides at level NoticeLv or above. Showing it skips the EndAni
		// checkpoint.
		if (!Config.HideNotice && Single<GameInfo>.Instance.showNotice && !Single<GuideCenter>.Instance.IsInForceGuide && GameInfo.UserInfo.Level >= level) {
			Single<GameInfo>.Instance.showNotice = false;
			Single<UIHandler>.Instance.ShowPage("NoticePage"); return;
		}
		// EndAni fires on the next global wait only when no pending open-animation id belongs to
		// either menu; otherwise the animation end path handles the rest.
		if (Single<GuideCenter>.Instance.openAnimid.Count == 0 || !HasNode(Single<GuideCenter>.Instance.openAnimid))
			Single<TimerMgr>.Instance.GlobalWait(0, () => Single<GuideCenter>.Instance.CheckPoint("EndAni"));
	}
	public void OnDetail() {
		int next = Single<GuideCenter>.Instance.GetNextSysOpen();
		Single<UIHandler>.Instance.ShowPage("DetailPage&" + next);
	}
	/// <summary>
	/// Runs on Login. Clearing the fold list makes the next RefreshFoldMenu rebuild it from
	/// scratch.
	/// </summary>
	private void FoldReset() {
		mFoldMenuNodeModelList.Clear();
		cultivateBoard.Init();
	}
	/// <summary>
	/// Records which main button hosts a newly opened system: PVE ids go to the adventure button
	/// and PVP ids to the battle button, and 65 goes to the wish button. For example, id 7 misses
	/// the PVE list, matches the arena entry and picks mBattleBtn. Any other id sets the field to
	/// null. Both models are built here if they do not exist yet.
	/// </summary>
	public void SystemNewOpen(int systemId) {
		InitPveMode();
		for (int i = 0; i < mPveModePageModel.AccessPoints.Count; i++) {
			if (systemId == mPveModePageModel.AccessPoints[i].id) {
				NewOpenTargetObj = mAdvBtn.gameObject; return;
			}
		}

		InitPvpMode();
		for (int i = 0; i < mPvpModePageModel.AccessPoints.Count; i++) {
			if (systemId == mPvpModePageModel.AccessPoints[i].id) {
				NewOpenTargetObj = mBattleBtn.gameObject; return;
			}
		}

		if (systemId == 65) { NewOpenTargetObj = wishBtn;  return; }
		NewOpenTargetObj = null;
	}
	private void SyncPlayerInfo() {
		mPlayerInfoUnit.SetInfo(GameInfo.UserInfo.Name, (int)GameInfo.UserInfo.Occupation, GameInfo.UserInfo.Level, GameInfo.UserInfo.Vip, -1, BasicHelper.GetHeadFrameId(GameInfo.UserInfo));
		string power = GameInfo.UserInfo.FightValue.ToString();
		string newStr = power;
		// Pads the fight value with spaces to at least ten characters; for example, "12345" gains
		// five spaces. Values of ten digits or more are left unchanged.
		for (int i = 0; i < 10; ++i) {
			if (i >= power.Length) newStr += " ";
		}
		mFightValueLabel.text = newStr;
		table.Reposition();
	}
	/// <summary>
	/// Refers to the same list object as TagsManager.raidReq once assigned, so ClearReq and
	/// RemoveReq change TagsManager's list as well.
	/// </summary>
	System.Collections.Generic.List<RaidReq> m_raid_req;
	public void RefreshInvitMsg() {
		//刷新邀请消息通知
		if(null!=Single<TagsManager>.Instance.raidReq) {
			// The counter shows distinct requester names; for example, requests from A, A and B
			// show 2.
			int zuduiCount = 0;
			m_raid_req = Single<TagsManager>.Instance.raidReq;
			if (m_raid_req.Count > 0) {
				System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
				for (int i = 0; i < m_raid_req.Count; i++) {
					if (!list.Contains(m_raid_req[i].name)) list.Add(m_raid_req[i].name);
				}
				zuduiCount = list.Count;
			}
			ZuduiTiper.Show(zuduiCount);
			InvitBtn.gameObject.SetActive(m_raid_req.Count > 0);
			// The message sound plays whenever the request list exists, before any check of its
			// size.
			SoundMgr.GetSingle().play_se("ui_message", false, 0f, false);
		} else { InvitBtn.gameObject.SetActive(false); }
	}
	void InvitB() {
		Single<UIHandler>.Instance.ShowPageDelay("ZuduiPage", ZuduiPageDel);
	}
	void ZuduiB() {
		Single<UIHandler>.Instance.ShowPageDelay("TeamBoardPage");
	}
	void ZuduiPageDel(GameObject _go) {
		// Hands the page the shared request list captured by RefreshInvitMsg.
		_go.GetComponent<ZuduiPage>().SetInfo(m_raid_req);
	}
	void OnMail() {
		Single<UIHandler>.Instance.ShowPageDelay("MailPage");
	}
	void OnFriend() {
		Single<UIHandler>.Instance.ShowPageDelay("FriendPage");
	}
	void OnTopLv() {
		Single<UIHandler>.Instance.ShowPageDelay("HonorPage");
	}

	void OnChat() {
		Single<UIHandler>.Instance.ShowPageDelay("ChatPage");
	}

	public void OnSoulBookPage() {
		Single<UIHandler>.Instance.ShowPageDelay("SoulChapterBookPage");
	}
	public void ClearReq() {
		if (null != m_raid_req) m_raid_req.Clear();
		InvitBtn.gameObject.SetActive(false);
	}
	public void RemoveReq(string _player_name) {
		if(null!=m_raid_req) {
			// Matches are collected first and removed afterwards, so the list is not modified
			// while it is being iterated.
			System.Collections.Generic.List<RaidReq> del_list = new System.Collections.Generic.List<RaidReq>();
			for (int i = 0; i < m_raid_req.Count; i++) {
				if(m_raid_req[i].name==_player_name) {
					del_list.Add(m_raid_req[i]);
				}
			}
			for (int i = 0; i < del_list.Count; i++) {
				m_raid_req.Remove(del_list[i]);
			}
			// After removal, the button and counter are recomputed from the remaining requests,
			// counted by distinct name as in RefreshInvitMsg.
			if(m_raid_req.Count>0) {
				InvitBtn.gameObject.SetActive(true);
				int zuduiCount = 0;
				if (m_raid_req.Count > 0) {
					System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
					for (int i = 0; i < m_raid_req.Count; i++) {
						if (!list.Contains(m_raid_req[i].name)) list.Add(m_raid_req[i].name);
					}
					zuduiCount = list.Count;
				}
				ZuduiTiper.Show(zuduiCount);
			}
			else {
				InvitBtn.gameObject.SetActive(false);
			}
		}else {
			InvitBtn.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// 功能预览
	/// </summary>
	private void OnFunctionAccess(GameObject go) {
		// Bound through UIEventListener on the guide button object rather than through a UIButton
		// onClick.
		Single<UIHandler>.Instance.ShowPage("FunctionAccessPage");
	}
}
