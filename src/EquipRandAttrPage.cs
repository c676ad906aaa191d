/*
 * Lets the player pick a piece of equipment and reroll its first random attribute through the
 * server. Awake binds the UI fields, builds the child units and wires the buttons. RefreshView
 * reads the page argument, resolves the equipment, and shows either the reroll panel (costs and
 * reroll button) or the decision panel (current versus rolled attribute, with confirm and cancel).
 * All four requests use the EQUIP_RAND_ATTR command and differ only in "wid": 0 reroll, 1 confirm,
 * 2 cancel, 3 query. The pending roll is shared through GameInfo.UserInfo.LastRandAttrState, which
 * the query fills, the reroll replaces, and confirm or cancel clear.
 */
using GameCore;
using NetworkFrame;
using System.Collections.Generic;
using UnityEngine;

public class EquipRandAttrPage : View
{
    #region UI组件
    /// <summary>
    /// 装备选择器位置
    /// </summary>
    [UIComponent("EquipSelectorPos")]
    private Transform mEquipEnhancePos;

    /// <summary>
    /// 空内容
    /// </summary>
    [UIComponent("EmptyContent")]
    private GameObject mEmptyContentObject;

    /// <summary>
    /// 装备空槽
    /// </summary>
    [UIComponent("EmptyEquipSlot")]
    private Transform mEmptyEquipSlot;

    /// <summary>
    /// 装备单元
    /// </summary>
    private ItemView mCurEquipItemUnit;

    /// <summary>
    /// 提示
    /// </summary>
    [UIComponent("Hint")]
    private GameObject mHintObj;

    /// <summary>
    /// 提示
    /// </summary>
    [UIComponent("HintLabel")]
    private UILabel mHintLabel;

    /// <summary>
    /// 装备内容
    /// </summary>
    [UIComponent("PutOnContent")]
    private GameObject mPutOnContentObject;

    /// <summary>
    /// 装备位置
    /// </summary>
    [UIComponent("EquipPos")]
    private Transform mEquipPos;

