/*
 * Shows one event's stages as a row of up to three cards and starts a fight from a card.
 * TreasureCaveStagesPage reads the event id from its page argument and turns the matching static
 * stage rows into TreasureCaveStageModel objects. It then hands a three-wide window of those
 * models to its three TreasureCaveStageView cards, and the arrow buttons move that window. A
 * card's button checks the event's attempt count against the limit from VipHelper.CurVipInfo,
 * syncs attributes, then sends a start request. The reply either launches a fight, with the ids
 * recorded in TreasureCaveState, or asks for an immediate result.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;

/// <summary>
/// One stage card. Refresh fills it from a TreasureCaveStageModel, and its button runs the count
/// check and start request for that stage.
/// </summary>
public class TreasureCaveStageView : UIPoolListNode
{
    [UIComponent("StarSprite1")]
    private GameObject mStarSpriteObj1;
    [UIComponent("StarSprite2")]
    private GameObject mStarSpriteObj2;
    [UIComponent("StarSprite3")]
    private GameObject mStarSpriteObj3;
    [UIComponent("DifficultyLabel")]
    private UILabel mDifficultyLabel;
    [UIComponent("LvLimitLabel")]
    private UILabel mLvLimitLabel;
    [UIComponent("LvHeadLabel")]
    private UILabel mLvHeadLabel;
    [UIComponent("LockHint")]
    private GameObject mLockHintObj;
    [UIComponent("RewardPoolList")]
    public UIPoolList RewardPoolList;
    [UIComponent("ScaleItemUnit")]
    private GameObject mScaleItemUnitObject;
    [UIComponent("ResultButton")]
    private BtnView mResultButton;
    /// <summary>
    /// One button model per card, rewritten and passed to mResultButton on every Refresh.
    /// </summary>
    private BtnModel mResultButtonModel = new BtnModel();

    /// <summary>
    /// Delegates are built once in Awake, so each Refresh hands the button the same instance
    /// instead of a new one.
    /// </summary>
    private EventDelegate mFightDelegate;
    private EventDelegate mFastFightDelegate;
    [UIComponent("Offset")]
    private GameObject mOffsetObj;
    [UIComponent("Difficulty")]
    private Transform mDifficultyTrans;
    private DifficultyUnitView mDifficultyView;
    /// <summary>
    /// Stars in display order; star i is shown when i is below the model's StarNum.
    /// </summary>
    private List<GameObject> mStarObjList = new List<GameObject>();
    /// <summary>
    /// Static, so every card shares it. A request sets it, and FightResponse reads it when the
    /// reply arrives, so a reply follows whichever card requested last.
    /// </summary>
    public static bool IsFastResult = false;
    public static int StageID;

    void Awake()
    {
        // Components must be bound first, otherwise the star list below would be filled with null
        // fields.
        UIComponentAttribute.InitComponents(gameObject, this);
        mStarObjList.Add(mStarSpriteObj1);
        mStarObjList.Add(mStarSpriteObj2);
        mStarObjList.Add(mStarSpriteObj3);

        // add item unit view to view model
        if (mScaleItemUnitObject.GetComponent<ScaleItemView>() == null)
        {
            // The null check keeps a second ScaleItemView off the template when it already carries
            // one; item units are made non-interactive.
            var itemView = mScaleItemUnitObject.AddComponent<ScaleItemView>();
            itemView.ItemUnit.CanOperate = false;

            // Forwards drags on the item to the reward list's scroll view, so dragging a reward
            // scrolls the list instead of being swallowed.
            var dragView = itemView.ItemUnit.gameObject.AddComponent<UIDragScrollView>();
            dragView.scrollView = RewardPoolList.GetComponent<UIScrollView>();

            // The template unit itself stays hidden.
            mScaleItemUnitObject.SetActive(false);
        }

        // Reuses a DifficultyUnit child if the prefab has one; otherwise one is created under
        // mDifficultyTrans.
        var diffView = mDifficultyTrans.FindChild("DifficultyUnit");
        if (diffView != null)
        {
            mDifficultyView = diffView.GetComponent<DifficultyUnitView>();
        }
        else
        {
            mDifficultyView = UIHandler.Instance.CreateUnit("DifficultyUnit", typeof(DifficultyUnitView), mDifficultyTrans) as DifficultyUnitView;
        }
        mFightDelegate = new EventDelegate(OnFight);
        mFastFightDelegate = new EventDelegate(OnFastFight);
    }

    public TreasureCaveStageModel Data
    {
        get
        {
            // Yields null when the bound data is not a TreasureCaveStageModel.
            return m_data as TreasureCaveStageModel;
        }
    }

    public override void Refresh()
    {
        // A hidden model switches off the whole Offset object and skips every other update, so the
        // previous content stays underneath.
        if (!Data.IsShown)
        {
            mOffsetObj.SetActive(false);
            return;
        }

        mOffsetObj.SetActive(true);
        for (int i = 0; i < mStarObjList.Count; i++)
        {
            // With StarNum 2, stars 0 and 1 show and star 2 hides; any StarNum of 3 or more shows
            // all three.
            mStarObjList[i].SetActive(i < Data.StarNum);
        }
        mDifficultyLabel.text = Data.StageName; ;
        mDifficultyLabel.gradientTop = Data.StageNameColor;
        mDifficultyView.SetDifficulty(Data.Difficulty, Data.IsLocked);
        mLvLimitLabel.text = Data.LimitLv;
        // The level header appears only with a non-empty LimitLv, which the page's converter sets
        // only when the stage's level is above the player's.
        mLvHeadLabel.gameObject.SetActive(!string.IsNullOrEmpty(Data.LimitLv));
        mLockHintObj.SetActive(Data.IsLocked);

        // A locked stage gets an inactive button, so OnFight cannot be reached from it.
        mResultButtonModel.IsActived = !Data.IsLocked;
        mResultButtonModel.LabelMsg = Localization.Get("TreasureCaveEnter");
        mResultButtonModel.EventHandler = mFightDelegate;
        mResultButton.Initialize(mResultButtonModel);

        // The reward list is scrolled back to its start on every refresh.
        RewardPoolList.Initialize(Data.RewardList, UIPoolList.E_ScrollOption.ResetToZero);
    }

    private void OnFight()
    {
        // The flag is set before the request because FightResponse reads it later to choose
        // between a real fight and a direct result.
        IsFastResult = false;
        RequestFight();
    }

    private void OnFastFight()
    {
        IsFastResult = true;
        RequestFight();
    }

    private void RequestFight()
    {
        int eventId = Data.EventID;
        // Throws if the event id is not in the static table.
        JDevent item = StaticDatar.G.m_event_dic[eventId];
        // Attempts are keyed by the event id as a string, and a missing key counts as 0. With a
        // limit of 5 and a count of 5, the popup shows and no request is sent.
        var count = GameCore.GameInfo.UserInfo.record.events.ContainsKey(eventId.ToString()) ? GameCore.GameInfo.UserInfo.record.events[eventId.ToString()] : 0;
        var maxCount = VipHelper.CurVipInfo.BaoZang;
        if (count >= maxCount)
        {
            UIHandler.Instance.AddPopViewChain(Localization.Get("ChallangeTimesReachTop"));
            return;
        }
        // Stored statically before the async chain, alongside the Data captured in the callbacks.
        StageID = Data.StageID;
        // The start request is sent only inside the SyncAttInfo callback, so it goes out after
        // attributes are synced.
        GameCore.GameInfo.Instance.SyncAttInfo(() =>
        {
            var argument = new NetworkArgument();
            argument.AddParam("$id", GameInfo.Cookie.ToString());
            argument.AddParam("id", Data.StageID.ToString());
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ADV_EVENT_START, argument, FightResponse);
        });
    }

    private void FightResponse(uint id, object msg)
    {
        var networkMsg = msg as NetMsg;
        if (!IsFastResult)
        {
            // Scene, map and star conditions come from the static stage row and must be on
            // FightState before Play is called.
            var stage = StaticDatar.G.m_eventOgre_dic[Data.StageID];
            FightState.Instance.Scene = stage.scene;
            FightState.Instance.Map = stage.map;
            // A new list holding only the player's own hero replaces any earlier left-side team.
            FightState.Instance.LeftHeroList = new List<R3HeroInfo>();
            FightState.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());
            FightState.Instance.starList = stage.star;
            // Keeps the ids so later fight handling can tell which cave stage and event were
            // played.
            TreasureCaveState.Instance.stage_id = Data.StageID;
            TreasureCaveState.Instance.event_id = Data.EventID;
            FightCenter.GetSingle().Play(FightType.TREASURE_CAVE);
        }
        else
        {
            var argument = new NetworkArgument();
            argument.AddParam("$id", GameInfo.Cookie.ToString());
            argument.AddParam("id", Data.StageID.ToString());
            // The result request adds a logs parameter of 1 on top of the id parameters used for
            // the start request.
            argument.AddParam("logs", 1);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ADV_EVENT_RESULT, argument, OnTreasureCaveOver);
        }
        // Runs on both paths, right after Play or after the result request is issued, using the
        // start reply's cache.
        GameInfo.SyncUserDataAndGetResult(networkMsg.cache);
    }

    private void OnTreasureCaveOver(uint id, object msg)
    {
        // The event record is refreshed before the finish reply's cache is synced and shown.
        AdvEventHelper.RefreshAdvEventRecord();
        var networkMsg = msg as RiskMsgFinish;
        GameInfo.SyncUserDataAndShow(networkMsg.cache, true, string.Empty);
    }
}

/// <summary>
/// Page listing one event's stages in windows of three cards, with prev and next arrows.
/// </summary>
public class TreasureCaveStagesPage : View
{
    [UIComponent("NameLabel")]
    private UILabel mNameLabel;
    [UIComponent("CountLabel")]
    private UILabel mCountLabel;
    [UIComponent("Root")]
    private UIGrid mGrid;
    [UIComponent("LeftSprite")]
    private UIButton mLeftButton;
    [UIComponent("RightSprite")]
    private UIButton mRightButton;
    /// <summary>
    /// Index of the first model shown; it is kept across refreshes so a record update redraws the
    /// same window.
    /// </summary>
    private int mStartIndex;
    /// <summary>
    /// Largest allowed start index, recomputed in RefreshView.
    /// </summary>
    private int mEndIndex;
    [UIComponent("CaveDifficulty")]
    private GameObject mCaveDifficultyObj;
    /// <summary>
    /// Set in RefreshView to the first matching stage id minus one.
    /// </summary>
    private int mPassedId;
    private List<TreasureCaveStageView> mStageViewList = new List<TreasureCaveStageView>();
    /// <summary>
    /// Number of cards built in Awake and the width of one window.
    /// </summary>
    private int mVisibleCount = 3;
    private List<TreasureCaveStageModel> mStageModelList = new List<TreasureCaveStageModel>();

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);

        // The first card sits on the template object, and two clones follow. Each clone is
        // expected to carry the component added to the template, since GetComponent reads it back.
        TreasureCaveStageView view = mCaveDifficultyObj.AddComponent<TreasureCaveStageView>();
        mStageViewList.Add(view);
        for (int i = 0; i < mVisibleCount - 1; i++)
        {
            GameObject clone = UIHandler.Instance.Instantiate(mCaveDifficultyObj, mCaveDifficultyObj.transform.parent);
            view = clone.GetComponent<TreasureCaveStageView>();
            mStageViewList.Add(view);
        }

        // Registers the top bar for this page and adds a menu bar unit on top.
        UIHandler.Instance.AddControl("TreasureCaveStagesPage", "TopBar", UIHandler.E_ControlFlag.FullFill);
        UIHandler.Instance.CreateUnit("Menubar", typeof(Menubar), transform, UIHandler.E_ControlFlag.Top, Components);

        EventDelegate.Set(mLeftButton.onClick, OnPrev);
        EventDelegate.Set(mRightButton.onClick, OnNext);
        // Reruns RefreshView whenever the record update event fires; OnDestroy removes the
        // listener.
        EventManager.Instance.AddListener("AdvEventRecordUpdate", RefreshView);
    }

    public override void RefreshView()
    {
        var param = UIHandler.Instance.GetPageInfo("TreasureCaveStagesPage").arg;
        // The argument is split on '&' and only the first part is used as the event id; "7&x"
        // selects event 7.
        string[] strSplit = param.Split('&');
        var eventId = 1;
        if (strSplit.Length > 0)
        {
            eventId = int.Parse(strSplit[0]);
        }
        JDevent eventRow = StaticDatar.G.m_event_dic[eventId];
        mNameLabel.text = eventRow.name;

        var count = GameCore.GameInfo.UserInfo.record.events.ContainsKey(eventId.ToString()) ? GameCore.GameInfo.UserInfo.record.events[eventId.ToString()] : 0;
        var maxCount = VipHelper.CurVipInfo.BaoZang;
        // Shows remaining attempts over the limit. With a limit of 5 and 2 used, the text is
        // "3[FEFE85]/5", and the NGUI color tag colors the part after it.
        mCountLabel.text = string.Format("{0}[FEFE85]/{1}", maxCount - count, maxCount);

        mPassedId = 0;
        // Keeps every static stage row whose type equals the event id, in table order.
        var sourceList = StaticDatar.G.m_eventOgre_list.FindAll((JDeventOgre info) => { return info.type == eventId; });
        mPassedId = sourceList[0].id - 1;
        // Fills the reused model list through StageModelConvertor.
        sourceList.ConvertToList(ref mStageModelList, StageModelConvertor);

        // With fewer than three models there is only one window, so the start index drops back to
        // 0.
        if (mStageModelList.Count < mVisibleCount)
            mStartIndex = 0;

        // Card i shows model mStartIndex + i; cards past the end of the list are hidden.
        for (int index = 0; index < mVisibleCount; index++)
        {
            int modelIndex = mStartIndex + index;
            if (modelIndex < mStageModelList.Count)
            {
                mStageViewList[index].gameObject.SetActive(true);
                // Puts each card's reward panel four above the page depth.
                mStageViewList[index].RewardPoolList.GetComponent<UIPanel>().depth = Depth + 4;
                mStageViewList[index].Initialize(mStageModelList[modelIndex]);
            }
            else
                mStageViewList[index].gameObject.SetActive(false);
        }
        // Rounds the last index down to a multiple of three. With 7 models, 6/3 = 2 gives 6; with
        // 6 models, 5/3 rounds down to 1 and gives 3; with no models it gives 0.
        mEndIndex = Mathf.FloorToInt((Mathf.Max(0, mStageModelList.Count - 1) / (float)mVisibleCount)) * mVisibleCount;
        // Arrows appear only with more than three stages, and each appears only while there is a
        // window in its direction.
        mLeftButton.gameObject.SetActive(mStageModelList.Count > 3 && mStartIndex > 0);
        mRightButton.gameObject.SetActive(mStageModelList.Count > 3 && (mStartIndex < mEndIndex));

        // Fewer than three cards use wider cells (324) than a full row (278).
        if (mStageModelList.Count < 3)
        {
            mGrid.cellWidth = 324;
        }
        else
        {
            mGrid.cellWidth = 278;
        }

        mGrid.enabled = true;
        mGrid.Reposition();
        string pageName = UIHandler.Instance.CurrentPageName;
        // World, background and camera are changed only while this page is current, so a record
        // update arriving under another page leaves them alone.
        if (pageName == "TreasureCaveStagesPage")
        {
            //检查是否显示主城UI
            World.GetSingle().SetMainCity(false);

            //BG, MainCamera
            MonoSingle<BGSetting>.Instance.SetBG("bzdx_bg");
            MainCamera.GetSingle().ClearCameraAnim();
            MainCamera.GetSingle().transform.position = Vector3.zero;
        }
    }

    void StageModelConvertor(JDeventOgre data, TreasureCaveStageModel target)
    {
        // Every converted model is shown, and its difficulty is the row's level.
        target.IsShown = true;
        target.EventID = data.type;
        target.Difficulty = data.level;
        // The level is cast to a quality color for the name gradient.
        target.StageNameColor = Utility.GetQualityColor((Utility.QualityColor)data.level);
        target.RewardList = BasicHelper.UnfoldItemModelList(data.item);
        target.StageID = data.id;
        target.StageName = data.name;
        // Stars come from AdvEventHelper.LastState keyed by stage id string, and a missing key
        // gives 0.
        target.StarNum = AdvEventHelper.LastState.ContainsKey(target.StageID.ToString()) ? AdvEventHelper.LastState[target.StageID.ToString()] : 0;
        // With a required level of 30 and a player at level 25, the stage is locked and shows
        // "30". At level 30 it is unlocked and LimitLv is empty.
        target.IsLocked = data.ulv > GameCore.GameInfo.UserInfo.Level;
        target.LimitLv = data.ulv <= GameCore.GameInfo.UserInfo.Level ? string.Empty : data.ulv.ToString();
    }

    void OnDestroy()
    {
        EventManager.Instance.RemoveListener("AdvEventRecordUpdate", RefreshView);
    }

    void OnNext()
    {
        // Advances one window but never past mEndIndex. With 7 models and a start of 3, min(6, 6)
        // gives 6.
        mStartIndex = Mathf.Min(mEndIndex, mStartIndex + 3);
        RefreshView();
    }

    void OnPrev()
    {
        // Steps back one window, clamped at 0.
        mStartIndex = Mathf.Max(0, mStartIndex - 3);
        RefreshView();
    }

    void OnDisable()
    {
        // Hides the background set in RefreshView whenever the page is disabled.
        MonoSingle<BGSetting>.Instance.HideBG();
    }
}

/// <summary>
/// Holds the stage and event ids of the cave fight that FightResponse last started.
/// </summary>
public class TreasureCaveState : Single<TreasureCaveState>
{
    public int stage_id;
    public int event_id;
}
