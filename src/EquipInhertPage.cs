/*
 * Runs the equipment inheritance screen. The player picks a source item and a target item from an
 * embedded equipment selector, sees a preview of the level transfer and the cost, and sends an
 * inherit request to the server. The chosen pair lives only in the page argument string
 * "sourceKey&targetKey". Each handler rewrites that string and calls RefreshView, which parses it
 * again, reloads both EquipData entries and rebuilds the slots, hint, preview labels and button.
 * GetOperateCondition gives flags for a candidate item against the current pair, and the
 * selector's filter, sort order, convertors and selection handler all read those flags through
 * CanInhert and GetInhertLimitCondition.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections.Generic;

using GameCore;
using NetworkFrame;

/// <summary>
/// Fields marked with UIComponent are looked up by name under this page and bound in Awake, so
/// nothing may use them before Awake has run.
/// </summary>
public class EquipInhertPage : View
{
    [UIComponent("EquipSelectorPos", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mEquipEnhancePos;

    [UIComponent("SourceEmptyEquipSlot", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mSourceEmptyEquipSlot;

    [UIComponent("TargetEmptyEquipSlot", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mTargetEmptyEquipSlot;

    [UIComponent("Hint", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mHintObject;

    [UIComponent("HintLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mHintLabel;

    [UIComponent("SourceEquipPos", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mSourceEquipPos;

    private ItemView mSourceEquipItemUnit;

    [UIComponent("TargetEquipPos", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mTargetEquipPos;

    private ItemView mTargetEquipItemUnit;

    [UIComponent("SourceRemoveBtn", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mSourceRemoveBtnObject;

    [UIComponent("TargetRemoveBtn", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mTargetRemoveBtnObject;

    [UIComponent("ResourceCostUnit", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mInhertCostObject;

    private ResourceCostUnit mInhertCostView;

    [UIComponent("OperatePanel", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject OperationPanelObject;

    [UIComponent("InhertButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mInhertBtn;

    /// <summary>
    /// Label and click handler are set once in Awake; IsEnabled is worked out again on every
    /// RefreshView before the button is initialized from this model.
    /// </summary>
    private BtnModel mInhertBtnModel = new BtnModel();

    [UIComponent("LevelArrowSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mLevelArrowSprite;

    [UIComponent("PowerArrowSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mPowerArrowSprite;

    [UIComponent("LevelInhertValueLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mLevelInhertValueLabel;

    [UIComponent("PowerlInhertValueLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mPowerlInhertValueLabel;

    [UIComponent("LevelResultValueLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mLevelResultValueLabel;

    [UIComponent("PowerlResultValueLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mPowerlResultValueLabel;

    /// <summary>
    /// Shared label styles for the preview results. RefreshView overwrites their Text and syncs a
    /// label right away each time, so one instance can serve both the level and the power label in
    /// the same pass.
    /// </summary>
    private LabelModel mIncreaseMsg = new LabelModel();

    private LabelModel mDecreaseMsg = new LabelModel();

    private EquipSelector mEquipSelector;

    private EventDelegate mSelectDelegate;

    /// <summary>
    /// Replaced on every RefreshView by the entry looked up for the first key of the page argument.
    /// Its IsEmpty flag decides which slot the next selection fills.
    /// </summary>
    private EquipData mSourceEquipData = new EquipData();

    private EquipData mTargetEquipData = new EquipData();

    void Awake()
    {
        // Binding runs first because every UIComponent field used below depends on it.
        UIComponentAttribute.InitComponents(this.gameObject, this);

        UIHandler.Instance.CreateUnit("Menubar", typeof(Menubar), this.transform, 1, this.Components);

        Component enhanceSelector = UIHandler.Instance.CreateUnit("EquipSelectorUnit", typeof(EquipSelector), mEquipEnhancePos, 1, this.Components);
        enhanceSelector.transform.localPosition = Vector3.zero;
        mEquipSelector = enhanceSelector as EquipSelector;

        // One delegate serves both selector callbacks; OnEquipSelected reads the tapped node from
        // UIPoolListNode.s_current, not from arguments.
        mSelectDelegate = new EventDelegate(this.OnEquipSelected);

        mEquipSelector.SetInfo(
            string.Empty,
            this.mSelectDelegate,
            this.mSelectDelegate,
            this.SelfEquipConvertor,
            this.BagEquipConvertor,
            this.EquipFilter,
            this.EquipNodeModelCompareMethed,
            null,
            null);

        mEquipSelector.SetGuideType(TutorialType.ET_EQUIPINHERT_ZERO);

        mSourceEquipItemUnit = UIHandler.Instance.CreateUnit("ItemUnit", typeof(ItemView), mSourceEquipPos, 5, this.Components) as ItemView;
        mSourceEquipItemUnit.NameLabel.enabled = true;
        mSourceEquipItemUnit.CanOperate = false;
        mSourceEquipItemUnit.NameLabel.gameObject.SetActive(false);
        mSourceEquipItemUnit.transform.parent = mSourceEquipPos;
        mSourceEquipItemUnit.transform.localPosition = Vector3.zero;

        mTargetEquipItemUnit = UIHandler.Instance.CreateUnit("ItemUnit", typeof(ItemView), mTargetEquipPos, 5, this.Components) as ItemView;
        mTargetEquipItemUnit.NameLabel.enabled = true;
        mTargetEquipItemUnit.CanOperate = false;
        mTargetEquipItemUnit.NameLabel.gameObject.SetActive(false);
        mTargetEquipItemUnit.transform.parent = mTargetEquipPos;
        mTargetEquipItemUnit.transform.localPosition = Vector3.zero;

        // The cost display shows the first cost entry of inheritance table entry 0 under a
        // localized header. It is built once here and not refreshed.
        EquipInheritCostInfo cost = StaticDatar.G.m_equipInherit_dic[0].cost.ElementAtOrDefault(0);
        ResourceCostModel rcm = new ResourceCostModel(cost.i, cost.a, string.Empty);
        rcm.HeadMsg = Localization.Get("EquipCostHead");

        mInhertCostView = mInhertCostObject.AddComponent<ResourceCostUnit>();
        mInhertCostView.Initialize(rcm);

        this.mInhertBtnModel.LabelMsg = Localization.Get("EquipInhertBtn");
        this.mInhertBtnModel.EventHandler = new EventDelegate(this.OnInhert);

        UIHandler.Instance.AddControl("EquipInhertPage", "TopBar", 4, null);

        // When the tab menu is ready, the tab models are rebuilt and tab index 2 is selected.
        UIHandler.Instance.AddControl("EquipInhertPage", "TabMenu", 0, (go) =>
        {
            TabMenu tabMenu = go.GetComponent<TabMenu>();

            EquipHelper.InitializeTabModelList();

            tabMenu.Initalize(EquipHelper.TabModelList);
            tabMenu.Selector.Select(2);
        });

        UIEventListener.Get(mSourceRemoveBtnObject).onClick = this.OnSourceRemoveEquip;
        UIEventListener.Get(mTargetRemoveBtnObject).onClick = this.OnTargetRemoveEquip;

        // Increase style uses a red-to-white gradient and decrease a green-to-white one;
        // RefreshView chooses one per stat.
        mIncreaseMsg.IsGradient = true;
        mIncreaseMsg.TopColor = Color.red;
        mIncreaseMsg.BottomColor = Color.white;
        mIncreaseMsg.Tint = Color.white;

        mDecreaseMsg.IsGradient = true;
        mDecreaseMsg.TopColor = Color.green;
        mDecreaseMsg.BottomColor = Color.white;
        mDecreaseMsg.Tint = Color.white;
    }

    public override void RefreshView()
    {
        base.RefreshView();

        // Selection state comes from the page argument. For example, "abc&xyz" gives source "abc"
        // and target "xyz", a single key fills only the source, and an empty argument leaves both
        // keys empty.
        PageInfo currentInfo = UIHandler.Instance.GetPageInfo("EquipInhertPage");

        string[] textures = (!string.IsNullOrEmpty(currentInfo.arg)) ? currentInfo.arg.Split('&') : new string[0];

        string sourceEquipKey = string.Empty;
        string targetEquipKey = string.Empty;

        if (textures.Length >= 1) sourceEquipKey = textures[0];
        if (textures.Length >= 2) targetEquipKey = textures[1];

        mSourceEquipData = GameInfo.UserInfo.GetEquipData(sourceEquipKey);
        mTargetEquipData = GameInfo.UserInfo.GetEquipData(targetEquipKey);

        mEquipSelector.RefreshView();

        // Start from the layout for nothing chosen; the branches below switch on only what the
        // current pair allows.
        mHintObject.SetActive(true);
        OperationPanelObject.SetActive(false);
        mSourceRemoveBtnObject.SetActive(false);
        mTargetRemoveBtnObject.SetActive(false);

        // Flags for the target against the source, computed once so the arrows, label styles and
        // button state all use the same value.
        InhertLimitType operateCondition = this.GetOperateCondition(mTargetEquipData.key);

        if (mSourceEquipData.IsEmpty)
        {
            mHintLabel.text = Localization.Get("EquipPutOnInhertSourceEquip");
        }
        else
        {
            mSourceRemoveBtnObject.SetActive(true);

            if (mTargetEquipData.IsEmpty)
            {
                mHintLabel.text = Localization.Get("EquipPutOnInhertTargetEquip");
            }
            else
            {
                mHintObject.SetActive(false);
                OperationPanelObject.SetActive(true);
                mTargetRemoveBtnObject.SetActive(true);

                // LowerLevel is set when the source level is not above the target level, e.g.
                // source 3 with target 5.
                mLevelArrowSprite.spriteName = ((operateCondition & InhertLimitType.LowerLevel) > 0 ? "common_arrow_promotion" : "common_arrow_drop");
                mPowerArrowSprite.spriteName = ((operateCondition & InhertLimitType.LowerPower) > 0 ? "common_arrow_promotion" : "common_arrow_drop");

                // The inherit label shows the target's current level and the result label shows
                // the source level. Source 3 over target 5 uses the decrease style; source 7 over
                // target 5 uses the increase style.
                mLevelInhertValueLabel.text = mTargetEquipData.lv.ToString();

                int power = 0;

                LabelModel levelModel = ((operateCondition & InhertLimitType.LowerLevel) > 0 ? mDecreaseMsg : mIncreaseMsg);
                levelModel.Text = mSourceEquipData.lv.ToString();

                BasicHelper.SyncLabel(mLevelResultValueLabel, levelModel);

                LabelModel powerModel = ((operateCondition & InhertLimitType.LowerPower) > 0 ? mDecreaseMsg : mIncreaseMsg);
                powerModel.Text = power.ToString();

                BasicHelper.SyncLabel(mPowerlResultValueLabel, powerModel);
            }
        }

        var memItem1 = new ItemModel();
        var memItem2 = new ItemModel();

        memItem1.SetInfo(mSourceEquipData, false);
        memItem2.SetInfo(mTargetEquipData, false);

        // Both slot views are rebuilt from the current data on every refresh, including when a
        // slot is empty.
        mSourceEquipItemUnit.Initialize(memItem1);
        mTargetEquipItemUnit.Initialize(memItem2);

        EquipInheritCostInfo inhertCost = StaticDatar.G.m_equipInherit_dic["1"].cost.ElementAtOrDefault(0);

        // The button is enabled only when neither LowerLevel nor LowerPower is set for the target
        // and GameInfo.CheckCount accepts the cost's i and a values. For example, source 4 with
        // target 4 sets LowerLevel and disables it.
        bool lowLevelCondition = (operateCondition & InhertLimitType.LowerLevel) == 0;
        bool lowerPowerCondition = (operateCondition & InhertLimitType.LowerPower) == 0;

        mInhertBtnModel.IsEnabled = (lowLevelCondition && lowerPowerCondition);
        mInhertBtnModel.IsEnabled = mInhertBtnModel.IsEnabled && GameInfo.CheckCount(inhertCost.i, inhertCost.a);
        mInhertBtn.Initialize(this.mInhertBtnModel);
    }

    /// <summary>
    /// Clearing the whole argument empties both slots, since the target key only exists after a
    /// source key.
    /// </summary>
    private void OnSourceRemoveEquip(GameObject go)
    {
        PageInfo currentInfo = UIHandler.Instance.GetPageInfo("EquipInhertPage");

        currentInfo.arg = string.Empty;

        this.RefreshView();
    }

    /// <summary>
    /// Removes only the target by deleting "&amp;key" from the argument, so "abc&amp;xyz" becomes
    /// "abc". With no target the key is empty and just "&amp;" is removed.
    /// </summary>
    private void OnTargetRemoveEquip(GameObject go)
    {
        PageInfo currentInfo = UIHandler.Instance.GetPageInfo("EquipInhertPage");

        string[] texts = (!string.IsNullOrEmpty(currentInfo.arg)) ? currentInfo.arg.Split('&') : new string[0];

        string targetEquipKey = string.Empty;

        if (texts.Length >= 2) targetEquipKey = texts[1];

        currentInfo.arg = currentInfo.arg.Replace("&" + targetEquipKey, string.Empty);

        this.RefreshView();
    }

    /// <summary>
    /// Sends the session cookie, both keys and whether each item is currently equipped; the reply
    /// is handled in OnInhertResponse.
    /// </summary>
    private void OnInhert()
    {
        NetworkArgument na = new NetworkArgument();
        na.AddParam("$id", GameCore.GameInfo.Cookie);
        na.AddParam("sekey", mSourceEquipData.key);
        na.AddParam("sequiped", GameInfo.UserInfo.IsEquiped(mSourceEquipData.key) ? "1" : "0");
        na.AddParam("tekey", mTargetEquipData.key);
        na.AddParam("tequiped", GameInfo.UserInfo.IsEquiped(mTargetEquipData.key) ? "1" : "0");

        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_EQUIP_INHERT, na, OnInhertResponse);
    }

    private void OnInhertResponse(uint id, object msg)
    {
        // Updates levels on the client: the target takes the source level and the source drops to
        // 0.
        mTargetEquipData.lv = mSourceEquipData.lv;
        mSourceEquipData.lv = 0;

        PageInfo currentInfo = UIHandler.Instance.GetPageInfo("EquipInhertPage");

        // Clearing the argument empties both slots for the refresh. User data from the response
        // cache is synced after that, then attributes are recalculated from it.
        currentInfo.arg = string.Empty;

        this.RefreshView();

        GameInfo.SyncUserDataAndShow((msg as NetMsg).cache, true);

        BasicHelper.RecalculateAttributes(GameInfo.UserInfo);

        SoundMgr.GetSingle().play_se("ui_mainsuccess", false, 0);
    }

    /// <summary>
    /// Returns flags for a candidate key against the current pair; an unknown key whose Data is
    /// null yields only NotSamePart. Otherwise TargetSelected means a target is chosen, NotSamePart
    /// means armorL differs from the source, LowerLevel means the source level is at or below the
    /// candidate's (source 5 with candidate 5 sets it), and NoEnhance means the candidate has lv 0
    /// and jg 0.
    /// </summary>
    private InhertLimitType GetOperateCondition(string equipKey)
    {
        var memEquipData = GameInfo.UserInfo.GetEquipData(equipKey);

        if (memEquipData.Data == null) return InhertLimitType.NotSamePart;

        InhertLimitType limitType = InhertLimitType.None;

        if (!mTargetEquipData.IsEmpty) limitType |= InhertLimitType.TargetSelected;

        if (!mSourceEquipData.IsEmpty && !memEquipData.IsEmpty)
        {
            if (mSourceEquipData.Data.armorL != memEquipData.Data.armorL) limitType |= InhertLimitType.NotSamePart;

            if (mSourceEquipData.lv <= memEquipData.lv) limitType |= InhertLimitType.LowerLevel;
        }

        if (!memEquipData.IsEmpty && memEquipData.lv == 0 && memEquipData.jg == 0)
            limitType |= InhertLimitType.NoEnhance;

        return limitType;
    }

    /// <summary>
    /// Fills the first empty slot with the tapped node: the source if none is set, otherwise the
    /// target, giving "source&amp;uid". When both are set the argument stays the same and the view
    /// only refreshes. Candidates that CanInhert rejects are ignored without a sound.
    /// </summary>
    private void OnEquipSelected()
    {
        EquipEnhanceNodeView enhanceNode = UIPoolListNode.s_current as EquipEnhanceNodeView;

        InhertLimitType limitType = this.GetOperateCondition(enhanceNode.Data.EquipData.key);

        if (!CanInhert(limitType)) return;

        if (enhanceNode != null)
        {
            SoundMgr.GetSingle().play_se("ui_weaponput", false, 0);

            PageInfo currentInfo = UIHandler.Instance.GetPageInfo("EquipInhertPage");

            if (mSourceEquipData.IsEmpty)
            {
                currentInfo.arg = enhanceNode.Data.EquipModel.UID;
            }
            else if (mTargetEquipData.IsEmpty)
            {
                currentInfo.arg = string.Format("{0}&{1}", mSourceEquipData.key, enhanceNode.Data.EquipModel.UID);
            }
            this.RefreshView();
        }
    }

    /// <summary>
    /// Returns true for a null entry, for the chosen source or target itself, and for items whose
    /// flags include NotSamePart. With no source chosen it returns false for every non-null entry.
    /// </summary>
    public bool EquipFilter(EquipData data, int index)
    {
        if (data == null)
        {
            return true;
        }

        InhertLimitType limitType = this.GetOperateCondition(data.key);

        if (!mSourceEquipData.IsEmpty && mTargetEquipData.IsEmpty)
        {
            return data.key == mSourceEquipData.key || ((limitType & InhertLimitType.NotSamePart) == InhertLimitType.NotSamePart);
        }
        else if (!mSourceEquipData.IsEmpty && !mTargetEquipData.IsEmpty)
        {
            return data.key == mSourceEquipData.key || data.key == mTargetEquipData.key || ((limitType & InhertLimitType.NotSamePart) == InhertLimitType.NotSamePart);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Sorts inheritable items first, then by higher Quality, then by higher level. For example,
    /// model1 quality 3 against model2 quality 5 returns 5 - 3 = 2, so model1 comes after model2;
    /// items equal on all three give 0.
    /// </summary>
    private int EquipNodeModelCompareMethed(EquipEnhanceNodeModel equipModel1, EquipEnhanceNodeModel equipModel2)
    {
        InhertLimitType limitType1 = this.GetOperateCondition(equipModel1.EquipData.key);
        InhertLimitType limitType2 = this.GetOperateCondition(equipModel2.EquipData.key);

        if (this.CanInhert(limitType1) != this.CanInhert(limitType2))
            return this.CanInhert(limitType1) ? -1 : 1;

        if(equipModel2.EquipModel.Quality != equipModel1.EquipModel.Quality)
            return equipModel2.EquipModel.Quality - equipModel1.EquipModel.Quality;

        if (equipModel1.EquipData.lv != equipModel2.EquipData.lv)
            return equipModel2.EquipData.lv - equipModel1.EquipData.lv;
            
        return 0;
    }

    /// <summary>
    /// Fills a selector node: it is marked selected when its key equals the source key, and its
    /// hint text comes from its flags.
    /// </summary>
    public void SelfEquipConvertor(EquipData data, EquipEnhanceNodeModel target, int index)
    {
        InhertLimitType limitType = this.GetOperateCondition(data.key);

        target.ID = index;
        target.IsSelected = data.key == (mSourceEquipData != null ? mSourceEquipData.key : string.Empty);
        target.EquipModel.SetInfo(data, false);
        target.EquipData = data;
        target.Hint = GetInhertLimitCondition(limitType);
    }

    /// <summary>
    /// Works like SelfEquipConvertor, but selection is matched on the dictionary key rather than
    /// the EquipData key.
    /// </summary>
    public void BagEquipConvertor(KeyValuePair<string, EquipData> data, EquipEnhanceNodeModel target, int index)
    {
        InhertLimitType limitType = this.GetOperateCondition(data.Value.key);
        target.ID = index;
        target.IsSelected = data.Key == (mSourceEquipData != null ? mSourceEquipData.key : string.Empty);
        target.EquipModel.SetInfo(data.Value, false);
        target.EquipData = data.Value;
        target.Hint = GetInhertLimitCondition(limitType);
    }


    /// <summary>
    /// Follows the same cases as CanInhert. NoEnhance counts only while no source is chosen, and
    /// the level/power case needs both flags; each rejection gets its own localized text, and
    /// anything else gets the tap hint.
    /// </summary>
    private string GetInhertLimitCondition(InhertLimitType limitType)
    {
        if ((limitType & InhertLimitType.NoEnhance) > 0 && mSourceEquipData.IsEmpty)
            return Localization.Get("EquipInhertLimitNoEnhance");

        if ((limitType & InhertLimitType.LowerPower) > 0 && (limitType & InhertLimitType.LowerLevel) > 0)
            return Localization.Get("EquipInhertLimitCanInhert");

        return Localization.Get("EquipEnhanceTapHint");
    }

    /// <summary>
    /// Rejects a candidate only for NoEnhance while no source is set, or when LowerPower and
    /// LowerLevel are both set. LowerLevel alone passes here, although RefreshView disables the
    /// button for it.
    /// </summary>
    private bool CanInhert(InhertLimitType limitType)
    {
        if ((limitType & InhertLimitType.NoEnhance) > 0 && mSourceEquipData.IsEmpty)
            return false;

        if ((limitType & InhertLimitType.LowerPower) > 0 && (limitType & InhertLimitType.LowerLevel) > 0)
            return false;

        return true;
    }
}
