/*
 * Builds a treasure-draw screen with two draw units. The page picks level-matched draw configs,
 * turns each pair into a ValkyrjaTreasureUnitModel and hands it to a unit. Each
 * ValkyrjaTreasureUnit shows its free or paid state and sends draw requests. On a response it
 * raises "DrawFadeOutAnim", which the page turns into a fade-out with the menubar hidden. When a
 * "DrawFadeOutEnd" event arrives, the unit holding the pending response books any free draw,
 * builds the reward list and opens or refreshes DrawCardResultPage. ShowNotification reuses the
 * same free-draw rule without any page instance.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using System;

/// <summary>
/// 女武神宝藏主界面
/// </summary>
public class ValkyrjaTreasurePage : View
{
    /// <summary>
    /// 金币宝藏抽卡单元组对象
    /// </summary>
    [UIComponent("GoldTreasureUnit")]
    private GameObject mGoldTreasureUnitObj;
    /// <summary> 金币宝藏抽卡单元组</summary>
    private ValkyrjaTreasureUnit mGoldTreasureUnit;
    /// <summary>
    /// 钻石宝藏抽卡单元组对象
    /// </summary>
    [UIComponent("DiamondTreasureUnit")]
    private GameObject mDiamondTreasureUnitObj;
    /// <summary> 钻石宝藏抽卡单元组</summary>
    private ValkyrjaTreasureUnit mDiamondTreasureUnit;
    /// <summary> 淡出动态</summary>
    [UIComponent("DrawFadeOutAnim")]
    private UIAnimController mDrawFadeOutAnim;
    /// <summary> 淡入动画</summary>
    [UIComponent("DrawFadeInAnim")]
    private UIAnimController mDrawFadeInAnim;
    /// <summary> 宝藏抽卡界面提示文字</summary>
    [UIComponent("HintOffset")]
    private CenterizedWidgetContainer mHintOffsetter;
    /// <summary>
    /// The first hint label always gets localized text in RefreshView; the second shows the price
    /// draw's equip text when it exists in the prefab.
    /// </summary>
    [UIComponent("PageHintLabel")]
    private UILabel mPageHintLabel;
    [UIComponent("PageHintLabel2")]
    private UILabel mPageHintLabel2;
    /// <summary>
    /// Both background sprites are re-anchored after the hint text changes, before the container
    /// recenters them.
    /// </summary>
    [UIComponent("HintBgSprite")]
    private UISprite mHintBgSprite;
    [UIComponent("HintBgSprite2")]
    private UISprite mHintBgSprite2;
    /// <summary>
    /// 菜单栏
    /// </summary>
    private Menubar mMenubar;

    /// <summary>
    /// 开启时的调用
    /// </summary>
    void Awake()
    {
        // Must run first, because every field marked with UIComponent, including the two unit
        // objects used next, is bound here.
        UIComponentAttribute.InitComponents(gameObject, this);
        mGoldTreasureUnit = mGoldTreasureUnitObj.AddComponent<ValkyrjaTreasureUnit>();
        mDiamondTreasureUnit = mDiamondTreasureUnitObj.AddComponent<ValkyrjaTreasureUnit>();

        // The menubar's back action returns to the previously shown page. The fade handlers
        // registered here toggle that same menubar, so it must exist before they can fire.
        UIHandler.Instance.AddControl("ValkyrjaTreasurePage", "TopBar", 4);

        // 创建菜单栏
        mMenubar = UIHandler.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components) as Menubar;
        mMenubar.SetBack(BackToMainPage);
   
        // These listeners are removed in OnDestroy; both handlers are driven by the units' draw
        // responses.
        EventManager.Instance.AddListener("DrawFadeInAnim", DrawFadeInAnim);
        EventManager.Instance.AddListener("DrawFadeOutAnim", DrawFadeOutAnim);
    }

    public override void RefreshView()
    {
        // The callback positions the background camera once the hall has loaded.
        GameInfo.LoadHall(true, LoadScene);
       
        // Configs 1 and 2 form the first unit's single and multi draw, and configs 3 and 4 form
        // the second unit's. Each is the entry for the player's current level.
        var goldOneDraw = GetDrawInfo(1);
        var goldTenDraws = GetDrawInfo(2);
        var diamondTenDraws = GetDrawInfo(3);
        var priceDraw = GetDrawInfo(4);

        // The last argument becomes preview_id, which OnPreview uses as the key into the
        // draw-group view table.
        var model1 = GetModel(Localization.Get("ValkyrjaTreasureGold"), goldOneDraw, goldTenDraws, 1);
        var model2 = GetModel(Localization.Get("ValkyrjaTreasureDiamond"), diamondTenDraws, priceDraw, 2);

        mGoldTreasureUnit.Initialize(model1);
        mDiamondTreasureUnit.Initialize(model2);

        // The second hint label is optional in the prefab, so it is only filled when it was bound.
        if (mPageHintLabel2 != null)
        {
            mPageHintLabel2.text = priceDraw.equip;
        }
        mPageHintLabel.text = Localization.Get("ValkyrjaTreasurePageHint");
        // Anchors are refreshed before Reposition so the centering uses sizes that reflect the new
        // text.
        mHintBgSprite.UpdateAnchors();
        mHintBgSprite2.UpdateAnchors();
        mHintOffsetter.Reposition();
    }

    /// <summary>
    /// Combines a single-draw config and a multi-draw config into one unit model. Free-draw data
    /// always comes from the single draw's type, and each config must have at least one sureItem.
    /// The multi draw supplies its name, count, cost and hint.
    /// </summary>
    private ValkyrjaTreasureUnitModel GetModel(string title, JDdrawGroup oneDraw, JDdrawGroup tenDraw, int id)
    {
        var model = new ValkyrjaTreasureUnitModel();
        // The base entry for the single-draw type supplies the free allowance, the cooldown and,
        // later, OneDrawInfo for recomputing the cooldown after a free draw.
        var rewardInfo = StaticDatar.G.m_drawBase_dic.GetElement(oneDraw.type);

        model.Type1 = oneDraw.type;
        model.Type2 = tenDraw.type;
        model.TransactionId1 = oneDraw.id;
        model.TransactionId2 = tenDraw.id;
        model.Title = title;
        model.preview_id = id;

        var rewardModel = new ItemModel();
        // Only the first guaranteed item of the single draw is shown as the unit's reward card.
        rewardModel.SetInfo(new ItemGroupInfo()
        {
            key = oneDraw.sureItem[0].key,
            num = oneDraw.sureItem[0].num,
            val = oneDraw.sureItem[0].val
        });
        model.RewardModel = rewardModel;
        model.TenRewardName = InventoryController.GetName(tenDraw.sureItem[0].key, string.Empty);
        model.Times = tenDraw.sureItem[0].num;
        model.OneDrawInfo = rewardInfo;
        model.OneDrawHint = oneDraw.hint;

        model.FreeNum = rewardInfo.free;
        // Remaining free draws are the allowance minus the uses recorded under the type key. For
        // example, free = 5 with 2 recorded uses gives FreeCount 3.
        model.FreeCount = model.FreeNum - GameInfo.UserInfo.record.freeDraw.GetDataElement(model.Type1.ToString());
        // The next free time is the last free-draw timestamp plus cd * 60000. With cd = 10, that
        // is 600000 units after the last free draw.
        model.FreeTime = ServerTime.Instance.ConvertFromTimestamp(GameInfo.UserInfo.freeDraw.GetDataElement(model.Type1.ToString()) + rewardInfo.cd * 60000);

        // A positive gold cost picks gold; otherwise the Store item and zbCost are used. For
        // example, gbCost 0 and zbCost 280 gives Store, 280.
        model.OneDrawCostItemId = oneDraw.gbCost > 0 ? ResourceItemId.Golds : ResourceItemId.Store;
        model.OneDrawCostCount = oneDraw.gbCost > 0 ? oneDraw.gbCost : oneDraw.zbCost;

        model.TenDrawCostItemId = tenDraw.gbCost > 0 ? ResourceItemId.Golds : ResourceItemId.Store;
        model.TenDrawCostCount = tenDraw.gbCost > 0 ? tenDraw.gbCost : tenDraw.zbCost;

        model.TenDrawHint = tenDraw.hint;
        return model;
    }

    /// <summary>
    /// Returns the entry of the given type with the highest lv not above the player's level. This
    /// relies on same-type entries being adjacent and sorted by ascending lv. If nothing matches,
    /// or the list has fewer than two entries, a new empty JDdrawGroup is returned.
    /// </summary>
    private static JDdrawGroup GetDrawInfo(int type)
    {
        JDdrawGroup result = new JDdrawGroup();
        var playerLevel = GameInfo.UserInfo.Level;
        // The loop stops one short of the end because each step also reads the next entry.
        for (int i = 0; i < StaticDatar.G.m_drawGroup_list.Count - 1; i++)
        {
            JDdrawGroup malebranche = StaticDatar.G.m_drawGroup_list[i];
            JDdrawGroup malebrancheNext = StaticDatar.G.m_drawGroup_list[i + 1];
            // An entry matches when the player has reached its level and either the next entry is
            // another type or its level is still out of reach. For example, with [type1 lv1, type1
            // lv30, type2 lv1] and player level 25, asking for type 1 matches the lv1 entry at i =
            // 0.
            if (malebranche.type == type && playerLevel >= malebranche.lv && (malebrancheNext.type != type || playerLevel < malebrancheNext.lv))
            {
                result = malebranche;
                break;
            }

            // The final list element is never entry i, so it is checked here on the last pass; no
            // break is needed because the loop ends next.
            if (i + 1 == StaticDatar.G.m_drawGroup_list.Count - 1)
            {
                if (malebrancheNext.type == type && playerLevel >= malebrancheNext.lv)
                {
                    result = malebrancheNext;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The shared background follows the page's visibility and is hidden again in OnDisable.
    /// </summary>
    void OnEnable()
    {
        ValkyrjaTreasureBackground.Instance.gameObject.SetActive(true);
      
    }

    void LoadScene()
    {
       ValkyrjaTreasureBackground.Instance.SetPosAndCamera();
       
    }

    private void BackToMainPage()
    {
        Debug.Log(">>>>>>>>>>>>>>>>:BackToMainPage");
       UIHandler.Instance.ShowLastPage();
    }
	
    //关闭时的调用
    void OnDisable()
    {
        // Lights are switched off before the background is deactivated.
        ValkyrjaTreasureBackground.Instance.TurnLights(false);
        ValkyrjaTreasureBackground.Instance.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        EventManager.Instance.RemoveListener("DrawFadeInAnim", DrawFadeInAnim);
        EventManager.Instance.RemoveListener("DrawFadeOutAnim", DrawFadeOutAnim);
    }

    private void DrawFadeInAnim()
    {
        mDrawFadeInAnim.Play();
        mMenubar.gameObject.SetActive(true);
    }

    private void DrawFadeOutAnim()
    {
        mDrawFadeOutAnim.Play();
        mMenubar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tells whether a free draw is ready, without needing a page instance. It returns false when
    /// the page is not checked in, and otherwise true as soon as one of the two single-draw configs
    /// qualifies.
    /// </summary>
    public static bool ShowNotification()
    {
        if (!UIHandler.Instance.IsPageCheckIn("ValkyrjaTreasurePage"))
        {
            return false;
        }

        // Types 1 and 3 are the single-draw configs of the two units, the only draws that free use
        // applies to.
        var drawDataList = new List<JDdrawGroup> 
        { 
            GetDrawInfo(1), 
            GetDrawInfo(3) 
        };
        var result = false;
        for (int i = 0; i < drawDataList.Count; i++)
        {
            var drawData = drawDataList[i];
            var rewardInfo = StaticDatar.G.m_drawBase_dic.GetElement(drawData.type);

            var freeNum = rewardInfo.free;
            var freeCount = freeNum - GameInfo.UserInfo.record.freeDraw.GetDataElement(drawData.type.ToString());
            var freeTime = ServerTime.Instance.ConvertFromTimestamp(GameInfo.UserInfo.freeDraw.GetDataElement(drawData.type.ToString()) + rewardInfo.cd * 60000);
            // This is the same rule Refresh uses to offer a free draw: the cooldown has passed,
            // the allowance is positive and uses remain.
            if (freeTime < ServerTime.Now && freeNum > 0 && freeCount > 0)
            {
                result = true;
                return result;
            }
        }
        return result;
    }
}

/// <summary>
/// Carries the per-unit data that GetModel derives from the draw configs and the user records.
/// DrawFadeOutEnd later changes FreeCount and FreeTime in place after a free single draw.
/// </summary>
public class ValkyrjaTreasureUnitModel
{
    /// <summary>
    /// The type numbers, as strings, key the user's free-draw timestamps and use counts.
    /// </summary>
    public int Type1;
    public int Type2;
    /// <summary>
    /// The transaction ids are sent as the "id" parameter of the draw request for the single and
    /// multi draw.
    /// </summary>
    public int TransactionId1;
    public int TransactionId2;
    public string Title;
    public ItemModel RewardModel;
    public string TenRewardName;
    public int Times;
    public string OneDrawHint;
    /// <summary>
    /// FreeCount is the number of free uses left, and FreeNum is the total allowance from the base
    /// config.
    /// </summary>
    public int FreeCount;
    public int FreeNum;
    public DateTime FreeTime;
    /// <summary>
    /// The cost item id is either Golds or Store, and it also names the cost sprite.
    /// </summary>
    public int OneDrawCostItemId;
    public int OneDrawCostCount;
    public string TenDrawHint;
    public int TenDrawCostItemId;
    public int TenDrawCostCount;
    /// <summary>
    /// Selects the draw-group view entry listed by OnPreview.
    /// </summary>
    public int preview_id;

    public JDdrawBase OneDrawInfo;
}

/// <summary>
/// 女武神宝藏抽卡单元组
/// </summary>
public class ValkyrjaTreasureUnit : UIPoolListNode
{
    /// <summary>
    /// 宝藏名
    /// </summary>
    [UIComponent("NameLabel")]
    private UILabel mNameLabel;
    /// <summary>
    /// 有可能提供的宝藏
    /// </summary>
    [UIComponent("ItemPos")]
    private Transform mItemPos;
    /// <summary>
    /// 单抽提示
    /// </summary>
    [UIComponent("OneDrawHintLabel")]
    private UILabel mOneDrawHintLabel;
    /// <summary>
    /// 详细条目对应按钮
    /// </summary>
    [UIComponent("InfoButton")]
    private UIButton mInfoButton;
    /// <summary>
    /// 免费标识
    /// </summary>
    [UIComponent("TagUnit")]
    private GameObject mTagUnit;
    /// <summary>
    /// 单抽消耗图标
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/BriefInfo/Grid/Cost/CostIconSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mCostSprite1;
    /// <summary>
    /// 单抽消耗图标
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/OperationRegion/OneDraw/Grid2/Cost/CostIconSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mCostSprite2;
    /// <summary>
    /// 十连抽消耗图标
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/OperationRegion/TenDraw/Cost/CostIconSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mCostSprite3;
    /// <summary>
    /// 免费标识
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/BriefInfo/Grid/Cost/FreeLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mFreeLabelObj1;
    /// <summary>
    /// 免费标识
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/OperationRegion/OneDraw/Grid2/Cost/FreeLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mFreeLabelObj2;
    /// <summary>
    /// 免费标识
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/OperationRegion/TenDraw/Cost/FreeLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mFreeLabelObj3;
    /// <summary>
    /// 单抽消耗数目
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/BriefInfo/Grid/Cost/CostLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UILabel mCostLabel1;
    /// <summary>
    /// 单抽消耗数目
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/OperationRegion/OneDraw/Grid2/Cost/CostLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UILabel mCostLabel2;
    /// <summary>
    /// 十连抽消耗数目
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/OperationRegion/TenDraw/Cost/CostLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UILabel mCostLabel3;
    /// <summary>
    /// 免费次数
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/BriefInfo/Grid/FreeCountdown/FreeCountLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UILabel mFreeCountLabel1;
    /// <summary>
    /// 免费次数
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/OperationRegion/OneDraw/Grid2/FreeCountdown/FreeCountLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UILabel mFreeCountLabel2;
    /// <summary>
    /// 免费次数
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/BriefInfo/Grid/FreeCountdown", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mFreeCountObj1;
    /// <summary>
    /// 免费次数
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/OperationRegion/OneDraw/Grid2/FreeCountdown", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mFreeCountObj2;
    /// <summary>
    /// 倒计时
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/BriefInfo/Grid/FreeCountdown/CountdownLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UILabel mCountdownLabel1;
    /// <summary>
    /// 倒计时
    /// </summary>
    [UIComponent("ScrollViewOffset/ScrollView/OperationRegion/OneDraw/Grid2/FreeCountdown/CountdownLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UILabel mCountdownLabel2;
    /// <summary>
    /// 箭头标识
    /// </summary>
    [UIComponent("ArrowSprite")]
    private GameObject mArrowSpriteObj;
    /// <summary>
    /// 十连抽提示
    /// </summary>
    [UIComponent("TenDrawsLabel")]
    private UILabel mTenDrawsLabel;
    /// <summary>
    /// 单抽按钮
    /// </summary>
    [UIComponent("OneDrawButton")]
    private BtnView mOneDrawButton;
    /// <summary>
    /// 十连抽按钮
    /// </summary>
    [UIComponent("TenDrawButton")]
    private BtnView mTenDrawButton;
    /// <summary>
    /// 滚动列表
    /// </summary>
    [UIComponent("ScrollView")]
    private UIScrollView mScrollView;
    /// <summary>
    /// 宝藏抽卡背后的高亮框
    /// </summary>
    [UIComponent("RotateLightFrame")]
    private GameObject mHighlightObj;
    /// <summary>
    /// 单抽Grid
    /// </summary>
    [UIComponent("Grid")]
    private UIGrid mGrid;
    /// <summary>
    /// 十连抽Grid
    /// </summary>
    [UIComponent("Grid2")]
    private UIGrid mGrid2;
    /// <summary>
    /// Opens the preview list of possible rewards for this unit.
    /// </summary>
    [UIComponent("PreviewBtn")]
    private UIButton mPreviewBtn;
    /// <summary>
    /// 视图卡片
    /// </summary>
    private ItemView mRewardItemView;
    /// <summary>
    /// 单抽扣费按钮
    /// </summary>
    private BtnModel mOneDrawButtonModel = new BtnModel();
    /// <summary>
    /// 十连抽扣费按钮
    /// </summary>
    private BtnModel mTenDrawButtonModel = new BtnModel();
    /// <summary>
    /// 免费标识
    /// </summary>
    private bool mFreeDraw;
    /// <summary>
    /// 是否为再次抽卡
    /// </summary>
    private bool mIsDrawAgain;
    /// <summary>
    /// 抽卡返回消息
    /// </summary>
    private NetworkFrame.DrawCardMsg mDrawCardMsg;
    /// <summary>
    /// 抽卡类型
    /// </summary>
    private DrawType mDrawType;

    /// <summary>
    /// Sets up one draw unit, with its reward card, button handlers and scroll toggles. Every unit
    /// subscribes to "DrawFadeOutEnd", but only a unit with a pending response acts on it.
    /// </summary>
    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mRewardItemView = UIHandler.Instance.CreateUnit("ItemUnitWithoutOp", typeof(ItemView), 
                                mItemPos, 12, gameObject.GetComponent<UIComponentDict>()) as ItemView;
        mRewardItemView.NameLabel.enabled = true;
        mRewardItemView.CanOperate = false;
        mRewardItemView.NameLabel.gameObject.SetActive(false);
        // Button models keep their handlers, and Refresh only changes their labels before
        // reinitializing the buttons.
        mOneDrawButtonModel.EventHandler = new EventDelegate(OneDraw);
        mTenDrawButtonModel.EventHandler = new EventDelegate(TenDraws);
        EventDelegate.Set(mInfoButton.onClick, OnDetail);
        UIEventListener.Get(mArrowSpriteObj).onClick = OnBrief;

        EventManager.Instance.AddListener("DrawFadeOutEnd", DrawFadeOutEnd);
        EventDelegate.Set(mPreviewBtn.onClick, OnPreview);
    }

    /// <summary>
    /// Turns each entry of the preview table row selected by preview_id into an item model. The
    /// list is handed to the page once it has been shown.
    /// </summary>
    private void OnPreview()
    {
        List<JDDrawGroupViewSub> list = StaticDatar.GetSingle().m_DrawGroupView_dic.GetElement(Data.preview_id).Coll;
        List<ItemModel> models = new List<ItemModel>();
        for (int i = 0; i < list.Count; i++)
        {
            models.Add(GameInfo.GetItemModeById(list[i].key, list[i].count));
        }
        UIHandler.Instance.ShowPage("ItemGroupInfoPage", (go) => {
            go.GetComponent<ItemGroupInfoPage>().SetInfo(models, Localization.Get("preview"), Localization.Get("randompick"), 5);
        });
    }
    /// <summary>
    /// 宝藏数据模型
    /// </summary>
    public ValkyrjaTreasureUnitModel Data
    {
        // Evaluates to null if the stored data is not a ValkyrjaTreasureUnitModel, so every member
        // below needs a model of this type.
        get { return m_data as ValkyrjaTreasureUnitModel; }
    }
    /// <summary>
    /// 显示数据对象
    /// </summary>
    public override void Refresh()
    {
        mNameLabel.text = Data.Title;

        mRewardItemView.Initialize(Data.RewardModel);

        // Cleared first so only the free branch can turn the tag, the highlight and the free
        // single draw on.
        mFreeDraw = false;
        // 单抽文字信息
        mOneDrawHintLabel.text = Data.OneDrawHint;
        // 免费倒计时
        if (Data.FreeTime < ServerTime.Now)
        {
            // The cooldown has passed and free uses remain, so the single draw is offered free:
            // cost labels are hidden and the free marks are shown.
            if (Data.FreeNum > 0 && Data.FreeCount > 0)
            {
                mFreeDraw = true;
                mFreeCountObj1.SetActive(true);
                mFreeCountObj2.SetActive(true);

                mCountdownLabel1.gameObject.SetActive(false);
                mFreeCountLabel1.gameObject.SetActive(true);
                mFreeCountLabel1.text = Localization.Format("ValkyrjaTreasureFreeTimes", Data.FreeCount, Data.FreeNum);
                
                mCountdownLabel2.gameObject.SetActive(false);
                mFreeCountLabel2.gameObject.SetActive(true);
                mFreeCountLabel2.text = Localization.Format("ValkyrjaTreasureFreeTimes", Data.FreeCount, Data.FreeNum);
                // With an allowance of one, the remaining-count display is hidden entirely.
                if (Data.FreeNum == 1)
                {
                    mFreeCountObj1.SetActive(false);
                    mFreeCountObj2.SetActive(false);

                    mFreeCountLabel1.gameObject.SetActive(false);
                    mFreeCountLabel2.gameObject.SetActive(false);
                }
                // 单抽消耗信息
                mCostSprite1.spriteName = Data.OneDrawCostItemId.ToString();
                mCostLabel1.gameObject.SetActive(false);
                mFreeLabelObj1.SetActive(true);
                
                mCostSprite2.spriteName = Data.OneDrawCostItemId.ToString();
                mCostLabel2.gameObject.SetActive(false);
                mFreeLabelObj2.SetActive(true);

                mOneDrawButtonModel.LabelMsg = Localization.Get("ValkyrjaTreasure Free");
                mOneDrawButton.Initialize(mOneDrawButtonModel);
            }
            else
            {
                // The cooldown has passed but no free uses remain, so the single draw falls back
                // to its paid display and no countdown is shown.
                mFreeDraw = false;
                mFreeCountObj1.SetActive(false);
                mFreeCountObj2.SetActive(false);
                mCountdownLabel1.gameObject.SetActive(false);
                mFreeCountLabel1.gameObject.SetActive(false);
                mCountdownLabel2.gameObject.SetActive(false);
                mFreeCountLabel2.gameObject.SetActive(false);

                SyncPriceDrawInfo();
            }
        }
        else
        {
            // The cooldown is still running, so the countdown labels are shown instead of the
            // remaining count.
            mFreeDraw = false;
            mFreeCountObj1.SetActive(true);
            mFreeCountObj2.SetActive(true);
            mCountdownLabel1.gameObject.SetActive(true);
            mFreeCountLabel1.gameObject.SetActive(false);
            mCountdownLabel2.gameObject.SetActive(true);
            mFreeCountLabel2.gameObject.SetActive(false);
            // The countdown runs when free uses remain, or whenever the single draw costs the
            // Store item, even if no free use is left.
            if ((Data.FreeNum > 0 && Data.FreeCount > 0) || Data.OneDrawCostItemId == ResourceItemId.Store)
            {
                var countDown = DrawCountdownEffect.Begin(mCountdownLabel1, Data.FreeTime, Localization.Get("ValkyrjaTreasureAfterTime"), TimeFormatType.Digital);
                // When a countdown finishes it calls Refresh again, which re-evaluates the free
                // state against the new time.
                countDown.onFinished = Refresh;

                var countDown2 = DrawCountdownEffect.Begin(mCountdownLabel2, Data.FreeTime, Localization.Get("ValkyrjaTreasureAfterTime"), TimeFormatType.Digital);
                countDown2.onFinished = Refresh;
            }
            else
            {
                // Otherwise no countdown is shown because no free draw is coming.
                mCountdownLabel1.gameObject.SetActive(false);
                mCountdownLabel2.gameObject.SetActive(false);
                mFreeCountObj1.SetActive(false);
                mFreeCountObj2.SetActive(false);
            }
            SyncPriceDrawInfo();
        }
        // Labels and objects were toggled above, so both grids are laid out again.
        mGrid.Reposition();
        mGrid2.Reposition();

        // 十连抽信息
        mTenDrawsLabel.text = Data.TenDrawHint;
        // The multi draw is never free here: its free mark is always hidden and its price is
        // always shown.
        mFreeLabelObj3.SetActive(false);
        mCostSprite3.spriteName = Data.TenDrawCostItemId.ToString();
        mCostLabel3.text = Data.TenDrawCostCount.ToString();
        mTenDrawButtonModel.LabelMsg = Localization.Format("ValkyrjaTreasureBuy", Data.Times);
        mTenDrawButton.Initialize(mTenDrawButtonModel);

        // Tag and highlight appear only for a unit whose single draw is currently free.
        mTagUnit.SetActive(mFreeDraw);
        mHighlightObj.SetActive(mFreeDraw);
    }

    /// <summary>
    /// Shows the single draw's price on both cost rows and labels its button as buying one.
    /// </summary>
    private void SyncPriceDrawInfo()
    {
        mCostSprite1.spriteName = Data.OneDrawCostItemId.ToString();
        mCostLabel1.text = Data.OneDrawCostCount.ToString();
        mCostLabel1.gameObject.SetActive(true);
        mFreeLabelObj1.SetActive(false);

        mCostSprite2.spriteName = Data.OneDrawCostItemId.ToString();
        mCostLabel2.text = Data.OneDrawCostCount.ToString();
        mCostLabel2.gameObject.SetActive(true);
        mFreeLabelObj2.SetActive(false);

        mOneDrawButtonModel.LabelMsg = Localization.Format("ValkyrjaTreasureBuy", 1);
        mOneDrawButton.Initialize(mOneDrawButtonModel);
    }

    /// <summary>
    /// OneDraw clears the flag, so it is set after the call. The response handler then reads it to
    /// update the open result page instead of starting the fade-out.
    /// </summary>
    private void OneDrawAgain()
    {
        OneDraw();
        mIsDrawAgain = true;
    }

    private void TenDrawAgain()
    {
        TenDraws();
        mIsDrawAgain = true;
    }

    /// <summary>
    /// A free draw skips the resource check. When the check fails, no request is sent and no event
    /// is raised here.
    /// </summary>
    private void OneDraw()
    {
        mIsDrawAgain = false;
        if (mFreeDraw || GameInfo.CheckResource(Data.OneDrawCostItemId, Data.OneDrawCostCount))
        {
            NetworkFrame.NetworkArgument argument = new NetworkFrame.NetworkArgument();
            argument.AddParam("$id", GameInfo.Cookie);
            argument.AddParam("id", Data.TransactionId1.ToString());
            NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_DRAW_CARD, argument, OnOneDrawResponse);
            // "DrawCard" is raised right after the request is sent, before any response has
            // arrived.
            EventManager.Instance.SendEvent("DrawCard");
        }
    }

    /// <summary>
    /// The multi draw has no free path; it is sent only when the resource check for its cost
    /// passes.
    /// </summary>
    private void TenDraws()
    {
        mIsDrawAgain = false;
        if (GameInfo.CheckResource(Data.TenDrawCostItemId, Data.TenDrawCostCount))
        {
            NetworkFrame.NetworkArgument argument = new NetworkFrame.NetworkArgument();
            argument.AddParam("$id", GameInfo.Cookie);
            argument.AddParam("id", Data.TransactionId2.ToString());
            NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_DRAW_CARD, argument, OnTenDrawResponse);
            EventManager.Instance.SendEvent("DrawCard");
        }
    }

    /// <summary>
    /// Keeps the response for DrawFadeOutEnd. A message of another type becomes null there and is
    /// then ignored.
    /// </summary>
    private void OnOneDrawResponse(uint id, object msg)
    {
        mDrawCardMsg = msg as NetworkFrame.DrawCardMsg;
        mDrawType = DrawType.One;
        // On a first draw, the page fades out and the background effect plays. On a repeat draw,
        // the result page that is already open replays instead.
        if (!mIsDrawAgain)
        {
            EventManager.Instance.SendEvent("DrawFadeOutAnim");
        }
        else
        {
            PageInfo info = UIHandler.Instance.GetPageInfo("DrawCardResultPage");
            (info.view as DrawCardResultPage).DrawAgain();
        }

        if (!mIsDrawAgain)
        {
            // Inside this branch the argument is always false.
            ValkyrjaTreasureBackground.Instance.PlayEffect(mIsDrawAgain);
        }
    }

    /// <summary>
    /// Mirrors OnOneDrawResponse, but marks the pending result as a multi draw, so costs, name and
    /// repeat callback come from the multi-draw data.
    /// </summary>
    private void OnTenDrawResponse(uint id, object msg)
    {
        mDrawCardMsg = msg as NetworkFrame.DrawCardMsg;
        mDrawType = DrawType.Ten;

        if (!mIsDrawAgain)
        {
            EventManager.Instance.SendEvent("DrawFadeOutAnim");
        }
        else
        {
            PageInfo info = UIHandler.Instance.GetPageInfo("DrawCardResultPage");
            (info.view as DrawCardResultPage).DrawAgain();
        }

        if (!mIsDrawAgain)
        {
            ValkyrjaTreasureBackground.Instance.PlayEffect(mIsDrawAgain);
        }
    }

    private void OnDetail()
    {
        // Springs the scroll view up by 349 to reveal the detail section; OnBrief springs it back
        // to zero.
        SpringPanel.Begin(mScrollView.gameObject, Vector3.up * 349f, 10f);
    }

    private void OnBrief(GameObject go)
    {
        SpringPanel.Begin(mScrollView.gameObject, Vector3.zero, 10f);
    }

    void OnEnable()
    {
        // Any running background effect is stopped whenever a unit becomes active.
        ValkyrjaTreasureBackground.Instance.StopEffect();
    }

    void OnDestroy()
    {
        EventManager.Instance.RemoveListener("DrawFadeOutEnd", DrawFadeOutEnd);
    }

    /// <summary>
    /// Turns the pending response into rewards, once the fade-out has ended. Units without a
    /// pending response return at once.
    /// </summary>
    private void DrawFadeOutEnd()
    {
        if (mDrawCardMsg == null)
        {
            return;
        }

        // A free draw stores the server time and adds one to the use count under the drawn type's
        // key. These are the same records GetModel and ShowNotification read.
        if (mDrawCardMsg.data.free)
        {
            var baseType = mDrawType == DrawType.One ? Data.Type1.ToString() : Data.Type2.ToString();
            GameInfo.UserInfo.freeDraw.SetElement(baseType, mDrawCardMsg.data.time);
            GameInfo.UserInfo.record.freeDraw.AddElement(baseType, 1);

            // Only a single draw changes the local model. FreeCount drops by one and FreeTime is
            // recomputed from the new timestamp plus the cooldown.
            if (mDrawType == DrawType.One)
            {
                Data.FreeCount--;
                Data.FreeTime = ServerTime.Instance.ConvertFromTimestamp(GameInfo.UserInfo.freeDraw.GetDataElement(baseType.ToString()) + Data.OneDrawInfo.cd * 60000);
                mFreeDraw = false;
            }
        }

        GameInfo.SyncUserDataAndGetResult(mDrawCardMsg.cache, false, false, true);

        List<object> rewardList = new List<object>();
        List<string> usedRuneKeys = new List<string>();
        // Each reward is paired with the first unused added rune that has the same id, so
        // duplicates receive distinct keys. For example, rewards [A, A] with runes [A/k1, A/k2]
        // give k1 then k2. Rewards without a matching rune get an empty key.
        if (mDrawCardMsg.data.reward != null)
        {
            for (int i = 0; i < mDrawCardMsg.data.reward.Count; i++)
            {
                bool runeFound = false;
                if (mDrawCardMsg.cache != null && mDrawCardMsg.cache.rune_add != null)
                {
                    for (int j = 0; j < mDrawCardMsg.cache.rune_add.Count; j++)
                    {
                        RuneData runeData = mDrawCardMsg.cache.rune_add[j];
                        if (mDrawCardMsg.data.reward[i].id == runeData.id && !usedRuneKeys.Contains(runeData.key))
                        {
                            rewardList.Add(new ItemModel(mDrawCardMsg.data.reward[i].id, runeData.key, -1, mDrawCardMsg.data.reward[i].num));
                            usedRuneKeys.Add(runeData.key);
                            runeFound = true;
                            break;
                        }
                    }
                }
                if (!runeFound)
                {
                    rewardList.Add(new ItemModel(mDrawCardMsg.data.reward[i].id, string.Empty, -1, mDrawCardMsg.data.reward[i].num));
                }
            }
        }

        // Cleared before the result page opens, so a later fade-end event cannot process the same
        // response twice.
        mDrawCardMsg = null;

        // A new result page is filled without a refresh. A result page that is already open is
        // refreshed and animates only when this was not a repeat draw.
        if (UIHandler.Instance.CurrentPageName != "DrawCardResultPage")
        {
            UIHandler.Instance.ShowPage("DrawCardResultPage", (go) =>
            {
                InitRewardPage(go, rewardList, false);
            });
        }
        else
        {
            var go = UIHandler.Instance.GetCurrentPage();
            InitRewardPage(go, rewardList, true, !mIsDrawAgain);
        }

        // Re-renders the unit so the free tag, counts and countdown show the state after this
        // draw.
        Refresh();
    }

    /// <summary>
    /// Fills the result page from the unit's model according to the pending draw type. It also
    /// wires the page's buy button to repeat that same draw. RefreshView is called only when
    /// refresh is true.
    /// </summary>
    private void InitRewardPage(GameObject go, List<object> rewardList, bool refresh, bool playAnim = true)
    {
        DrawCardResultPage page = go.GetComponent<DrawCardResultPage>();
        // A single draw always reports one item; a multi draw reports Times, the count of the
        // multi draw's first guaranteed item.
        page.Times = mDrawType == DrawType.One ? 1 : Data.Times;
        page.ItemName = mDrawType == DrawType.One ? InventoryController.GetName(Data.RewardModel.ID, string.Empty) : Data.TenRewardName;
        page.CostItemId = mDrawType == DrawType.One ? Data.OneDrawCostItemId : Data.TenDrawCostItemId;
        page.CostItemCout = mDrawType == DrawType.One ? Data.OneDrawCostCount : Data.TenDrawCostCount;
        page.RewardList = rewardList;
        page.PlayAnim = playAnim;
        if (mDrawType == DrawType.One)
        {
            page.OnBuyCallback = OneDrawAgain;
        }
        else
        {
            page.OnBuyCallback = TenDrawAgain;
        }
        if (refresh)
        {
            page.RefreshView();
        }
    }
}