    /// <summary>
    /// 原始属性
    /// </summary>
    [UIComponent("LeftContent/UpperPanel/PutOnContent/CurAttr/CurAttrLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UILabel mCurAttrLabel;

    /// <summary>
    /// 新属性
    /// </summary>
    [UIComponent("DestAttrLabel")]
    private UILabel mDestAttrLabel;

    /// <summary>
    /// 确认操作
    /// </summary>
    [UIComponent("Decision")]
    private GameObject mDecisionObject;

    /// <summary>
    /// 操作
    /// </summary>
    [UIComponent("Operation")]
    private GameObject mOpertaionObject;

    /// <summary>
    /// 确认按钮
    /// </summary>
    [UIComponent("ConfirmButton")]
    private BtnView mConfirmBtn;
    /// <summary>
    /// Label and handler are filled in Awake; the model is handed to mConfirmBtn only when the
    /// decision panel is shown.
    /// </summary>
    private BtnModel mConfirmBtnModel = new BtnModel();

    /// <summary>
    /// 取消按钮
    /// </summary>
    [UIComponent("CancelButton")]
    private BtnView mCancelBtn;
    private BtnModel mCancelBtnModel = new BtnModel();

    // 消耗物品位置
    [UIComponent("ConsumeItemPos")]
    private Transform mConsumeItemPos;

    // 消耗物品1位置
    [UIComponent("ConsumeItemPos1")]
    private Transform mConsumeItemPos1;

    // 消耗物品2位置
    [UIComponent("ConsumeItemPos2")]
    private Transform mConsumeItemPos2;

    // 消耗物品3位置
    [UIComponent("ConsumeItemPos3")]
    private Transform mConsumeItemPos3;

    // 消耗物品位置列表
    List<Transform> mConsumeItemPosList = new List<Transform>();

    // 消耗物品列表
    List<ConsumeItemView> mConsumeItemViews = new List<ConsumeItemView>();

    // 内容可变显示区域
    [UIComponent("ContentSprite")]
    private SpriteAutoResize mContentMeasure;

    // 资源消耗
    [UIComponent("ResourceCostUnit")]
    private GameObject mResourceCostObject;
    /// <summary>
    /// Added at runtime in Awake to mResourceCostObject rather than bound by attribute; it displays
    /// the gold cost built in RefreshView.
    /// </summary>
    private ResourceCostUnit mResourceCostView;

    //随机属性按钮
    private BtnModel mRandAttrBtnModel = new BtnModel();
    /// <summary>
    /// Its model is rebuilt on every RefreshView, enabled only when the equipment allows a reroll
    /// and the gold cost is affordable.
    /// </summary>
    [UIComponent("RandAttrButton")]
    private BtnView mRandAttrBtn;

    // 随机属性特效
    [UIComponent("RandEffect")]
    GameObject mRandEffectObj;

    //获得属性动画
    [UIComponent("GetAttrAnim")]
    private UIAnimController mGetAttrAnim;

    //出现属性动画
    [UIComponent("NewAttrAnim")]
    private UIAnimController mNewAttrAnim;

    /// <summary>
    /// 上半部分容器
    /// </summary>
    [UIComponent("UpperPanel")]
    private UIPanel mUpperPanel;
    #endregion

    /// <summary>
    /// 装备选择器
    /// </summary>
    private EquipSelector mEquipSelector;

    /// <summary>
    /// 选择代理
    /// </summary>
    private EventDelegate mSelectDelegate;

    /// <summary>
    /// 当前正在处理的装备信息
    /// </summary>
    private EquipData mEquipData;

    /// <summary>
    /// InitComponents has to run first, because the bound transforms such as mEquipEnhancePos and
    /// mEquipPos are used as parents for the units created below.
    /// </summary>
    void Awake()
    {
        UIComponentAttribute.InitComponents(

            gameObject,
            this);

        //创建装备选择控件
        Component tEquipSelector = Single<UIHandler>.Instance.CreateUnit(
            "EquipSelectorUnit",
            typeof(EquipSelector),
            mEquipEnhancePos,
            (int)EUnitLayer.Normal,
            Components);
        // Puts the selector at the origin of its anchor transform.
        tEquipSelector.transform.localPosition = Vector3.zero;

        mEquipSelector = tEquipSelector as EquipSelector;

        mSelectDelegate = new EventDelegate(OnEquipSelected);

        // The same delegate serves both selection callbacks. The two convertors build node models
        // for worn and bag equipment, EquipFilter drops null entries, and the compare method sets
        // the list order.
        mEquipSelector.SetInfo(
            string.Empty,
            mSelectDelegate,
            mSelectDelegate,
            SelfEquipConvertor,
            BagEquipConvertor,
            EquipFilter,
            EquipNodeModelCompareMethed);

        mEquipSelector.SetGuideType((int)EGuideType.GetRandAttr);

        //创建装备单元
        mCurEquipItemUnit = Single<UIHandler>.Instance.CreateUnit(
            "ItemUnit",
            typeof(ItemView),
            mEquipPos,
            (int)EUnitLayer.Low,
            Components) as ItemView;

        // The name label is enabled but its object is hidden, so the icon shows without a name.
        mCurEquipItemUnit.NameLabel.enabled = true;
        mCurEquipItemUnit.CanOperate = false;
        mCurEquipItemUnit.NameLabel.gameObject.SetActive(false);

        // Only a runtime-added component can drive mResourceCostObject, as that object has no
        // bound view field.
        mResourceCostView = mResourceCostObject.AddComponent<ResourceCostUnit>();

        // 消耗元素1-3
        mConsumeItemPosList.Add(mConsumeItemPos1);
        mConsumeItemPosList.Add(mConsumeItemPos2);
        mConsumeItemPosList.Add(mConsumeItemPos3);

        // One ConsumeItemView is made for each listed slot, so index i of mConsumeItemViews always
        // sits under mConsumeItemPosList[i]; RefreshView relies on this to hide unused slots
        // through the parent.
        for (int i = 0; i < mConsumeItemPosList.Count; i++)
        {
            ConsumeItemView consumeItemView = Single<UIHandler>.Instance.CreateUnit(
                "ConsumeItem",
                typeof(ConsumeItemView),
                mConsumeItemPosList[i],
                (int)EUnitLayer.Item,
                Components) as ConsumeItemView;

            consumeItemView.ItemView.CanOperate = false;
            consumeItemView.ItemView.ShowSourcesBtn = true;
            mConsumeItemViews.Add(consumeItemView);
        }

        // The top bar is added with no setup callback, at layer 4.
        Single<UIHandler>.Instance.AddControl("EquipRandAttrPage", "TopBar", 4, null);

        // The tab list is built before the menu is initialized, and the RandAttr entry is then
        // selected so this page's tab shows as current.
        Single<UIHandler>.Instance.AddControl("EquipRandAttrPage", "TabMenu", (int)EUnitLayer.NodeUI, (GameObject go) =>
            {
                TabMenu tTabMenu = go.GetComponent<TabMenu>();
                EquipHelper.InitializeTabModelList();

                tTabMenu.Initalize(EquipHelper.TabModelList);
                tTabMenu.Selector.Select((int)EnhanceMenuItemType.RandAttr);
            });

        mRandAttrBtnModel.LabelMsg = Localization.Get("EquipRandAttrBtn");
        mRandAttrBtnModel.EventHandler = new EventDelegate(OnRandAttr);

        mConfirmBtnModel.LabelMsg = Localization.Get("EquipRandAttrConfirm");
        mConfirmBtnModel.EventHandler = new EventDelegate(OnConfirm);

        mCancelBtnModel.LabelMsg = Localization.Get("EquipRandAttrCancel");
        mCancelBtnModel.EventHandler = new EventDelegate(OnCancel);

        Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, (int)EUnitLayer.Normal, Components);

        // Lets other code trigger RefreshView with the "EquipRandAttrRefresh" event; OnDestroy
        // removes the same listener.
        Single<EventManager>.Instance.AddListener("EquipRandAttrRefresh", RefreshView);
    }

    /// <summary>
    /// Rebuilds the page from the page argument and the pending roll state. It is also called after
    /// a selection, a finished query, a cancel, and the refresh event.
    /// </summary>
    public override void RefreshView()
    {
        // The panel's render queue is changed only after 0.1 seconds; CloseView puts it back to
        // Automatic.
        Single<TimerMgr>.Instance.Wait(0.1f, () =>
            {
                mUpperPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            });

        base.RefreshView();

        MonoSingle<UIScene>.Instance.ShowNpc((int)ENpc.DEEPLY_LOLI, true);

        /// 获取当前页面参数
        PageInfo tPageInfo = Single<UIHandler>.Instance.GetPageInfo("EquipRandAttrPage");
        // The argument is split on '&' and only the first piece is used as the equipment key, e.g.
        // "abc&1" gives "abc". A null or empty argument gives an empty array and an empty key.
        string[] tStrArr = !string.IsNullOrEmpty(tPageInfo.arg) ? tPageInfo.arg.Split('&') : new string[0];

        string tEquipKey = string.Empty;
        if (tStrArr.Length >= 1)
        {
            tEquipKey = tStrArr[0];
        }

        mEquipData = GameInfo.UserInfo.GetEquipData(tEquipKey);

        // 临时性和服务器同步Key
        EquipRandAttrState tLastState = new EquipRandAttrState();
        // With no cached state a query is sent, and input stays blocked until OnQueryResponse
        // stores the state, calls RefreshView again and unblocks input.
        if (!QueryLastState(out tLastState))
        {
            mEquipData.key = string.Empty;

            Single<EventManager>.Instance.SendEvent(EVENTTYPE.INPUT_BLOCK.ToString(), true);
        }
        else
        {
            // 要求装备还在
            EquipData tEquipData = GameInfo.UserInfo.GetEquipData(GameInfo.UserInfo.LastRandAttrState.equipId);
            // A pending roll takes precedence over the selected equipment, provided the rolled
            // equipment still exists, so the decision panel refers to the item that was rolled.
            if (!tEquipData.IsEmpty)
            {
                mEquipData = tEquipData;
            }
        }

        mEquipSelector.RefreshView();

        // With no equipment, only the hint prompting the player to put on equipment is shown; both
        // the operation and the decision areas are hidden.
        if (mEquipData.IsEmpty)
        {
            mHintObj.SetActive(true);
            mPutOnContentObject.SetActive(false);
            mOpertaionObject.SetActive(false);
            mDecisionObject.SetActive(false);

            mHintLabel.text = Localization.Get("EquipPutOnRandAttrEquip");

            // 装备图标
            mCurEquipItemUnit.gameObject.SetActive(false);
        }
        else
        {
            // 装备图标
            ItemModel tItemModel = new ItemModel();
            tItemModel.SetInfo(mEquipData);
            mCurEquipItemUnit.gameObject.SetActive(true);
            mCurEquipItemUnit.Initialize(tItemModel);

            mHintObj.SetActive(false);
            mPutOnContentObject.SetActive(true);

            // With no pending roll, costs are shown and a reroll may be started.
            if (tLastState.IsEmpty)
            {
                List<ConsumeItemModel> tConsumeDataList = new List<ConsumeItemModel>();
                List<ResourceCostModel> tResourceCostDataList = new List<ResourceCostModel>();

                // 消耗物品
                JDrandAttr tRandAttrData = StaticDatar.G.m_randAttr_dic.GetElement(mEquipData.Data.quality);
                List<CostResource> tCostItemList = new List<CostResource>();
                {
                    foreach (var ti in tRandAttrData.cost)
                    {
                        CostResource tCostResource = new CostResource();
                        tCostResource.id = ti.item;
                        // The cost grows linearly with the number of past rerolls
                        // (record.randAttr) and is capped at max. For example, init 2, inc 1, 5
                        // rerolls and max 5 give min(7, 5) = 5.
                        tCostResource.num = Mathf.Min(ti.init + ti.inc * GameInfo.UserInfo.record.randAttr, ti.max);
                        tCostItemList.Add(tCostResource);
                    }

                    // 消耗物品
                    tCostItemList.ConvertToList(ref tConsumeDataList, ConsumeItemConvertor, ConsumItemFilter);
                }

                // 金币消耗
                ResourceCostModel tResourceCostModel = new ResourceCostModel();
                tResourceCostModel.HeadMsg = Localization.Get("EquipCostHead");

                var tGoldAttrData = tRandAttrData.gbCost;
                // Gold follows the same capped rule and is then scaled by a per-equipment factor
                // and floored. For example, init 1000, inc 200, 3 rerolls and max 2000 give 1600;
                // a factor of 1.5 makes the price 2400.
                var tGoldNum = Mathf.Min(tGoldAttrData.init + tGoldAttrData.inc * GameInfo.UserInfo.record.randAttr, tGoldAttrData.max);
                tResourceCostModel.Price = Mathf.FloorToInt(tGoldNum * EquipHelper.RandAttrGoldCostFactor(mEquipData));
                tResourceCostModel.ResourceId = UserData.UserInfoMap["gb"];
                tResourceCostDataList.Add(tResourceCostModel);

                // 显示消耗
                for (int i = 0; i < mConsumeItemViews.Count; i++)
                {
                    // Only the first three cost items can be shown. Extra slots are hidden by
                    // deactivating their parent position transform, not the view itself.
                    if (i < tConsumeDataList.Count)
                    {
                        mConsumeItemViews[i].transform.parent.gameObject.SetActive(true);
                        mConsumeItemViews[i].Initialize(tConsumeDataList[i]);
                    }
                    else
                    {
                        mConsumeItemViews[i].transform.parent.gameObject.SetActive(false);
                    }
                }
                // Resizes the background after the slot visibility changes, so it fits the visible
                // slots.
                mContentMeasure.Resize();

                // 显示消耗
                if (tResourceCostDataList.Count > 0)
                {
                    mResourceCostObject.SetActive(true);
                    mResourceCostView.Initialize(tResourceCostDataList[0]);
                }
                else
                {
                    mResourceCostObject.SetActive(false);
                }

                // The current attribute is tinted with an NGUI color tag. -1 is passed when the
                // equipment has no random attribute yet.
                mCurAttrLabel.text = "[4273FF]" + EquipHelper.GetRandomAttrDesc(mEquipData.RandAttr.Count > 0 ? mEquipData.RandAttr[0] : -1);
                mDestAttrLabel.text = Localization.Get("Blue???");

                mOpertaionObject.SetActive(true);
                mDecisionObject.SetActive(false);

                // The button requires both the equipment's own permission and enough gold; with no
                // cost entry only CanRandAttr decides.
                bool tRandAttr = mEquipData.CanRandAttr;

                if (tResourceCostDataList.Count > 0)
                {
                    tRandAttr &= tResourceCostDataList[0].IsEnough;
                }

                mRandAttrBtnModel.IsEnabled = tRandAttr;
                mRandAttrBtn.Initialize(mRandAttrBtnModel);
            }
            else
            {
                // A pending roll switches the page to the decision panel, comparing the current
                // first attribute with the rolled attrId.
                mOpertaionObject.SetActive(false);
                mDecisionObject.SetActive(true);

                mCurAttrLabel.text = EquipHelper.GetRandomAttrDesc(mEquipData.RandAttr.Count > 0 ? mEquipData.RandAttr[0] : -1);
                mDestAttrLabel.text = EquipHelper.GetRandomAttrDesc(GameInfo.UserInfo.LastRandAttrState.attrId);

                mConfirmBtn.Initialize(mConfirmBtnModel);
                mCancelBtn.Initialize(mCancelBtnModel);
            }
        }

        // Called on every refresh, whichever branch was taken.
        EquipHelper.SetupEquipEnhanceScene();
    }

    /// <summary>
    /// Sends a reroll (wid 0) for the current key, telling the server whether the item is worn via
    /// "1" or "0".
    /// </summary>
    private void OnRandAttr()
    {
        NetworkArgument tNetworkArgument = new NetworkArgument();
        tNetworkArgument.AddParam("$id", (string)GameInfo.Cookie);
        tNetworkArgument.AddParam("ekey", mEquipData.key);
        tNetworkArgument.AddParam("equiped", GameInfo.UserInfo.IsEquiped(mEquipData.key) ? "1" : "0");
        tNetworkArgument.AddParam("wid", "0");

        NetworkHandler.Instance.Request((uint)NetworkCommandCode.EQUIP_RAND_ATTR, tNetworkArgument, OnRandAttrResponse);
    }

    /// <summary>
    /// Stores the returned roll, or a fresh empty state when no data comes back, then tags it with
    /// the equipment key so RefreshView can find the rolled item again.
    /// </summary>
    private void OnRandAttrResponse(uint id, object msg)
    {
        EquipRandAttrMsg tRetData = msg as EquipRandAttrMsg;

        if (tRetData.data != null)
        {
            GameInfo.UserInfo.LastRandAttrState = tRetData.data;
        }
        else
        {
            GameInfo.UserInfo.LastRandAttrState = new EquipRandAttrState();
        }

        // 记录装备完整key
        GameInfo.UserInfo.LastRandAttrState.equipId = mEquipData.key;

        // Applies the server's cached user data before the appear animation starts.
        GameInfo.SyncUserDataAndGetResult(tRetData.cache, false, false, true);

        // 播放动画
        mNewAttrAnim.Play(null);
    }

    // 查询上一次状态
    private bool QueryLastState(out EquipRandAttrState lastState)
    {
        // A cached state, including an empty one, returns true at once with no request. Otherwise
        // a query (wid 3) is sent and the method returns false with a null state.
        if (GameInfo.UserInfo.LastRandAttrState != null)
        {
            lastState = GameInfo.UserInfo.LastRandAttrState;
            return true;
        }

        NetworkArgument tNetworkArgument = new NetworkArgument();
        tNetworkArgument.AddParam("$id", (string)GameInfo.Cookie);
        tNetworkArgument.AddParam("ekey", mEquipData.key);
        tNetworkArgument.AddParam("equiped", GameInfo.UserInfo.IsEquiped(mEquipData.key) ? "1" : "0");
        tNetworkArgument.AddParam("wid", "3");

        NetworkHandler.Instance.Request((uint)NetworkCommandCode.EQUIP_RAND_ATTR, tNetworkArgument, OnQueryResponse);
        lastState = null;
        return false;
    }

    /// <summary>
    /// Even an empty reply stores a non-null state, so the following RefreshView finds a state and
    /// does not query again.
    /// </summary>
    private void OnQueryResponse(uint id, object msg)
    {
        EquipRandAttrMsg tRetData = msg as EquipRandAttrMsg;

        if (tRetData.data != null)
        {
            GameInfo.UserInfo.LastRandAttrState = tRetData.data;
        }
        else
        {
            GameInfo.UserInfo.LastRandAttrState = new EquipRandAttrState();
        }

        GameInfo.SyncUserDataAndGetResult(tRetData.cache, false, false, true);

        RefreshView();

        // Releases the input block set in RefreshView when the query was sent.
        Single<EventManager>.Instance.SendEvent(EVENTTYPE.INPUT_BLOCK.ToString(), false);
    }

    /// <summary>
    /// Builds a fresh CostResource carrying only id and num for the consume item model.
    /// </summary>
    private void ConsumeItemConvertor(CostResource data, ConsumeItemModel target)
    {
        target.SetInfo(new CostResource { id = data.id, num = data.num }, false);
    }

    /// <summary>
    /// True for id 0, gold and zb; false for any other id.
    /// </summary>
    private bool ConsumItemFilter(CostResource data)
    {
        // 金币，元宝
        if (data.id == 0
            || data.id == UserData.UserInfoMap["gb"]
            || data.id == UserData.UserInfoMap["zb"])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps a cost entry onto a ResourceCostModel with the cost heading, using num as the price.
    /// </summary>
    private void GoldItemConvertor(CostResource data, ResourceCostModel target)
    {
        target.HeadMsg = Localization.Get("EquipCostHead");
        target.Price = data.num;
        target.ResourceId = data.id;
    }

    /// <summary>
    /// True for any id other than gold and zb.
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
    /// Acts only when the current pooled list node is an equipment node. The chosen UID is written
    /// into the page argument, which RefreshView then reads as the equipment key.
    /// </summary>
    private void OnEquipSelected()
    {
        EquipEnhanceNodeView tView = UIPoolListNode.s_current as EquipEnhanceNodeView;

        if (tView != null)
        {
            SoundMgr.GetSingle().play_se("ui_weaponput");

            PageInfo tPageInfo = Single<UIHandler>.Instance.GetPageInfo("EquipRandAttrPage");
            tPageInfo.arg = tView.Data.EquipModel.UID;

            RefreshView();
        }
    }

    /// <summary>
    /// Returns true only for null entries, so empty nodes are not shown.
    /// </summary>
    public static bool EquipFilter(EquipData data, int index)
    {
        // 不显示空节点
        if (data == null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sorts by quality, highest first, then by level, highest first; otherwise 0. For example,
    /// qualities 5 and 3 give 3 - 5 = -2, so the quality 5 item comes first.
    /// </summary>
    private int EquipNodeModelCompareMethed(EquipEnhanceNodeModel equipModel1, EquipEnhanceNodeModel equipModel2)
    {
        if (equipModel2.EquipModel.Quality != equipModel1.EquipModel.Quality)
        {
            return (equipModel2.EquipModel.Quality - equipModel1.EquipModel.Quality);
        }
        else
        {
            if (equipModel1.EquipData.lv != equipModel2.EquipData.lv)
            {
                return (equipModel2.EquipData.lv - equipModel1.EquipData.lv);
            }

            return 0;
        }
    }

    /// <summary>
    /// Marks the node as selected when its key matches the equipment being processed, and shows
    /// that equipment's first random attribute name as the second hint.
    /// </summary>
    public void SelfEquipConvertor(EquipData data, EquipEnhanceNodeModel target, int index)
    {
        target.ID = index;
        target.IsSelected = data.key == (mEquipData != null ? mEquipData.key : string.Empty);
        target.EquipModel.SetInfo(data);
        target.EquipData = data;

        target.Hint = Localization.Get("EquipEnhanceTapHint");
        target.Hint2 = EquipHelper.GetRandomAttrName(data.RandAttr.Count > 0 ? data.RandAttr[0] : -1);
    }

    /// <summary>
    /// Same as SelfEquipConvertor, but for bag entries, whose key comes from the pair rather than
    /// from the equipment data.
    /// </summary>
    public void BagEquipConvertor(KeyValuePair<string, EquipData> data, EquipEnhanceNodeModel target, int index)
    {
        target.ID = index;
        target.IsSelected = data.Key == (mEquipData != null ? mEquipData.key : string.Empty);
        target.EquipModel.SetInfo(data.Value);
        target.EquipData = data.Value;

        target.Hint = Localization.Get("EquipEnhanceTapHint");
        target.Hint2 = EquipHelper.GetRandomAttrName(data.Value.RandAttr.Count > 0 ? data.Value.RandAttr[0] : -1);
    }

    /// <summary>
    /// Sends a confirm (wid 1). Attributes are recalculated right after the request is sent and
    /// again in the response.
    /// </summary>
    private void OnConfirm()
    {
        NetworkArgument tNetworkArgument = new NetworkArgument();
        tNetworkArgument.AddParam("$id", (string)GameInfo.Cookie);
        tNetworkArgument.AddParam("ekey", mEquipData.key);
        tNetworkArgument.AddParam("equiped", GameInfo.UserInfo.IsEquiped(mEquipData.key) ? "1" : "0");
        tNetworkArgument.AddParam("wid", "1");
        NetworkHandler.Instance.Request((uint)NetworkCommandCode.EQUIP_RAND_ATTR, tNetworkArgument, OnConfirmResponse);

        BasicHelper.RecalculateAttributes(GameInfo.UserInfo);
    }

    /// <summary>
    /// attrId must be copied into RandAttr[0] before Clear wipes the pending state.
    /// </summary>
    private void OnConfirmResponse(uint id, object msg)
    {
        // 替换随机属性
        mEquipData.RandAttr[0] = GameInfo.UserInfo.LastRandAttrState.attrId;

        // 处理完以后清空数据
        GameInfo.UserInfo.LastRandAttrState.Clear();

        BasicHelper.RecalculateAttributes(GameInfo.UserInfo);

        // 播放动画
        mGetAttrAnim.Play(OnGetAnimFinished);

        SoundMgr.GetSingle().play_se("ui_mainsuccess");
    }

    /// <summary>
    /// Runs when the gain animation ends and shows the change in fight value.
    /// </summary>
    void OnGetAnimFinished()
    {
        FightValueChangeControl.ShowFightValueChange();
    }

    /// <summary>
    /// Sends a cancel (wid 2), which discards the pending roll.
    /// </summary>
    private void OnCancel()
    {
        NetworkArgument tNetworkArgument = new NetworkArgument();
        tNetworkArgument.AddParam("$id", (string)GameInfo.Cookie);
        tNetworkArgument.AddParam("ekey", mEquipData.key);
        tNetworkArgument.AddParam("equiped", GameInfo.UserInfo.IsEquiped(mEquipData.key) ? "1" : "0");
        tNetworkArgument.AddParam("wid", "2");

        NetworkHandler.Instance.Request((uint)NetworkCommandCode.EQUIP_RAND_ATTR, tNetworkArgument, OnCancelResponse);
    }

    /// <summary>
    /// Clearing the state before RefreshView brings back the reroll panel for the same equipment.
    /// </summary>
    private void OnCancelResponse(uint id, object msg)
    {
        // 处理完以后清空数据
        GameInfo.UserInfo.LastRandAttrState.Clear();

        BasicHelper.RecalculateAttributes(GameInfo.UserInfo);

        RefreshView();
    }

    /// <summary>
    /// Restores the automatic render queue that RefreshView overrides.
    /// </summary>
    public override void CloseView()
    {
        BasicHelper.RecalculateAttributes(GameInfo.UserInfo);

        mUpperPanel.renderQueue = UIPanel.RenderQueue.Automatic;
    }

    /// <summary>
    /// The reroll effect starts hidden each time the page is enabled.
    /// </summary>
    void OnEnable()
    {
        mRandEffectObj.SetActive(false);
    }

    /// <summary>
    /// Removes the listener added in Awake, so a destroyed page no longer receives the refresh
    /// event.
    /// </summary>
    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("EquipRandAttrRefresh", RefreshView);
    }
}
