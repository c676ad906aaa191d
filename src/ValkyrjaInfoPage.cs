/*
 * Shows one valkyrja's rank page: lit stars against the maximum rank, progress of the item that
 * rank-up consumes, rank-up costs, the current rank's attributes with the gain at the next rank,
 * the skill text, NPC chat lines, and left/right arrows that step through the unlocked valkyrjas.
 * Awake binds the components, fills the index-ordered star and effect lists, and registers the
 * event listeners that OnDestroy removes. SyncUI reads the valkyrja id from the page argument and
 * rebuilds every widget from static rows keyed by id * 1000 + rank. A rank-up click goes straight
 * to the server, and its response and the later rank-up events drive the effects and re-syncs.
 * Level-ups instead run through a CacheRequestProcess, which applies changes locally in OnLevelUp
 * and sends them with RequestLevelUp, and the page calls CommitRequest on it before it navigates
 * away or closes.
 */
using GameCore;
using NetworkFrame;
using ResourceLoad;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ValkyrjaInfoPage : View
{
    #region Component
    [UIComponentAttribute("LvLabel", UIComponentAttribute.E_KeyType.Name)]
    private UILabel mValkyrjaLvLabel;
    [UIComponentAttribute("NameLabel", UIComponentAttribute.E_KeyType.Name)]
    private UILabel mValkyrjaNameLabel;
    [UIComponentAttribute("Line", UIComponentAttribute.E_KeyType.Name)]
    private CenterizedWidgetContainer mLine;
    [UIComponentAttribute("Offset/LeftContent/Stars/Star1/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mStarObj1;
    [UIComponentAttribute("Offset/LeftContent/Stars/Star2/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mStarObj2;
    [UIComponentAttribute("Offset/LeftContent/Stars/Star3/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mStarObj3;
    [UIComponentAttribute("Offset/LeftContent/Stars/Star4/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mStarObj4;
    [UIComponentAttribute("Offset/LeftContent/Stars/Star5/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mStarObj5;
    [UIComponentAttribute("Offset/LeftContent/Stars/Star6/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mStarObj6;
    /// <summary>
    /// Lit sprites of the six stars, in Star1 to Star6 order as filled in Awake; index i is shown
    /// when i is below the current rank.
    /// </summary>
    private List<GameObject> mStarObjList = new List<GameObject>();

    [UIComponentAttribute("Star1", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStar1;
    [UIComponentAttribute("Star2", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStar2;
    [UIComponentAttribute("Star3", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStar3;
    [UIComponentAttribute("Star4", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStar4;
    [UIComponentAttribute("Star5", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStar5;
    [UIComponentAttribute("Star6", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStar6;
    /// <summary>
    /// Star slot objects in the same order; slots at or beyond the valkyrja's maximum rank are
    /// hidden so the row shows only reachable stars.
    /// </summary>
    private List<GameObject> mStarList = new List<GameObject>();

    [UIComponentAttribute("UI_ValkyrjaInfoPage_leveup_001", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mLevelUpEffectObj;

    [UIComponentAttribute("UI_ValkyrjaPage_star up1", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStarEffectObj1;
    [UIComponentAttribute("UI_ValkyrjaPage_star up2", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStarEffectObj2;
    [UIComponentAttribute("UI_ValkyrjaPage_star up3", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStarEffectObj3;
    [UIComponentAttribute("UI_ValkyrjaPage_star up4", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStarEffectObj4;
    [UIComponentAttribute("UI_ValkyrjaPage_star up5", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStarEffectObj5;
    [UIComponentAttribute("UI_ValkyrjaPage_star up6", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mStarEffectObj6;
    /// <summary>
    /// Star-up effects indexed like the stars; ValkyrjaRankUpEffect replays the one at index rank -
    /// 1.
    /// </summary>
    private List<GameObject> mStarEffectObjList = new List<GameObject>();

    [UIComponentAttribute("SoulIconTexture", UIComponentAttribute.E_KeyType.Name)]
    private UITexture mIconTexture;
    [UIComponentAttribute("SoulProgress", UIComponentAttribute.E_KeyType.Name)]
    private UIProgressBar mSoulProgress;
    [UIComponentAttribute("ProgressLabel", UIComponentAttribute.E_KeyType.Name)]
    private UILabel mSoulValueLabel;
    [UIComponentAttribute("RankUp", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mRankUpObj;
    [UIComponentAttribute("SourceBgSprite", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSourceObj;
    [UIComponentAttribute("GuideBtn", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mGuideBtn;

    //伊伐尔属性信息
    [UIComponentAttribute("AttrPoolList", UIComponentAttribute.E_KeyType.Name)]
    private UIPoolList mAttrPoolList;
    [UIComponentAttribute("AttrEffectNode", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mAttrEffectNodeObj;
    /// <summary>
    /// Shared model of the rank-up button; every change to its flags only takes effect once it is
    /// passed to mLevelUpButton.Initialize again.
    /// </summary>
    private BtnModel mRankUpButtonModel = new BtnModel();

    //升阶消耗
    [UIComponentAttribute("ConsumeItemGrid", UIComponentAttribute.E_KeyType.Name)]
    private UIGrid mConsumeItemGrid;
    [UIComponentAttribute("ConsumeItem1", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mConsumeItemObj1;
    private ConsumeItemView mConsumeItem1;
    [UIComponentAttribute("ConsumeItem2", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mConsumeItemObj2;
    private ConsumeItemView mConsumeItem2;
    /// <summary>
    /// Only two consume views exist, so SyncUI never displays cost entries past the second one.
    /// </summary>
    private List<ConsumeItemView> mConsumeItemViews = new List<ConsumeItemView>();
    [UIComponentAttribute("LevelUpButton", UIComponentAttribute.E_KeyType.Name)]
    private BtnView mLevelUpButton;
    [UIComponentAttribute("LevelUpNotification", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mRankUpNotificationObj;
    [UIComponentAttribute("LevelUpHeadLabel", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mLevelUpHeadLabel;

    [UIComponentAttribute("ReachTopLv", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mReachTopLvObj;

    [UIComponentAttribute("ResourceCostUnit", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mResourceCostObject;
    /// <summary>
    /// Shows the gold cost held in mGoldItems[0]; added as a component in Awake.
    /// </summary>
    private ResourceCostUnit mResourceCostView;

    //技能信息
    [UIComponentAttribute("SkillUnit", UIComponentAttribute.E_KeyType.Name)]
    private TrainSkillView mSKillUnit;
    [UIComponentAttribute("SkillNameLabel", UIComponentAttribute.E_KeyType.Name)]
    private UILabel mSkillNameLabel;
    [UIComponentAttribute("SkillDescLabel", UIComponentAttribute.E_KeyType.Name)]
    private UILabel mSkillDescLabel;

    //NPC对话和碰撞体
    [UIComponentAttribute("NpcDialogPos", UIComponentAttribute.E_KeyType.Name)]
    private Transform mNpcDialogPos;
    [UIComponentAttribute("NpcCollider", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mNpcColliderObj;

    [UIComponentAttribute("LevelUpAnim", UIComponentAttribute.E_KeyType.Name)]
    private UIAnimController mLevelUpAnim;
    [UIComponentAttribute("RankUpAnim", UIComponentAttribute.E_KeyType.Name)]
    private UIAnimController mRankUpAnim;

    [UIComponentAttribute("ScrollView", UIComponentAttribute.E_KeyType.Name)]
    private UIScrollView mDescScrollView;

    [UIComponentAttribute("LeftSprite", UIComponentAttribute.E_KeyType.Name)]
    private UIButton mLeftBtn;
    [UIComponentAttribute("RightSprite", UIComponentAttribute.E_KeyType.Name)]
    private UIButton mRightBtn;

    [UIComponentAttribute("LeftNotification", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mLeftNotificationObj;
    [UIComponentAttribute("RightNotification", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mRightNotificationObj;

    [UIComponentAttribute("ReachTopLvLabel", UIComponentAttribute.E_KeyType.Name)]
    private UILabel mReachTopLvLabel;

    [UIComponentAttribute("Offset/AttrInfo/ReachTopLv/BgSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mHintSprite;
    #endregion

    /// <summary>
    /// Parsed from the first '&amp;' segment of the page argument; an empty argument keeps the
    /// previous id, and a failed parse leaves it at 0.
    /// </summary>
    private int mValkyrjaId;
    /// <summary>
    /// Static rank row for the current rank; its first cost entry is the item whose count fills the
    /// progress bar and whose icon and source page are shown.
    /// </summary>
    private JDpetRank mValkyrjaRankInfo;
    private int mIndex = 0;
    /// <summary>
    /// True once the current rank reaches the maximum; it hides the costs, empties the next-rank
    /// columns and blocks OnLevelUp.
    /// </summary>
    private bool mReachMaxRank = false;

    /// <summary>
    /// While false, SyncUI leaves the rank-up button and its notification as they are; the rank-up
    /// response clears it and InputUnlock sets it again.
    /// </summary>
    private bool mSyncBtn = true;
    /// <summary>
    /// Model id of the rank row before a rank-up request, compared after the rank changes to decide
    /// whether the 3D model is reloaded and lit.
    /// </summary>
    private int mLastModalId = 0;
    /// <summary>
    /// Current and next rank rows read by AttrEffectModelConvertor, so both must be set before the
    /// attribute list is converted.
    /// </summary>
    private JDpetRank mCurRankInfo = new JDpetRank();
    private JDpetRank mNextRankInfo = new JDpetRank();
    private List<EquipEffectNodeModel> mAttrModelList = new List<EquipEffectNodeModel>();
    private List<string> mTopics = new List<string>();
    /// <summary>
    /// Default only; SyncUI overwrites it with the table maximum for the shown valkyrja.
    /// </summary>
    private int mMaxStar = 6;

    private List<ConsumeItemModel> mConsumeItemModelList = new List<ConsumeItemModel>();
    /// <summary>
    /// Holds a single gold entry built from the rank row's gbCost.
    /// </summary>
    private List<ResourceCostModel> mGoldItems = new List<ResourceCostModel>();
    /// <summary>
    /// Unlocked valkyrjas in static table order, used for the arrow navigation and their
    /// notification dots.
    /// </summary>
    private List<ValkyrjaItemModel> mValkyrjaInfoModelList = new List<ValkyrjaItemModel>();
    private CacheRequestProcess mRequestProcess;
    private NPCDialog mDialog;
    /// <summary>
    /// Accumulated yaw in degrees applied to the avatar; for example a drag of 10 pixels to the
    /// right at speed 1 turns it to -10.
    /// </summary>
    private float mRotation = 0;
    public float RotationSpeed = 1.0f;

    void Awake()
    {
        // Binds every attributed field, so it must run before any list or listener below touches
        // them.
        UIComponentAttribute.InitComponents(gameObject, this);
        mStarObjList.Add(mStarObj1);
        mStarObjList.Add(mStarObj2);
        mStarObjList.Add(mStarObj3);
        mStarObjList.Add(mStarObj4);
        mStarObjList.Add(mStarObj5);
        mStarObjList.Add(mStarObj6);
        mStarList.Add(this.mStar1);
        mStarList.Add(this.mStar2);
        mStarList.Add(this.mStar3);
        mStarList.Add(this.mStar4);
        mStarList.Add(this.mStar5);
        mStarList.Add(this.mStar6);
        mStarEffectObjList.Add(this.mStarEffectObj1);
        mStarEffectObjList.Add(this.mStarEffectObj2);
        mStarEffectObjList.Add(this.mStarEffectObj3);
        mStarEffectObjList.Add(this.mStarEffectObj4);
        mStarEffectObjList.Add(this.mStarEffectObj5);
        mStarEffectObjList.Add(this.mStarEffectObj6);
        // The attribute node gets an EquipEffectNode component and is then hidden.
        mAttrEffectNodeObj.AddComponent<EquipEffectNode>();
        mAttrEffectNodeObj.SetActive(false);
        // Each consume slot gets its view added here, with a fixed scale, a 27-point count label
        // and its sources button enabled.
        mConsumeItem1 = mConsumeItemObj1.AddComponent<ConsumeItemView>();
        mConsumeItem2 = mConsumeItemObj2.AddComponent<ConsumeItemView>();
        mConsumeItem1.ItemView.transform.localScale = Vector3.one;
        mConsumeItem2.ItemView.transform.localScale = Vector3.one;
        mConsumeItem1.ItemView.CountLabel.fontSize = 27;
        mConsumeItem2.ItemView.CountLabel.fontSize = 27;
        mConsumeItem1.ItemView.ShowSourcesBtn = true;
        mConsumeItem2.ItemView.ShowSourcesBtn = true;
        mConsumeItemViews.Add(mConsumeItem1);
        mConsumeItemViews.Add(mConsumeItem2);
        mResourceCostView = mResourceCostObject.AddComponent<ResourceCostUnit>();
        UIEventListener.Get(mGuideBtn).onClick = OnGuide;
        UIEventListener.Get(mRankUpObj).onClick = OnRankUp;
        UIEventListener.Get(mNpcColliderObj).onClick = OnDialog;
        UIEventListener.Get(mSourceObj).onClick = OnSource;
        mRankUpButtonModel.LabelMsg = Localization.Get("ValkyrjaRankUp");
        mRankUpButtonModel.EventHandler = new EventDelegate(OnRankUpClick);
        mLevelUpButton.Initialize(mRankUpButtonModel);
        // OnLevelUp is the local handler and RequestLevelUp the network sender; the process is
        // registered with ProcessManager once here.
        mRequestProcess = new CacheRequestProcess(OnLevelUp, RequestLevelUp);
        ProcessManager.Instance.Add(mRequestProcess);

        UIEventListener.Get(mNpcColliderObj).onDrag = OnDrag;
        UIHandler.Instance.AddControl(SceneName.ValkyrjaInfoPage.ToString(), SceneName.TopBar.ToString(), 4, null);
        UIHandler.Instance.CreateUnit(SceneName.Menubar.ToString(), typeof(Menubar), this.transform, 1, Components).GetComponent<Menubar>();
        EventDelegate.Set(mLeftBtn.onClick, OnLeft);
        EventDelegate.Set(mRightBtn.onClick, OnRight);
        // Six listeners tie this page to the rank-up sequence; OnDestroy removes the same six.
        EventManager.Instance.AddListener(EventName.ValkyrjaLight, ValkyrjaLight);
        EventManager.Instance.AddListener(EventName.ValkyrjaRankUp, ValkyrjaRankUpEffect);
        EventManager.Instance.AddListener(EventName.InputLock, InputLock);
        EventManager.Instance.AddListener(EventName.InputUnlock, InputUnlock);
        EventManager.Instance.AddListener(EventName.ValkyrjaRankUpModal, ValkyrjaRankUpModalUpdate);
        EventManager.Instance.AddListener(EventName.ValkyrjaRankUpEnd, ResetRankUpBtnAlpha);
    }
    public override void RefreshView()
    {
        // A full refresh also reloads the 3D model, unlike the partial syncs after rank-up and
        // level-up.
        SyncUI(true);
    }
    private void SyncUI(bool syncModel = true)
    {
        World.GetSingle().SetMainCity(false);
        MainCamera.GetSingle().ClearCameraAnim();
        PageInfo pageInfo = UIHandler.Instance.GetPageInfo(SceneName.ValkyrjaInfoPage.ToString());
        // The page argument is split on '&'; only the first segment, the valkyrja id, is read.
        string[] segments = string.IsNullOrEmpty(pageInfo.arg) ? new string[0] : pageInfo.arg.Split('&');
        if (segments.Length > 0)
        {
            int.TryParse(segments[0], out mValkyrjaId);
        }
        mMaxStar = ValkyrjaHelper.GetValkyrjaMaxRank(mValkyrjaId);
        JDpetBase petBase = StaticDatar.G.m_petBase_dic.GetElement(mValkyrjaId);
        this.mValkyrjaNameLabel.text = petBase.name;
        this.mValkyrjaLvLabel.text = string.Empty;
        int curStarCount = ValkyrjaHelper.GetValkyrjaRank(GameInfo.UserInfo, mValkyrjaId);//解锁几颗星
        // For example with a maximum of 5 and rank 3, slots 0 to 4 are shown and sprites 0 to 2
        // lit; the index checks keep a table maximum above 6 in range.
        for (int i = 0; i < mMaxStar; ++i)
        {
            if (i < mStarList.Count)
            {
                mStarList[i].SetActive(true);
            }
            if (i < mStarObjList.Count)
            {
                mStarObjList[i].SetActive(i < curStarCount);
            }
        }

        // Hides the slots past the maximum, here slot 5 for a maximum of 5.
        for (int i = mMaxStar; i < mStarList.Count; ++i)
        {
            mStarList[i].SetActive(false);
        }
        // Repositions after the visibility changes so the remaining stars are laid out again.
        mLine.Reposition();
        mReachMaxRank = curStarCount >= mMaxStar;
        // For valkyrja 12 at rank 3 the key is 12003.
        int rankTargetId = mValkyrjaId * 1000 + curStarCount;
        mValkyrjaRankInfo = StaticDatar.G.m_petRank_dic.GetElement(rankTargetId);
        // At max rank the owned count is set to the requirement so the bar reads full; otherwise
        // the user's real count is used.
        long itemCount = mReachMaxRank ? mValkyrjaRankInfo.cost[0].a : GameInfo.GetCount(mValkyrjaRankInfo.cost[0].i);
        int itemNum = mValkyrjaRankInfo.cost[0].a;
        bool enable = (itemCount >= itemNum) && !mReachMaxRank;
        // Owning 30 of 50 gives 0.6 and the label "30/50".
        mSoulProgress.value = (float)itemCount / (float)itemNum;
        mSoulValueLabel.text = mReachMaxRank ? "MAX" : itemCount.ToString() + '/' + itemNum.ToString();
        mRankUpObj.SetActive(false);

        TextureHandler.Instance.LoadIconByPicID(mValkyrjaRankInfo.cost[0].i, (texture) =>
        {
            mIconTexture.mainTexture = texture;
        });
        if (syncModel)
        {
            ValkyrjaBackground.Instance.SetValkyrjaInfo(mValkyrjaRankInfo);
        }
        //属性
        mCurRankInfo = mValkyrjaRankInfo;
        // Below max the next row is the following key, for example 12003 to 12004; at max rank the
        // last row, 12000 + max, is used.
        int nextRankTarget = curStarCount < mMaxStar ? rankTargetId + 1 : mValkyrjaId * 1000 + mMaxStar;//如果已达到最大星级，就显示最后一级的属性
        mNextRankInfo = StaticDatar.G.m_petRank_dic.GetElement(nextRankTarget);
        List<AttrEffect> total = new List<AttrEffect>();
        total.AddRange(mCurRankInfo.attr);
        // The current attributes are merged by TotalEffects, and AttrFilter drops entries whose
        // value is zero.
        total = BasicHelper.TotalEffects(total);
        total.ConvertToListWithIndex(ref mAttrModelList, AttrEffectModelConvertor, AttrFilter);
        mAttrPoolList.Initialize(mAttrModelList, UIPoolList.E_ScrollOption.ResetToZero);

        // Copies the rank row's costs into CostResource entries; ConsumItemFilter then leaves out
        // id 0 and the gold ids, since gold is shown from gbCost.
        List<CostResource> costs = new List<CostResource>();
        foreach (var cost in mCurRankInfo.cost)
        {
            CostResource resource = new CostResource();
            resource.id = cost.i;
            resource.num = cost.a;
            costs.Add(resource);
        }
        costs.ConvertToList(ref mConsumeItemModelList, ConsumeItemConvertor, ConsumItemFilter);
        ResourceCostModel goldModel = new ResourceCostModel();
        goldModel.ResourceId = ResourceItemId.Golds;
        goldModel.Price = mCurRankInfo.gbCost;
        goldModel.HeadMsg = string.Empty;
        mGoldItems.Clear();
        mGoldItems.Add(goldModel);

        // Views are paired with models by index; a view without a model is hidden.
        for (int i = 0; i < mConsumeItemViews.Count; ++i)
        {
            if (i < mConsumeItemModelList.Count)
            {
                mConsumeItemViews[i].gameObject.SetActive(true);
                mConsumeItemViews[i].Initialize(mConsumeItemModelList[i]);
            }
            else
            {
                mConsumeItemViews[i].gameObject.SetActive(false);
            }
        }
        // Re-lays out the grid after the slots were shown or hidden.
        mConsumeItemGrid.Reposition();

        if (mGoldItems.Count > 0)
        {
            // The gold cost is hidden at max rank but still initialized.
            mResourceCostObject.SetActive(!mReachMaxRank);
            mResourceCostView.Initialize(mGoldItems[0]);
        }
        else
        {
            mResourceCostObject.SetActive(false);
        }

        // Rank-up is enabled only when the soul item, every consume item and the gold are all
        // sufficient and the max rank is not reached.
        for (int i = 0; i < mConsumeItemModelList.Count; ++i)
        {
            enable = enable && mConsumeItemModelList[i].IsEnough;
        }
        for (int i = 0; i < mGoldItems.Count; ++i)
        {
            enable = enable && mGoldItems[i].IsEnough;
        }
        // Skipped while a rank-up result is on screen, so the button and its notification keep
        // their state until InputUnlock resyncs.
        if (mSyncBtn)
        {
            mRankUpButtonModel.IsActived = !mReachMaxRank;
            mRankUpButtonModel.IsEnabled = enable;
            mLevelUpButton.Initialize(mRankUpButtonModel);
            mRankUpNotificationObj.SetActive(!mReachMaxRank && enable);
        }
        mConsumeItemGrid.gameObject.SetActive(!mReachMaxRank);
        mLevelUpHeadLabel.SetActive(!mReachMaxRank);
        mReachTopLvObj.SetActive(mReachMaxRank);
        mHintSprite.gameObject.SetActive(mReachMaxRank);
        // At max rank the hint turns green and the label shows the localized top-rank text without
        // a gradient.
        if (mReachMaxRank)
        {
            mHintSprite.color = Color.green;
            mReachTopLvLabel.applyGradient = false;
            mReachTopLvLabel.text = Localization.Get("ValkyrjaReachTopRank");
        }
        JDNPCList npcInfo = StaticDatar.GetSingle().m_NPCList_dic.GetElement(petBase.npcid);
        // Topics split on '&' and newline, with empties dropped; "a&&b\n" gives two topics, a and
        // b, and a null topic gives none.
        string[] topics = npcInfo.topic == null ? new string[0] : npcInfo.topic.Split('&', '\n');
        mTopics.Clear();
        foreach (var topic in topics)
        {
            if (!string.IsNullOrEmpty(topic))
            {
                mTopics.Add(topic);
            }
        }

        JDNSkillSub skillInfo = ValkyrjaHelper.GetValkyrjaSkillInfo(GameInfo.UserInfo, mValkyrjaId);
        SkillNodeModel model = new SkillNodeModel();
        model.Initialize(skillInfo);
        mSKillUnit.Initialize(model);
        mSkillNameLabel.text = skillInfo.n;
        // The skill text is evaluated with the current rank and prefixed with the shared
        // description color string.
        mSkillDescLabel.text = Utility.DescriptionLabelColorStr + BasicHelper.ProcessFormula(skillInfo.d, ValkyrjaHelper.GetValkyrjaRank(GameInfo.UserInfo, mValkyrjaId));
        mDescScrollView.ResetPosition();

        // Rebuilds the navigation list; ValkyrjaFilter leaves out locked valkyrjas.
        StaticDatar.G.m_petBase_list.ConvertToList(ref mValkyrjaInfoModelList, ValkyrjaItemModelConvertor, ValkyrjaFilter);
        // If the current id is not in the list, the index stays 0.
        mIndex = 0;
        for (int i = 0; i < mValkyrjaInfoModelList.Count; ++i)
        {
            if (mValkyrjaInfoModelList[i].ID == this.mValkyrjaId)
            {
                mIndex = i;
            }
        }
        // Each arrow's dot shows if any valkyrja on that side of the current one can rank up.
        bool left = false, right = false;
        for (int i = 0; i < mValkyrjaInfoModelList.Count; ++i)
        {
            if (i < mIndex && mValkyrjaInfoModelList[i].CanLevelUpRankUp) { left = true; }
            else if (i > mIndex && mValkyrjaInfoModelList[i].CanLevelUpRankUp) { right = true; }
        }
        mLeftNotificationObj.SetActive(left);
        mRightNotificationObj.SetActive(right);
        // Arrows appear only where a neighbour exists; with four entries at index 0 only the right
        // arrow is shown.
        mLeftBtn.gameObject.SetActive(mValkyrjaInfoModelList.Count > 1 && mIndex > 0);
        mRightBtn.gameObject.SetActive(mValkyrjaInfoModelList.Count > 1 && mIndex < mValkyrjaInfoModelList.Count - 1);
    }

    /// <summary>
    /// Builds the summary of one valkyrja that the navigation and its dots read; the unlock cost is
    /// reported as 0 for one already unlocked.
    /// </summary>
    private void ValkyrjaItemModelConvertor(JDpetBase data, ValkyrjaItemModel target)
    {
        JDpetBase petBase = StaticDatar.G.m_petBase_dic.GetElement(data.id);
        target.ID = data.id;
        target.IsLineup = ValkyrjaHelper.ValkyrjaLineup(data.id);
        target.IsLocked = !ValkyrjaHelper.CheckUnlockCond(data.id);
        target.Level = ValkyrjaHelper.ValkyrjaLevel(data.id);
        target.Name = petBase.name;
        target.Rank = ValkyrjaHelper.GetValkyrjaRank(GameInfo.UserInfo, data.id);
        target.Title = petBase.title;
        target.LockCondHint = ValkyrjaHelper.ValkyrjaLockCondMsg(data.id);
        CostRes unlockCost = ValkyrjaHelper.UnlockCost(data);
        target.UnlockItemId = unlockCost.id;
        target.UnlockItemNum = target.IsLocked ? unlockCost.num : 0;
        target.UnlockItemCount = (int)GameInfo.GetCount(unlockCost.id);
        target.CanLevelUpRankUp = ValkyrjaHelper.CanRankUp(GameInfo.UserInfo, data.id);
    }
    /// <summary>
    /// Returns true for a locked valkyrja, which the conversion then leaves out.
    /// </summary>
    private bool ValkyrjaFilter(JDpetBase data)
    {
        //锁定过滤
        return !ValkyrjaHelper.CheckUnlockCond(data.id);
    }
    private void ConsumeItemConvertor(CostResource data, ConsumeItemModel target)
    {
        target.SetInfo(new CostResource { id = data.id, num = data.num });
    }
    /// <summary>
    /// True for id 0 and the two gold ids, which are left out of the consume list because gold has
    /// its own cost display.
    /// </summary>
    private bool ConsumItemFilter(CostResource data)
    {
        if (data.id == 0 || data.id == UserData.UserInfoMap["gb"] || data.id == UserData.UserInfoMap["zb"])
        {//金币不是消耗统一显示
            return true;
        }
        return false;
    }
    private void GoldItemConvertor(CostResource data, ResourceCostModel target)
    {
        target.HeadMsg = string.Empty;
        target.Price = data.num;
        target.ResourceId = data.id;
    }
    /// <summary>
    /// The reverse check of ConsumItemFilter: true for every id other than the two gold ids.
    /// </summary>
    private bool GoldItemFilter(CostResource data)
    {
        if (data.id != UserData.UserInfoMap["gb"] && data.id != UserData.UserInfoMap["zb"])
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Fills one attribute row: the value comes from the merged total with '+' stripped, and the
    /// extra column shows the next-rank minus current-rank difference for the same attribute id.
    /// </summary>
    private void AttrEffectModelConvertor(AttrEffect data, EquipEffectNodeModel target, int index)
    {
        target.EffecetId = data.id;
        target.Effect = BasicHelper.AttrName(data, GameInfo.UserInfo);
        target.Value = BasicHelper.EffectValue(data).Replace("+", string.Empty);
        // If the id is missing from a rank row, the merged entry itself stands in for that side.
        AttrEffect curEffect = data, nextEffect = data;
        for (int i = 0; i < mCurRankInfo.attr.Count; ++i)
        {
            if (data.id == mCurRankInfo.attr[i].id)
            {
                curEffect = mCurRankInfo.attr[i];
                break;
            }
        }
        for (int i = 0; i < mNextRankInfo.attr.Count; ++i)
        {
            if (data.id == mNextRankInfo.attr[i].id)
            {
                nextEffect = mNextRankInfo.attr[i];
                break;
            }
        }
        List<AttrEffect> nextColl = new List<AttrEffect> { nextEffect };
        var diffColl = BasicHelper.DiffEffects(nextColl, new List<AttrEffect> { curEffect });
        // The gain is left blank when the difference has a zero value or positive sub and val;
        // otherwise it is formatted, so 100 growing to 120 shows a gain of 20.
        string extValueStr = diffColl[0].sub > 0 && diffColl[0].val > 0 ? string.Empty :
            diffColl[0].val == 0 ? string.Empty : BasicHelper.EffectValue(diffColl[0]);
        // At max rank both next-rank columns are emptied.
        target.MaxHead = !mReachMaxRank ? Localization.Get("ValkyrjaNextRank") : string.Empty;
        target.MaxValue = !mReachMaxRank ? extValueStr : string.Empty;
    }
    /// <summary>
    /// True for zero-valued attributes, which the list then leaves out.
    /// </summary>
    private bool AttrFilter(AttrEffect data, int index)
    {
        return data.val == 0;
    }
    private void OnLeft()
    {
        // Finds the current position again rather than using mIndex; stepping left from 0 wraps to
        // the last entry.
        int index = 0;
        for (int i = 0; i < mValkyrjaInfoModelList.Count; ++i)
        {
            if (mValkyrjaInfoModelList[i].ID == this.mValkyrjaId)
            {
                index = i;
            }
        }
        --index;
        if (index < 0)
        {
            index = mValkyrjaInfoModelList.Count - 1;
        }
        // Pending level-up requests are committed before the page reloads with the new id as its
        // argument.
        mRequestProcess.CommitRequest();
        UIHandler.Instance.ShowPage(SceneName.ValkyrjaInfoPage.ToString() + '&' + mValkyrjaInfoModelList[index].ID);
    }
    private void OnRight()
    {
        int index = 0;
        for (int i = 0; i < mValkyrjaInfoModelList.Count; ++i)
        {
            if (mValkyrjaInfoModelList[i].ID == this.mValkyrjaId)
            {
                index = i;
            }
        }
        // Stepping right past the last entry wraps to index 0.
        ++index;
        if (index >= mValkyrjaInfoModelList.Count)
        {
            index = 0;
        }
        mRequestProcess.CommitRequest();
        UIHandler.Instance.ShowPage(SceneName.ValkyrjaInfoPage.ToString() + '&' + mValkyrjaInfoModelList[index].ID);
    }

    private void OnRankUpClick()
    {
        // The rank-up request always asks for one rank, for the current valkyrja and session
        // cookie.
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("id", mValkyrjaId.ToString());
        arg.AddParam("num", "1");
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_VALKYRJA_RANKUP, arg, OnRankUpResponse);
        // The current row's model is stored before the rank changes so ValkyrjaLight and
        // ValkyrjaRankUpModalUpdate can tell whether it changes.
        mLastModalId = mValkyrjaRankInfo.model;
    }
    private void OnRankUp(GameObject go)
    {
        OnRankUpClick();
    }
    /// <summary>
    /// Adds the granted ranks, syncs user data and refreshes without touching the model or the
    /// button, then plays the rank-up animation.
    /// </summary>
    private void OnRankUpResponse(uint id, object msg)
    {
        NetworkFrame.IntMsg rmsg = msg as NetworkFrame.IntMsg;
        ValkyrjaHelper.AddValkyrjaRank(mValkyrjaId, rmsg.data);
        GameInfo.SyncUserDataAndShow(rmsg.cache);
        mSyncBtn = false;
        SyncUI(false);
        mRankUpAnim.Play();
        EventManager.Instance.SendEvent(EventName.UserInfoChanged);
        FightValueChangeControl.ShowFightValueChange();
    }
    private void ValkyrjaRankUpModalUpdate()
    {
        // Looks up the model of the new rank row; the 3D model is reloaded only when it differs
        // from the one stored at the request.
        int newModel = StaticDatar.G.m_petRank_dic.GetElement(mValkyrjaId * 1000 + ValkyrjaHelper.GetValkyrjaRank(GameInfo.UserInfo, mValkyrjaId)).model;
        SyncUI(newModel != mLastModalId);
    }
    #region LevelUpFunc

    /// <summary>
    /// Restarts the request process if it has finished and queues another level-up request.
    /// </summary>
    private void OnLevelUpClicked()
    {
        if (mRequestProcess.IsFinished())
        {
            mRequestProcess.Reset();
            ProcessManager.Instance.Add(mRequestProcess);
        }
        mRequestProcess.AddNewRequest(null);
    }
    /// <summary>
    /// Local half of a level-up: returns false without changes at max rank or when any cost is
    /// short; otherwise it adds a level, deducts the gold and items, recalculates attributes and
    /// refreshes.
    /// </summary>
    private bool OnLevelUp(string parameters)
    {
        bool valid = !mReachMaxRank;
        for (int i = 0; i < mConsumeItemModelList.Count; ++i)
        {
            valid = valid && mConsumeItemModelList[i].IsEnough;
        }
        for (int i = 0; i < mGoldItems.Count; ++i)
        {
            valid = valid && mGoldItems[i].IsEnough;
        }
        if (!valid)
        {
            return valid;
        }
        ValkyrjaHelper.AddValkyrjaLevel(mValkyrjaId, 1);
        GameInfo.UserInfo.SubInfoCount(ResourceItemId.Golds, mGoldItems[0].Price);
        // Consumed items are keyed by their id as a string with their cost count and subtracted in
        // one update.
        Dictionary<string, int> items = new Dictionary<string, int>();
        for (int i = 0; i < mConsumeItemModelList.Count; ++i)
        {
            items.Add(mConsumeItemModelList[i].ID.ToString(), mConsumeItemModelList[i].CostCount);
        }
        GameInfo.UserInfo.UpdateItemInfo(items, InfoTransactionType.Sub);
        BasicHelper.RecalculateAttributes(GameInfo.UserInfo);
        EventManager.Instance.SendEvent(EventName.UserInfoChanged);
        FightValueChangeControl.ShowFightValueChange();
        SyncUI(false);
        mLevelUpAnim.Play();
        return valid;
    }
    /// <summary>
    /// Sends the level-up to the server, using the queued parameters' string form as the count.
    /// </summary>
    private void RequestLevelUp(object parameters)
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("id", mValkyrjaId.ToString());
        arg.AddParam("num", parameters.ToString());
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_VALKYRJA_LEVELUP, arg, OnLevelUpResponse);
    }
    /// <summary>
    /// Applies the server's user data cache and then checks for new achievements.
    /// </summary>
    private void OnLevelUpResponse(uint id, object msg)
    {

        NetworkFrame.IntMsg rmsg = msg as NetworkFrame.IntMsg;
        GameInfo.UserInfo.Update(rmsg.cache);
        Single<AchievementData>.Instance.CheckGetNewAchieve(true);
    }
    #endregion
    private void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(24);
    }
    private void OnDialog(GameObject go)
    {
        // The NPC dialog is created once, on the first click, and placed under mNpcDialogPos.
        if (mDialog == null)
        {
            GameObject dialog = UIHandler.Instance.GetUnitInstance(SceneName.NPCDialog.ToString());
            mDialog = dialog.GetComponent<NPCDialog>();
            mDialog.Trans.parent = mNpcDialogPos;
        }
        // With no topics nothing is shown and no animation plays.
        if (mTopics.Count == 0)
        {
            return;
        }
        // The topic index also picks the gesture: index % 3 == 1 plays Idle1, 2 plays Idle2, 0
        // none; with five topics, index 4 plays Idle1.
        int topicIndex = UnityEngine.Random.Range(0, mTopics.Count);
        Animation anim = ValkyrjaBackground.Instance.AimAvatarObj.GetComponent<Animation>();
        if (topicIndex % 3 == 1)
        {
            if (anim.GetClip("Idle1") != null)
            {
                anim.Play("Idle1");
                // Queues Idle so the avatar returns to its resting loop after the gesture.
                anim.PlayQueued("Idle");
            }
        }
        else if (topicIndex % 3 == 2)
        {
            if (anim.GetClip("Idle2") != null)
            {
                anim.Play("Idle2");
                anim.PlayQueued("Idle");
            }
        }
        mDialog.transform.localPosition = Vector3.zero;
        mDialog.Show(mTopics[topicIndex]);
    }
    private void OnSource(GameObject go)
    {
        // Opens the item info page for the rank's soul item, with its sources button and sources
        // list requested and the other slots left empty.
        UIHandler.Instance.ShowPage(string.Format("ItemInfoPage&{0}&{1}&{2}&{3}&{4}&&&{5}",
        mValkyrjaRankInfo.cost[0].i, 0, ItemType.Item, string.Empty, "showBtnSources", "showSources"));
    }
    void OnDestroy()
    {
        EventManager.Instance.RemoveListener(EventName.ValkyrjaLight, ValkyrjaLight);
        EventManager.Instance.RemoveListener(EventName.ValkyrjaRankUp, ValkyrjaRankUpEffect);
        EventManager.Instance.RemoveListener(EventName.ValkyrjaRankUpModal, ValkyrjaRankUpModalUpdate);
        EventManager.Instance.RemoveListener(EventName.InputLock, InputLock);
        EventManager.Instance.RemoveListener(EventName.InputUnlock, InputUnlock);
        EventManager.Instance.RemoveListener(EventName.ValkyrjaRankUpEnd, ResetRankUpBtnAlpha);
    }
    /// <summary>
    /// Hides every star and level-up effect so they start from off each time the page is shown.
    /// </summary>
    private void OnEnable()
    {
        for (int i = 0; i < mStarEffectObjList.Count; ++i)
        {
            mStarEffectObjList[i].SetActive(false);
        }
        mLevelUpEffectObj.SetActive(false);
    }

    public override void CloseView()
    {
        // Commits pending level-up requests when the page closes.
        mRequestProcess.CommitRequest();
    }

    private void ValkyrjaLight()
    {
        // The background light plays only when the model of the rank row now differs from the one
        // stored at the request.
        int curModel = StaticDatar.G.m_petRank_dic.GetElement(mValkyrjaId * 1000 + ValkyrjaHelper.GetValkyrjaRank(GameInfo.UserInfo, mValkyrjaId)).model;
        if (curModel != mLastModalId)
        {
            ValkyrjaBackground.Instance.ValkyrjaLight();
        }
    }

    private void InputLock()
    {
        // Ignored unless this page is the current one; otherwise it disables the rank-up button
        // during the locked sequence.
        if (UIHandler.Instance.CurrentPageName != SceneName.ValkyrjaInfoPage.ToString())
        {
            return;
        }
        mRankUpButtonModel.IsEnabled = false;
        mLevelUpButton.Initialize(mRankUpButtonModel);
      
    }

    private void InputUnlock()
    {
        if (UIHandler.Instance.CurrentPageName != SceneName.ValkyrjaInfoPage.ToString())
        {
            return;
        }
        // Turns off the background effects, re-enables button syncing and refreshes so the button
        // reflects the new rank's costs.
        ValkyrjaBackground.Instance.LightEffect.SetActive(false);
        for (int i = 0; i < ValkyrjaBackground.Instance.EffectList.Count; ++i)
        {
            ValkyrjaBackground.Instance.EffectList[i].SetActive(false);
        }
        mSyncBtn = true;
        SyncUI(false);
    }
    private void ValkyrjaRankUpEffect()
    {
        // Replays the effect of the star just gained; rank 4 restarts index 3, and switching it
        // off first makes an active effect start over.
        int curStarCount = ValkyrjaHelper.GetValkyrjaRank(GameInfo.UserInfo, mValkyrjaId);
        for (int i = 0; i < mStarEffectObjList.Count; ++i)
        {
            if (curStarCount - 1 == i)
            {
                mStarEffectObjList[i].SetActive(false);
                mStarEffectObjList[i].SetActive(true);
            }
        }
    }
    private void OnDrag(GameObject go, Vector2 delta)
    {
        // Subtracts the horizontal drag times RotationSpeed and turns the avatar about the
        // vertical axis to the total.
        mRotation -= delta.x * RotationSpeed;
        if (ValkyrjaBackground.Instance.AimAvatarObj != null)
        {
            ValkyrjaBackground.Instance.AimAvatarObj.transform.localRotation = Quaternion.AngleAxis(mRotation, Vector3.up);
        }
    }
    /// <summary>
    /// Sets every child of the rank-up object back to full alpha, including the end value of any
    /// alpha tween.
    /// </summary>
    private void ResetRankUpBtnAlpha()
    {
        foreach (Transform tran in mRankUpObj.transform)
        {
            TweenAlpha tween = tran.GetComponent<TweenAlpha>();
            if (tween != null)
            {
                tween.to = 1;
            }

            UIWidget widget = tran.GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.alpha = 1;
            }
        }
    }

    private void OnIconLoaded(Texture2D texture)
    {
        mIconTexture.mainTexture = texture;
    }

}
