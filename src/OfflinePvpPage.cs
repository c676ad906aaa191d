/*
 * Drives the offline PvP ladder screen from OfflinePvpController, showing the player's rank, a
 * reward preview, up to three challengers, challenges left, cooldown and the next reward tier.
 * RefreshView draws the cached state at once, then asks the controller for fresh state and redraws
 * in the callback. SyncUI is the single redraw routine. It also runs after changing opponents,
 * after clearing a cooldown and when a cooldown expires in Update. Before each redraw it checks
 * for an unreported ladder battle, reports it and tells the player the challenge failed.
 */
using GameCore;
using NetworkFrame;
using ValneLix;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ladder Page
/// </summary>
public class OfflinePvpPage : View
{
    [UIComponent("CountLabel")]
    private UILabel mCountLabel;
    [UIComponent("GuideBtn")]
    private GameObject mGuideBtnObject;
    [UIComponent("ChangeBtn")]
    private GameObject mChangeBtnObject;
    [UIComponent("ChangeBtnLabel")]
    private UILabel mChangeBtnLabel;
    [UIComponent("RankLabel")]
    private UILabel mRankLabel;
    [UIComponent("RewardCountLabel")]
    private UILabel mRewardCountLabel;
    [UIComponent("RewardItemTexture")]
    private UISprite mRewardItemTexture;
    [UIComponent("ShopButton")]
    private BtnView mShopBtn;
    [UIComponent("ScoreboardButton")]
    private BtnView mScoreboardBtn;
    [UIComponent("FightLogButton")]
    private BtnView mFightLogBtn;
    [UIComponent("Opponent1")]
    private GameObject mOpponent1;
    [UIComponent("Opponent2")]
    private GameObject mOpponent2;
    [UIComponent("Opponent3")]
    private GameObject mOpponent3;
    [UIComponent("ChallengeColdDown")]
    private GameObject mChallengeColdDownObj;
    [UIComponent("ChallengeColdDownButton")]
    private UIButton mChallengeColdDownButton;
    [UIComponent("ChallengeColdDownLabel")]
    private UILabel mChallengeColdDownLabel;
    [UIComponent("ChallengeColdDownCostLabel")]
    private UILabel mChanllengeColdDownCostLabel;
    [UIComponent("FightValueLabel")]
    private UILabel mFightValueLabel;
    [UIComponent("NextReward")]
    private GameObject mNextRewardObj;
    [UIComponent("NextRewardIconSprite")]
    private UISprite mNextRewardIconSprite;
    [UIComponent("NextRewardCount")]
    private UILabel mNextRewardCount;
    [UIComponent("NextRankLabel")]
    private UILabel mNextRankLabel;
    [UIComponent("NextRankBgSprite")]
    private UISprite mNextRankBgSprite;
    [UIComponent("NextRank")]
    private CenterizedWidgetContainer mNextRankArranger;

    private Menubar mMenubar;

    /// <summary>
    /// Seconds left before the change-opponents button works again. Update lowers it every frame
    /// and OnChangeOpponentsResponse resets it to mChangeCD.
    /// </summary>
    private float mChangeActiveTime;
    private float mLastChangeActiveTime;
    /// <summary>
    /// Non-zero while a pending-fight report is in flight, so repeated SyncUI calls send only one
    /// report.
    /// </summary>
    private int checkCount;
    private BtnModel mShopBtnModel = new BtnModel();
    private BtnModel mScoreboardBtnModel = new BtnModel();
    private BtnModel mFightLogBtnModel = new BtnModel();
    private List<GameObject> mOpponentObjects = new List<GameObject>();
    private List<OfflinePvpChallengerNode> mOpponents = new List<OfflinePvpChallengerNode>();

    public float FadeTime = 0.5f;
    public float KeepTime = 7f;
    RewardSwitchShowProcess mRewardShowProcess = new RewardSwitchShowProcess();

