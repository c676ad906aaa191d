/*
 * Drives the equipment power-up screen. The player picks an equipment piece in an embedded
 * EquipSelector, and the page shows it with its jg value, gold cost and power-up button. Pressing
 * the button sends a power-up request, and the reply refreshes the page. The chosen equipment key
 * travels through this page's PageInfo.arg, which RefreshView reads back on every call, so
 * selection, reply handling and the 1/5 toggle all work by writing arg or state and then calling
 * RefreshView. mAddNum scales both the displayed cost and the num sent to the server. Global
 * events lock and unlock the button and count finished attribute progress bars so a sound plays
 * once all of them have ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;

/// <summary>
/// Most UI fields below are bound by UIComponentAttribute.InitComponents in Awake, by node name or
/// by hierarchy path. They are null until that call runs.
/// </summary>
public class EquipPowerUpPage : View
{
    [UIComponentAttribute("EquipSelectorPos", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mEquipEnhancePos;
    [UIComponentAttribute("EmptyContent", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mEmptyContentObject;
    [UIComponentAttribute("EmptyEquipSlot", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mEmptyEquipSlot;
    /// <summary>
    /// Filled in Awake with the three ConsumeItemPos1..3 transforms, in that order.
    /// mConsumeItemViews holds the view created under each one, at the same index.
    /// </summary>
    private List<Transform> mConsumeItemPosList = new List<Transform>();
    private List<ConsumeItemView> mConsumeItemViews = new List<ConsumeItemView>();
    private ItemView mCurEquipItemUnit;
    [UIComponentAttribute("Hint", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mHintObj;
    [UIComponentAttribute("HintLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mHintLabel;
    [UIComponentAttribute("PutOnContent", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mPutOnContentObject;
    [UIComponentAttribute("EquipPos", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mEquipPos;
    [UIComponentAttribute("ConsumeItemPos", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mConsumeItemPos;
    [UIComponentAttribute("ConsumeItemPos1", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mConsumeItemPos1;
    [UIComponentAttribute("ConsumeItemPos2", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mConsumeItemPos2;
    [UIComponentAttribute("ConsumeItemPos3", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mConsumeItemPos3;
    [UIComponentAttribute("ContentSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private SpriteAutoResize mContentMeasure;
    [UIComponentAttribute("ResourceCostUnit", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mResourceCostObject;
    private ResourceCostUnit mResourceCostView;
    [UIComponentAttribute("ElementProgressNode", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mElementProgressNodeObject;
    private EquipEffectNode mElementProgressNode;
    [UIComponentAttribute("ScrollView", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mAttrPoolList;
    [UIComponentAttribute("PowerUpButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mPowerUpBtn;
    [UIComponentAttribute("EffectHint", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mEffectHintObj;
    [UIComponentAttribute("PowerUpInfo", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mPowerUpInfoObj;
    [UIComponentAttribute("Label1", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel m_bar_label1;
    [UIComponentAttribute("Label2", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel m_bar_label2;
    [UIComponentAttribute("bar", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject m_bar_go;
    [UIComponentAttribute("SwitchButton", UIComponentAttribute.E_KeyType.Name, true)]
    private UIButton mSwitchButton;
    [UIComponentAttribute("LevelLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mLevelLabelObj;
    [UIComponentAttribute("LvPointsLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mLvPointsLabel;
    [UIComponentAttribute("PowerUpAnim", UIComponentAttribute.E_KeyType.Name, true)]
    private UIAnimController mPowerUpAnim;
    [UIComponentAttribute("LeftContent/UpperLayer/EmptyContent/BgSprite/UI_EquipPowerUpPage_jinggong", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mSuccessEffectObj;
    [UIComponentAttribute("LeftContent/UpperLayer/EmptyContent/UI_EquipPowerUpPage_fazhen/UI_EquipPowerUpPage_fazhen/glow_final", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private GameObject mHighlightEffectObj;
    private EquipSelector mEquipSelector;
    private EventDelegate mSelectDelegate;
    private BtnModel mPowerBtnModel = new BtnModel();
    private LabelModel mPutOnMsg = new LabelModel();
    private LabelModel mMaxLimitMsg = new LabelModel();
    private int mMaxLv;
    /// <summary>
    /// The equipment currently shown, resolved from PageInfo.arg on each RefreshView. It is
    /// reassigned on every refresh, so code outside RefreshView sees the last refreshed state.
    /// </summary>
    private EquipData mEquipData;
    private int mNextEffectValue;
    /// <summary>
    /// Its Count is the number of attribute-progress end events AttrProgressEnd and
    /// ImmediatelyAttrProgressEnd wait for before acting.
    /// </summary>
    private List<EquipEffectNodeModel> mAttrProgressModelList = new List<EquipEffectNodeModel>();
    private Color mProgressbarColor = new Color(0.16F, 0.517F, 1F);
    void Awake()
    {
        // Must run first, because every later line of Awake dereferences attribute-bound fields
        // such as mEquipEnhancePos, mEquipPos and mResourceCostObject.
        UIComponentAttribute.InitComponents(gameObject, this);
        Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components);
        Component front = Single<UIHandler>.Instance.CreateUnit("EquipSelectorUnit", typeof(EquipSelector), mEquipEnhancePos, 1, Components);
        front.transform.localPosition = Vector3.zero;
        mEquipSelector = front as EquipSelector;
        mSelectDelegate = new EventDelegate(OnEquipSelected);
        // The same delegate is passed for both callbacks, so either selector event runs
        // OnEquipSelected. The converters map worn and bag equipment into node models, EquipFilter
        // drops null entries, and the comparison orders the nodes.
        mEquipSelector.SetInfo(string.Empty, mSelectDelegate, mSelectDelegate, SelfEquipConvertor, BagEquipConvertor, EquipFilter, EquipNodeModelCompareMethed);
        mEquipSelector.SetGuideType(7);
        mCurEquipItemUnit = Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), mEquipPos, 16, Components) as ItemView;
        mCurEquipItemUnit.NameLabel.enabled = true;
        mCurEquipItemUnit.CanOperate = false;
        mCurEquipItemUnit.NameLabel.gameObject.SetActive(false);
        mResourceCostView = mResourceCostObject.AddComponent<ResourceCostUnit>();
        mConsumeItemPosList.Add(mConsumeItemPos1);
        mConsumeItemPosList.Add(mConsumeItemPos2);
        mConsumeItemPosList.Add(mConsumeItemPos3);

        // Creates one ConsumeItemView per slot. The views are display-only (CanOperate false) but
        // show their sources button.
        for (int i = 0; i < mConsumeItemPosList.Count; ++i)
        {
            ConsumeItemView consumeItem = Single<UIHandler>.Instance.CreateUnit("ConsumeItem", typeof(ConsumeItemView), mConsumeItemPosList[i], 3, Components) as ConsumeItemView;
            consumeItem.ItemView.CanOperate = false;
            consumeItem.ItemView.ShowSourcesBtn = true;
            mConsumeItemViews.Add(consumeItem);
        }

        mElementProgressNode = mElementProgressNodeObject.AddComponent<EquipEffectNode>();
        mElementProgressNode.gameObject.SetActive(false);
        Single<UIHandler>.Instance.AddControl("EquipPowerUpPage", "TopBar", E_ControlPosition.Top, null);

        // The callback runs with the TabMenu GameObject, rebuilds EquipHelper's tab models and
        // selects tab index 1.
        Single<UIHandler>.Instance.AddControl("EquipPowerUpPage", "TabMenu", E_ControlPosition.Relative, delegate(GameObject go)
        {
            TabMenu component = go.GetComponent<TabMenu>();
            EquipHelper.InitializeTabModelList();
            component.Initalize(EquipHelper.TabModelList);
            component.Selector.Select(1);
        });
        mPowerBtnModel.LabelMsg = Localization.Get("EquipPowerUpBtn");
        mPowerBtnModel.EventHandler = new EventDelegate(OnPower);
        mPutOnMsg.IsGradient = false;
        mPutOnMsg.Tint = Color.white;
        mPutOnMsg.Text = Localization.Get("EquipPutOnEnhanceEquip");
        mMaxLimitMsg.IsGradient = true;
        mMaxLimitMsg.Tint = Color.white;
        mMaxLimitMsg.BottomColor = Color.white;
        mMaxLimitMsg.TopColor = Color.yellow;
        mMaxLimitMsg.Text = Localization.Get("EquipReachPowerUpLimit");
        // The switch button flips between single and five-times power-up through FastNumB.
        EventDelegate.Set(mSwitchButton.onClick, FastNumB);

        // Each listener added here has a matching RemoveListener in OnDestroy. Adding one without
        // the other leaves a handler registered on a destroyed page.
        Single<EventManager>.Instance.AddListener("AttrProgressEnd", AttrProgressEnd);
        Single<EventManager>.Instance.AddListener("PowerUpStartAddAttr", StartAddAttr);
        Single<EventManager>.Instance.AddListener("ImmediatelyAttrProgressEnd", ImmediatelyAttrProgressEnd);
        Single<EventManager>.Instance.AddListener("InputLock", InputLock);
        Single<EventManager>.Instance.AddListener("InputUnlock", InputUnlock);
    }
    public override void RefreshView()
    {
        base.RefreshView();
        PageInfo pageInfo = Single<UIHandler>.Instance.GetPageInfo("EquipPowerUpPage");
        // arg may hold several '&'-separated values; only the first is used, as the equipment key.
        // A null or empty arg gives no values, and GetEquipData is then asked for string.Empty.
        string[] args = string.IsNullOrEmpty(pageInfo.arg) ? new string[] { } : pageInfo.arg.Split('&');
        mEquipData = GameInfo.UserInfo.GetEquipData(args.Length >= 1 ? args[0] : string.Empty);
        mEquipSelector.RefreshView();

        bool empty = mEquipData.IsEmpty;
        mEmptyContentObject.SetActive(empty);
        mPutOnContentObject.SetActive(!empty);
        mHintObj.SetActive(empty || mEquipData.IsMaxSubAttr);
        mCurEquipItemUnit.gameObject.SetActive(!empty);
        mLevelLabelObj.SetActive(!empty);
        // Hides the parent slot of each consume-item view on every refresh, whatever equipment is
        // selected.
        for (int i = 0; i < mConsumeItemViews.Count; ++i)
        {
            mConsumeItemViews[i].transform.parent.gameObject.SetActive(false);
        }
        // Built even for empty equipment, so the button's IsEnough check below always has a model
        // to read. Its fields are only filled when an equip is present and not at max.
        ResourceCostModel resourceCostModel = new ResourceCostModel();
        if (!empty)
        {
            ItemModel curModel = new ItemModel();
            curModel.SetInfo(mEquipData, false);
            mCurEquipItemUnit.Initialize(curModel);
            mLvPointsLabel.text = mEquipData.jg.ToString();
            if (!mEquipData.IsMaxSubAttr)
            {
                resourceCostModel.HeadMsg = Localization.Get("EquipCostHead");
                // The table's gbCost for the current jg is multiplied by the helper's factor and
                // scaled by 0.01, floored, and then multiplied by mAddNum. For example, gbCost 125
                // with factor 90 gives 112.5, floored to 112, so the price is 112 for one and 560
                // for five. This formula is repeated in InputUnlock and both must stay in step.
                resourceCostModel.Price = Mathf.FloorToInt(StaticDatar.G.m_equipJG_dic.GetElement(mEquipData.jg).gbCost * EquipHelper.PowerUpGoldCostFactor(mEquipData) * 0.01f) * mAddNum;
                resourceCostModel.ResourceId = UserData.UserInfoMap["gb"];
                mResourceCostView.Initialize(resourceCostModel);
            }
        }
        // With no equipment the hint shows the put-on message; otherwise it shows the max-limit
        // message. The hint object itself is only active when empty or IsMaxSubAttr.
        mHintLabel.SyncLabel(empty ? mPutOnMsg : mMaxLimitMsg);
        mResourceCostObject.SetActive(!empty && !mEquipData.IsMaxSubAttr);
        // The button needs both CanPowerUp for the chosen count and enough of the priced resource.
        mPowerBtnModel.IsEnabled = mEquipData.CanPowerUp(mAddNum) && resourceCostModel.IsEnough;
        mPowerUpBtn.Initialize(mPowerBtnModel);
        EquipHelper.SetupEquipEnhanceScene();
    }
    private void OnPower()
    {
        // Does nothing if no equipment or an empty one is shown, so the button cannot send a
        // request without a key.
        if (mEquipData != null && !mEquipData.IsEmpty)
        {
            NetworkArgument networkArgument = new NetworkArgument();
            networkArgument.AddParam("$id", (string)GameInfo.Cookie);
            networkArgument.AddParam("ekey", mEquipData.key);
            // Sends "1" when the equipment is currently worn and "0" when it is in the bag. num
            // carries mAddNum, so the server is asked for 1 or 5 power-ups at once.
            networkArgument.AddParam("equiped", GameInfo.UserInfo.IsEquiped(this.mEquipData.key) ? "1" : "0");
            networkArgument.AddParam("num", mAddNum.ToString());
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_EQUIP_POWERUP, networkArgument, OnPowerUpResponse);
        }
    }
    private void OnPowerUpResponse(uint id, object msg)
    {
        NetMsg netMsg = msg as NetMsg;
        // jg is raised by exactly one locally, whatever mAddNum was, before the user data from
        // netMsg.cache is synced.
        mEquipData.jg++;
        GameInfo.SyncUserDataAndShow(netMsg.cache, true, string.Empty);
        PageInfo pageInfo = Single<UIHandler>.Instance.GetPageInfo("EquipPowerUpPage");
        // Writing the key back into arg makes the RefreshView at the end reload the same
        // equipment.
        pageInfo.arg = mEquipData.key;
        mPowerUpAnim.Play((Action)null);
        FightValueChangeControl.ShowFightValueChange();
        RefreshView();
    }
    private void ConsumeItemConvertor(EquipJgCostInfo data, ConsumeItemModel target)
    {
        // Turns a cost entry into a consume-item model, with the amount multiplied by mAddNum. An
        // entry with a = 3 and mAddNum 5 needs 15.
        target.SetInfo(new CostResource
        {
            id = data.i,
            num = data.a * mAddNum
        }, false);
    }
    private bool ConsumItemFilter(EquipJgCostInfo data)
    {
        // Returns true for an id of 0 or for the gb or zb ids from UserData.UserInfoMap, and false
        // for every other id.
        if (data.i == 0 || data.i == UserData.UserInfoMap["gb"] || data.i == UserData.UserInfoMap["zb"])
        {
            return true;
        }
        return false;
    }
    private void GoldItemConvertor(EquipJgCostInfo data, ResourceCostModel target)
    {
        target.HeadMsg = Localization.Get("EquipCostHead");
        target.Price = data.a * mAddNum;
        target.ResourceId = data.i;
    }
    private bool GoldItemFilter(EquipJgCostInfo data)
    {
        // Returns true for any id that is neither the gb nor the zb id, including 0. It is not the
        // exact inverse of ConsumItemFilter.
        if (data.i != UserData.UserInfoMap["gb"] && data.i != UserData.UserInfoMap["zb"])
        {
            return true;
        }
        return false;
    }
    private void OnEquipSelected()
    {
        // UIPoolListNode.s_current is the pool node that raised the event. Any other node type, or
        // none, makes this a no-op.
        EquipEnhanceNodeView equipEnhanceNodeView = UIPoolListNode.s_current as EquipEnhanceNodeView;
        if (equipEnhanceNodeView != null)
        {
            // Equipment already at IsMaxSubAttr cannot be picked, so the page keeps its current
            // selection.
            if (equipEnhanceNodeView.Data.EquipData.IsMaxSubAttr)
            {
                return;
            }
            SoundMgr.GetSingle().play_se("ui_weaponput", false);
            PageInfo pageInfo = Single<UIHandler>.Instance.GetPageInfo("EquipPowerUpPage");
            pageInfo.arg = equipEnhanceNodeView.Data.EquipModel.UID;

            // Clears each attribute node's stored last value before the new equipment is loaded.
            for (int i = 0; i < mAttrPoolList.m_dynamicNodes.Count; ++i)
            {
                (mAttrPoolList.m_dynamicNodes[i] as EffectNode).ClearLastValue();
            }

            RefreshView();
        }
    }
    public static bool EquipFilter(EquipData data, int index)
    {
        // Returns true only for null entries, so every non-null equipment item is kept.
        return data == null;
    }
    private int EquipNodeModelCompareMethed(EquipEnhanceNodeModel equipModel1, EquipEnhanceNodeModel equipModel2)
    {
        // The order is: power-up-able items first, then items not at IsMaxSubAttr, then higher
        // Quality, then higher lv. For example, if both can power up and neither is maxed, Quality
        // 5 against 3 returns 3 - 5 = -2, which puts the Quality 5 item first.
        if (equipModel1.EquipData.CanPowerUp(1) != equipModel2.EquipData.CanPowerUp(1))
        {
            return equipModel1.EquipData.CanPowerUp(1) ? -1 : 1;
        }
        if (equipModel1.EquipData.IsMaxSubAttr != equipModel2.EquipData.IsMaxSubAttr)
        {
            return equipModel1.EquipData.IsMaxSubAttr ? 1 : -1;
        }
        if (equipModel2.EquipModel.Quality != equipModel1.EquipModel.Quality)
        {
            return equipModel2.EquipModel.Quality - equipModel1.EquipModel.Quality;
        }
        if (equipModel1.EquipData.lv != equipModel2.EquipData.lv)
        {
            return equipModel2.EquipData.lv - equipModel1.EquipData.lv;
        }
        return 0;
    }
    public void SelfEquipConvertor(EquipData data, EquipEnhanceNodeModel target, int index)
    {
        // A node is marked selected when its key matches the shown equipment. With no shown
        // equipment, only a node whose key equals string.Empty is marked.
        target.ID = index;
        if (mEquipData != null)
        {
            target.IsSelected = (data.key == mEquipData.key);
        }
        else
        {
            target.IsSelected = (data.key == string.Empty);
        }

        target.EquipModel.SetInfo(data, false);
        target.EquipData = data;
    }
    public void BagEquipConvertor(KeyValuePair<string, EquipData> data, EquipEnhanceNodeModel target, int index)
    {
        target.ID = index;
        if (mEquipData != null)
        {
            target.IsSelected = (data.Key == mEquipData.key);
        }
        else
        {
            target.IsSelected = (data.Key == string.Empty);
        }
        // Same mapping as SelfEquipConvertor, but for bag entries, where the key comes from the
        // dictionary pair rather than the EquipData.
        target.EquipModel.SetInfo(data.Value, false);
        target.EquipData = data.Value;
    }
    private void OnEnable()
    {
        // Hides the success effect each time the page becomes active, so a leftover effect from
        // the last power-up is not shown.
        mSuccessEffectObj.SetActive(false);
    }
    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("AttrProgressEnd", AttrProgressEnd);
        Single<EventManager>.Instance.RemoveListener("PowerUpStartAddAttr", StartAddAttr);
        Single<EventManager>.Instance.RemoveListener("ImmediatelyAttrProgressEnd", ImmediatelyAttrProgressEnd);
        Single<EventManager>.Instance.RemoveListener("InputLock", InputLock);
        Single<EventManager>.Instance.RemoveListener("InputUnlock", InputUnlock);
    }

    private void StartAddAttr()
    {
        mSyncBtn = true;
        RefreshView();
    }

    //lock the button when adding
    private void InputLock()
    {
        // These events are global, so they are ignored unless this page is the current page.
        if (Single<UIHandler>.Instance.CurrentPageName != "EquipPowerUpPage")
        {
            return;
        }
        mPowerBtnModel.IsEnabled = false;
        mPowerUpBtn.Initialize(mPowerBtnModel);
    }

    //unlock the button when adding end
    private void InputUnlock()
    {
        if (Single<UIHandler>.Instance.CurrentPageName != "EquipPowerUpPage")
        {
            return;
        }
        mSyncBtn = true;
        ResourceCostModel resourceCostModel = new ResourceCostModel();
        resourceCostModel.HeadMsg = Localization.Get("EquipCostHead");

        JDequipJG currentJDequipJG = StaticDatar.G.m_equipJG_dic.GetElement(mEquipData.jg);
        int gbCost = currentJDequipJG.gbCost;

        // Recomputes the price with the same floor-then-multiply formula as RefreshView, because
        // the resource amounts may have changed since the button was locked.
        resourceCostModel.Price = Mathf.FloorToInt(gbCost * EquipHelper.PowerUpGoldCostFactor(mEquipData) * 0.01f) * mAddNum;
        resourceCostModel.ResourceId = UserData.UserInfoMap["gb"];

        mPowerBtnModel.IsEnabled = (mEquipData.CanPowerUp(mAddNum) && resourceCostModel.IsEnough);
        mPowerUpBtn.Initialize(mPowerBtnModel);
        FightValueChangeControl.ShowFightValueChange();

    }



    //:::::::::::::::::::::::::::::::::::音效处理:::::::::::::::::::::::::::
    private int mAttrEndCount = 0, mImmAttrEndCount = 0;

    /// <summary>
    /// Resets both end counters together so the next round of progress bars starts from zero.
    /// </summary>
    private void ClearAttrEndCount()
    {
        this.mAttrEndCount = 0;
        this.mImmAttrEndCount = 0;
    }

    private void AttrProgressEnd()
    {
        mAttrEndCount++;
        // Both kinds of ending count toward one total. With three models, two normal ends and one
        // immediate end reach 3 on whichever event arrives last. The sound only plays if that last
        // event is a normal end and this page is current; the counters are reset after it plays.
        if (mImmAttrEndCount + mAttrEndCount == mAttrProgressModelList.Count)
        {
            if (Single<UIHandler>.Instance.CurrentPageName != "EquipPowerUpPage")
            {
                return;
            }
            SoundMgr.GetSingle().play_se("ui_skillup", false);
            ClearAttrEndCount();
        }
    }

    private void ImmediatelyAttrProgressEnd()
    {
        mImmAttrEndCount++;
        // An immediate end can complete the round too. In that case the counters are reset without
        // playing the sound.
        if (mImmAttrEndCount + mAttrEndCount == mAttrProgressModelList.Count)
        {
            ClearAttrEndCount();
        }
    }

    private UnityEngine.Color m_bar_normal_color = UnityEngine.Color.white;
    private UnityEngine.Color m_bar_dis_color = GameCore.Utility.GetColorFrom255(48, 110, 132);
    private UnityEngine.Vector3 m_bar_pos1 = UnityEngine.Vector3.zero;
    /// <summary>
    /// The local target for the toggle bar in five-times mode, 50 units right of its one-times
    /// position at zero.
    /// </summary>
    private UnityEngine.Vector3 m_bar_pos2 = UnityEngine.Vector3.right * 50f;
    /// <summary>
    /// Holds 1 or 5. Only FastNumB changes it.
    /// </summary>
    private int mAddNum = 1;



    public void FastNumB()
    {
        // Toggles between 1 and 5, slides the bar to the matching position over 0.3 seconds in
        // local space, and swaps which label uses the dimmed color.
        if (mAddNum == 1)
        {
            mAddNum = 5;
            iTween.MoveTo(m_bar_go, iTween.Hash("position", m_bar_pos2, "time", 0.3f, "islocal", true));
            m_bar_label1.color = m_bar_dis_color;
            m_bar_label2.color = m_bar_normal_color;
        }
        else
        {
            mAddNum = 1;
            iTween.MoveTo(m_bar_go, iTween.Hash("position", m_bar_pos1, "time", 0.3f, "islocal", true));
            m_bar_label2.color = m_bar_dis_color;
            m_bar_label1.color = m_bar_normal_color;
        }

        mSyncBtn = true;
        // Refreshing is needed so the displayed price and the button state reflect the new count.
        RefreshView();
    }

    private bool mSyncBtn = true;

    void OnDisable()
    {
        // Clears every attribute node's last value when the page is deactivated, the same as when
        // a new equipment is selected.
        for (int i = 0; i < mAttrPoolList.m_dynamicNodes.Count; ++i)
        {
            (mAttrPoolList.m_dynamicNodes[i] as EffectNode).ClearLastValue();
        }
    }
}