    /// <summary>
    /// Cooldown in seconds given to the change-opponents button after each completed change.
    /// </summary>
    float mChangeCD = 3;
    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        Single<UIHandler>.Instance.AddControl("OfflinePvpPage", "TopBar", UIHandler.EAnchor.TOP, topbar =>
        {
            TopBar tb = topbar.GetComponent<TopBar>();
            tb.SetResourceType(new int[] { 10001, 10006 });
        });
        mMenubar = Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), this.transform, UIHandler.EAnchor.BOTTOM, Components) as Menubar;
        mOpponentObjects.Add(mOpponent1);
        mOpponentObjects.Add(mOpponent2);
        mOpponentObjects.Add(mOpponent3);

        // Each of the three opponent slots gets a challenger node. mOpponents keeps the slot
        // order, and SyncUI indexes it by the same position as state.player.
        for (int i = 0; i < mOpponentObjects.Count; i++)
        {
            mOpponents.Add(mOpponentObjects[i].AddComponent<OfflinePvpChallengerNode>());
        }

        mShopBtnModel.LabelMsg = Localization.Get("OfflinePvpShop");
        mShopBtnModel.EventHandler = new EventDelegate(OnOpenShop);
        mShopBtn.Initialize(mShopBtnModel);
        mFightLogBtnModel.LabelMsg = Localization.Get("OfflinePvpFightLog");
        mFightLogBtnModel.EventHandler = new EventDelegate(RequestFightLog);
        mFightLogBtn.Initialize(mFightLogBtnModel);
        mScoreboardBtnModel.LabelMsg = Localization.Get("OfflinePvpScoreboard");
        mScoreboardBtnModel.EventHandler = new EventDelegate(RequestScoreboard);
        mScoreboardBtn.Initialize(mScoreboardBtnModel);
       
        UIEventListener.Get(mGuideBtnObject).onClick = OnGuide;
        UIEventListener.Get(mChangeBtnObject).onClick = OnChangeOpponents;
        // The cost is read only once here, so it shows the controller's value at Awake time.
        mChanllengeColdDownCostLabel.text = OfflinePvpController.Instance.FightColdDownCost.ToString();
        EventDelegate.Set(mChallengeColdDownButton.onClick, OnClearCD);

    
    }

    private void OnDisable()
    {
        MonoSingle<BGSetting>.Instance.HideBG();
    }

    public override void RefreshView()
    {
        LoadPvpScene(); 
        // The "refresh" argument drops the cached state so the query below fetches it anew. arg is
        // cleared afterwards so later refreshes keep the cache.
        if (arg == "refresh")
        {
            OfflinePvpController.Instance.ClearLastState();
        }
        // This draws the cached state at once; the query then calls SyncUI again when its answer
        // arrives.
        SyncUI();
        OfflinePvpController.Instance.QueryLastState(SyncUI);
        arg = string.Empty;
    }

    private void SyncUI()
    {
        base.RefreshView();
        // This runs before drawing, so a pending ladder battle is checked on every redraw that
        // checkCount allows.
        ChechPendingFight();

        OfflinePvpState state = OfflinePvpController.Instance.LastState;
        // baseSort is zero-based, so baseSort 0 shows rank 1. The reward lookup below uses the
        // same one-based rank.
        mRankLabel.text = (state.baseSort + 1).ToString();
       
        mRewardShowProcess.Initialize(mRewardItemTexture, mRewardCountLabel, FadeTime, KeepTime,OfflinePvpController.Instance.Rewards(state.baseSort + 1));
        Single<ProcessManager>.Instance.Add(mRewardShowProcess);
        mRewardShowProcess.Start();

        // All slots are hidden first, then only indices below state.player.Count are shown, so two
        // players leave the third slot hidden.
        for (int i = 0; i < mOpponents.Count;i++ )
        {
            mOpponents[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < mOpponents.Count; i++)
        {
            if (state != null && state.player != null && i < state.player.Count)
            {
                mOpponents[i].AvatarIndex = i;
                mOpponents[i].gameObject.SetActive(true);
                mOpponents[i].Initialize(state.player[i]);
            }
        }
        int max = OfflinePvpController.Instance.MaxChallengeTime;
        int cur = OfflinePvpController.Instance.CurChallengeTime;

        mCountLabel.text = string.Format("{0} [FEFE85]/ {1}", cur, max);
        // The cooldown panel shows whenever the controller says no challenge is allowed; Update
        // then counts it down.
        mChallengeColdDownObj.SetActive(!OfflinePvpController.Instance.CanChallenge);
        mFightValueLabel.text = GameInfo.UserInfo.FightValue.ToString();

        JDladderNewSort nextData = OfflinePvpController.Instance.GetNextRewardCount();

        mNextRewardCount.text = nextData.val.ToString();
        mNextRankLabel.text = Utility.YellowColor(Localization.Get("Ming", Utility.WhiteColor(nextData.id.ToString())));
        // An empty id means there is no next tier, so the whole block is hidden.
        mNextRewardObj.SetActive(!string.IsNullOrEmpty(nextData.id));
        // The anchors and the arranger are refreshed after the texts change, so the background and
        // centering follow the new label widths.
        mNextRankBgSprite.UpdateAnchors();
        mNextRankArranger.Reposition();
    }

    private void Update()
    {
        mChangeActiveTime -= Time.deltaTime;
        // While the countdown is positive, the button ignores clicks, is greyed out and shows the
        // whole seconds left rounded up, so 2.3 shows 3.
        if (mChangeActiveTime > 0)
        {
            mChangeBtnObject.GetComponent<Collider>().enabled = false;
            Utility.SetColor(mChangeBtnObject.transform, Color.gray);
            mChangeBtnLabel.transform.localPosition = new Vector3(-58, -16, 0);
            mChangeBtnLabel.text = Mathf.CeilToInt(mChangeActiveTime).ToString();
        }
        else
        {
            mChangeBtnObject.GetComponent<Collider>().enabled = true;
            Utility.SetColor(mChangeBtnObject.transform, Color.white);
            mChangeBtnLabel.transform.localPosition = new Vector3(-58, -60, 0);
            mChangeBtnLabel.text = Localization.Get("OfflinePvpChangeOpponents");
        }

        // Once the server cooldown time passes, SyncUI reads CanChallenge again and can hide this
        // panel.
        if (mChallengeColdDownObj.activeInHierarchy)
        {
            var time = OfflinePvpController.Instance.FightColdDownTime - ServerTime.Now;
            mChallengeColdDownLabel.text = time.ToStringMinute(TimeFormatType.Digital);
            if (time.TotalSeconds <= 0)
            {
                SyncUI();
            }
        }
    }

    private void OnOpenShop()
    {
        Single<UIHandler>.Instance.ShowPage(string.Format("ShopPage&{0}", ((int)ShopType.OfflinePvp).ToString()));
    }

    private void RequestFightLog()
    {
        Single<UIHandler>.Instance.ShowPage("OfflinePvpLogPage");
    }

    private void RequestScoreboard()
    {
        Single<UIHandler>.Instance.ShowPage("OfflinePvpScoreboardPage");
    }

    private void OnChangeOpponents(GameObject go)
    {
        // The cache is cleared first so the query fetches a new set of opponents instead of
        // reusing the old one.
        OfflinePvpController.Instance.ClearLastState();
        OfflinePvpController.Instance.QueryLastState(OnChangeOpponentsResponse);
    }

    void OnChangeOpponentsResponse()
    {
        SyncUI();
        // The button cooldown starts when the response arrives, not when the click happens.
        mChangeActiveTime = mChangeCD;
    }

    void ChechPendingFight()
    {
        object battle = GameInfo.UserInfo.GetElement("battle");
        if (battle is string)
        {
            string b = battle as string;
            if (b != null)
            {
                // Only a battle string that starts with "ladder" counts; IndexOf returning 0 means
                // it is a prefix.
                int lastIndex = b.IndexOf("ladder");
                if (lastIndex == 0 && checkCount == 0)
                {
                    string[] split = b.Split('|');
                    // The name shown is the last '|' separated part, so "ladder|a|b" gives "b".
                    string name = split.Length > 0 ? split[split.Length - 1] : string.Empty;
                    RiskCommitInfo request = new RiskCommitInfo();
                    request.report = FightReport.MakeReport(null);
                    NetworkArgument arg = new NetworkArgument();
                    arg.AddParam("$id", (string)GameInfo.Cookie);
                    arg.AddParam("logs", JsonMapper.Instance.ToJson(request));
                    // The counter is raised before the request, so redraws that happen before the
                    // response skip this block.
                    checkCount++;
                    NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_RESULT, arg, OnOfflinePvpResponse);

                    // The dialog tells the player that the pending challenge against that name
                    // failed; confirming opens the rank change page.
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(Localization.Get("OfflinePvpChallengeFail"), name), (msg) =>
                    {
                        if (msg == "confirm")
                        {
                            HonorHelper.ShowRankUpPage();
                        }
                    }, string.Empty);
                }
            }
        }
    }

    void OnOfflinePvpResponse(uint id,object msg)
    {
        OfflinePvpResultMsg res_msg = msg as OfflinePvpResultMsg;
        GameInfo.SyncUserDataAndGetResult(res_msg.cache,false,false,true);
        // RefreshView runs while checkCount is still 1, so its nested pending-fight check cannot
        // send a second report. The counter is reset only afterwards.
        RefreshView();
        checkCount = 0;
    }

    private void LoadPvpScene()
    {
        // This sets the ladder backdrop, leaves main city mode and switches the camera; OnDisable
        // hides the backdrop again.
        MonoSingle<BGSetting>.Instance.SetBG("zsd_bg",true);
        World.GetSingle().SetMainCity(false);
        MainCamera.GetSingle().SetInfo(null, CameraMode.ZSD);
    }

    private void BackToMainPage()
    {
        Single<UIHandler>.Instance.ShowPage("MainPage");
    }

    private void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide((int)E_GuideType.PVP);
    }

    private void OnClearCD()
    {
        // With no challenges left, clearing the cooldown means getting more challenges, either by
        // buying them or through a higher VIP level.
        if (OfflinePvpController.Instance.CurChallengeTime == 0)
        {
           
            if (OfflinePvpController.Instance.LeftBuyTimes <= 0)
            {               
                if (!VipHelper.ReachTopVipLevel)
                {
                    int tarId = 0;
                    int curLadderLev = VipHelper.CurVipInfo.ladder;
                    // This picks the first VIP entry in list order whose ladder value is above the
                    // current one. With ladders 5, 5, 7, 9 and a current value of 5, the entry
                    // with 7 is chosen.
                    for (int i = 0; i < StaticDatar.G.m_vip_list.Count; i++)
                    {
                        if (StaticDatar.G.m_vip_list[i].ladder > curLadderLev)
                        {
                            tarId = StaticDatar.G.m_vip_list[i].id;
                            break;
                        }
                    }
                    if (tarId > 0)
                    {
                        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Format("OfflinePvpClearCdVIP2", tarId), (msg) =>
                        {
                            if (msg == "confirm")
                            {
                                Single<UIHandler>.Instance.ShowPage("ChargePage");
                            }
                        }, string.Empty);
                    }
                    else
                    {
                        // When no entry offers a higher ladder value, the VIP resource check for
                        // the next level runs instead.
                        GameInfo.CheckResource(CostResourceType.VIP, GameInfo.UserInfo.Vip + 1);
                    }
                }
                else
                {
                    Single<UIHandler>.Instance.ShowPopView(Localization.Get("ChallangeTimesReachTop"));
                }
            }
            else
            {
                Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get("OfflinePvpClearCdBuy"), (msg) =>
                {
                    if (msg == "confirm")
                    {
                        Single<UIHandler>.Instance.ShowPage("BuyOfflinePvpChallengePage", go =>
                        {
                            BuyOfflinePvpChallengePage page = go.GetComponent<BuyOfflinePvpChallengePage>();
                            // After a purchase, OnClearCD runs again and takes whichever branch
                            // the changed counts now lead to.
                            page.ConfirmCallback = OnClearCD;
                        });
                    }
                }, string.Empty);

            }
            return;
        }
        // With challenges left, only the cooldown itself is cleared, for a fixed cost in resource
        // type 10001.
        int cost = OfflinePvpController.Instance.FightColdDownCost;
        int resType = 10001;
        string msgFormat = Localization.Get("OfflinePvpClearCdMsg");
        // The dialog text joins a title, the resource type, the cost and the message, in that
        // order, with '&'.
        string msg2 = string.Format("{3}&{0}&{1}&{2}", resType, cost, msgFormat, Localization.Get(4181));
        // The confirm dialog shows only if CheckResource passes; otherwise nothing more happens
        // here.
        if (GameInfo.CheckResource(resType, cost))
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, msg2, (s) =>
            {
                if (s == "confirm")
                {
                    OnConfirm();
                }
            }, string.Empty);
        }
    }

    void OnConfirm()
    {

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_CLEAR_CD, arg,ClearCDResponse);
    }

    void ClearCDResponse(uint id,object data)
    {
        NetMsg msg = data as NetMsg;
        // The server's cache is applied before the redraw, so SyncUI reads the cleared cooldown.
        GameInfo.SyncUserDataAndShow(msg.cache, true);
        SyncUI();
    }

    private void OnDestroy()
    {
        // This removes the reward process that SyncUI added to the shared manager, so it does not
        // outlive the page.
        Single<ProcessManager>.Instance.Remove(mRewardShowProcess);
    }
}
