/*
 * Builds the rune page: a board of seven rune slots, a summary of the bonuses from all equipped
 * runes, and, once a slot is picked, a panel showing that slot's rune and a list of runes that can
 * go in it. Awake binds the UI and builds the slot views. RefreshView redraws everything from
 * GameInfo.UserInfo, the static SelectRunePos and the star filter. Slot clicks, the filter popup
 * and the plug and unplug buttons change that state and call RefreshView again. Plug and unplug
 * send NC_MSG_RUNE_EQUIP; their responses update the local rune collections, sync the server cache
 * and clear the selection. ShowNotification is static and reports whether any open, empty slot has
 * a rune in inventory that could fill it.
 */
using GameCore;
using NetworkFrame;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Page view; its Awake must run before RefreshView, because RefreshView uses the slot views,
/// attribute views and info node views created there.
/// </summary>
public class RunePlugPage : View
{
    #region UIComponentBinding
    //符石选择的UI信息
    [UIComponentAttribute("RuneSelector", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mRuneSelectorObj;

    /// <summary>
    /// Node showing the rune in the selected slot; it carries the unplug button.
    /// </summary>
    [UIComponentAttribute("CurRuneInfo", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mCurRuneInfoObj;
    /// <summary>
    /// Added in Awake; initialized from mCurRuneInfoModel on each refresh while a slot is selected.
    /// </summary>
    private ItemOperateNodeView mCurRuneInfoView;
    /// <summary>
    /// 当前拥有的符石的显示列表
    /// </summary>
    [UIComponentAttribute("ItemOperateNodeList", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mItemOperateNodeListObj;

    /// <summary>
    /// Its BtnModel is mUnplugBtnModel, and its ItemModel holds the selected slot's rune or a new
    /// empty ItemModel.
    /// </summary>
    private ItemOperateNodeModel mCurRuneInfoModel = new ItemOperateNodeModel();
    /// <summary>
    /// Reused on every refresh: ConvertToList fills it by ref, and it feeds whichever of the two
    /// pool lists is visible.
    /// </summary>
    private List<ItemOperateNodeModel> mRunePlugNodeList = new List<ItemOperateNodeModel>();
    /// <summary>
    /// Item template for the first pool list; made draggable and hidden in Awake.
    /// </summary>
    [UIComponentAttribute("RuneOperateInfoNode", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mGemOperateInfoNodeObj;
    [UIComponentAttribute("ItemPoolList", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mItemPoolList;


    /// <summary>
    /// Second candidate list, shown instead of the first when the selected slot's item ID is
    /// negative.
    /// </summary>
    [UIComponentAttribute("ItemOperateNodeList2", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mItemOperateNodeListObj2;
    private List<ItemOperateNodeModel> mRuneRuneNodeList2 = new List<ItemOperateNodeModel>();
    [UIComponentAttribute("RuneOperateInfoNode2", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mRuneOperateInfoNodeObj2;
    [UIComponentAttribute("ItemPoolList2", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mItemPoolList2;

    /// <summary>
    /// Despite the numbering, this label sits under list 2 and mEmptyHintLabel2 sits under list 1;
    /// RefreshView gives both the same text and visibility.
    /// </summary>
    [UIComponentAttribute("Offset/RuneSelector/ItemOperateNodeList2/EmptyHintLabel", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private UILabel mEmptyHintLabel1;
    [UIComponentAttribute("Offset/RuneSelector/ItemOperateNodeList/EmptyHintLabel", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private UILabel mEmptyHintLabel2;
    [UIComponentAttribute("Offset/Overview/EmptyHintLabel", UIComponentAttribute.E_KeyType.Hierarchy, true)]
    private UILabel mOverviewEmptyHintLabel;

    //符石的总览的职业标志
    [UIComponentAttribute("OccSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mOccIconSprite;
    //符石的总览的职业背景
    [UIComponentAttribute("UI_TalentPage_ZS", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject UI_TalentPage_ZS;
    [UIComponentAttribute("UI_TalentPage_QS", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject UI_TalentPage_QS;
    [UIComponentAttribute("UI_TalentPage_CK", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject UI_TalentPage_CK;
    [UIComponentAttribute("UI_TalentPage_LR", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject UI_TalentPage_LR;
    [UIComponentAttribute("UI_TalentPage_FS", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject UI_TalentPage_FS;
    [UIComponentAttribute("UI_TalentPage_JS", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject UI_TalentPage_JS;
    [UIComponentAttribute("RepeatBg", UIComponentAttribute.E_KeyType.Name, true)]
    private RepeatBackground mRepeatBg;

    //符石的GameObject
    private Dictionary<OccType, GameObject> mOccupationEffectObjMap = new Dictionary<OccType, GameObject>();
    /// <summary>
    /// Slot anchors Rune0 to Rune6, in index order; Awake builds one slot view under each.
    /// </summary>
    private List<Transform> mRunePosList = new List<Transform>();
    /// <summary>
    /// Slot views, in the same order as mRunePosList.
    /// </summary>
    private List<RuneSlotView> mRuneList = new List<RuneSlotView>();

    /// <summary>
    /// Shared button settings; Awake sets their labels and handlers, then RefreshView and
    /// GemPlugModelConvertor copy them into the node models.
    /// </summary>
    private BtnModel mUnplugBtnModel = new BtnModel();
    private BtnModel mPlugBtnModel = new BtnModel();

    [UIComponentAttribute("GuideBtn", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mGuideBtnObj;

    [UIComponentAttribute("Rune0", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mRunePos0;
    [UIComponentAttribute("Rune1", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mRunePos1;
    [UIComponentAttribute("Rune2", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mRunePos2;
    [UIComponentAttribute("Rune3", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mRunePos3;
    [UIComponentAttribute("Rune4", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mRunePos4;
    [UIComponentAttribute("Rune5", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mRunePos5;
    [UIComponentAttribute("Rune6", UIComponentAttribute.E_KeyType.Name, true)]
    private Transform mRunePos6;

    [UIComponentAttribute("Overview", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mOverviewObj;
    [UIComponentAttribute("AttrCatergoryTable", UIComponentAttribute.E_KeyType.Name, true)]
    public UITable mAttrCatergoryTable;

    [UIComponentAttribute("SkillAttribute", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mSkillAttributeObject;
    private EquipAttributesView mSkillAttribute;
    [UIComponentAttribute("MainAttribute", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mMainAttributeObject;
    private EquipAttributesView mMainAttribute;
    [UIComponentAttribute("SpecialAttribute", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mSpecialAttributeObject;
    private EquipAttributesView mSpecialAttribute;
    [UIComponentAttribute("RandomAttribute", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mRandomAttributeObject;
    private EquipAttributesView mRandomAttribute;
    [UIComponentAttribute("ScrollView", UIComponentAttribute.E_KeyType.Name, true)]
    public UIScrollView mScrollView;

    private EquipAttributesModel mSkillAttributeModel = new EquipAttributesModel();
    private EquipAttributesModel mMainAttributeModel = new EquipAttributesModel();
    private EquipAttributesModel mSpecialAttributeModel = new EquipAttributesModel();
    private EquipAttributesModel mRandomAttributeModel = new EquipAttributesModel();

    [UIComponentAttribute("FilterOffset", UIComponentAttribute.E_KeyType.Name, true)]
    private GameObject mFilterObj;
    [UIComponentAttribute("Filter", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPopupList mFilter;
    [UIComponentAttribute("FilterLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mFilterLabel;
    #endregion

    /// <summary>
    /// Static, so the selected slot is kept after this page instance is gone; it is also used as
    /// the index into GameInfo.UserInfo.RPos.
    /// </summary>
    public static int SelectRunePos = -1;//-1表示未选中，大于等于0标示为选中的符石位置
    /// <summary>
    /// UID of the rune being plugged or unplugged; set before the request and read in the response
    /// handler, then cleared.
    /// </summary>
    private string mPlugRuneId = string.Empty;//将要镶嵌上的符石
    /// <summary>
    /// Set by a slot click so that the next list init uses SetListValue instead of AddListValue;
    /// cleared after that refresh.
    /// </summary>
    private bool mPlugListReposition;
    /// <summary>
    /// Star filter: 0 means all stars, 1 to 5 keep only runes with that StarCount.
    /// </summary>
    private int mPopupSelectIndex;

    //主菜单栏
    private TabMenu trainMenu;

    private void Awake()
    {
        // Fills every field marked with UIComponentAttribute; the rest of Awake dereferences those
        // fields.
        UIComponentAttribute.InitComponents(gameObject, this);

        GameObject menubar = Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components).gameObject;
        Menubar menubarView = menubar.GetComponent<Menubar>();

        //初始化符石背景
        mOccupationEffectObjMap.Add(OccType.WARRIOR, UI_TalentPage_ZS);
        mOccupationEffectObjMap.Add(OccType.PALADIN, UI_TalentPage_QS);
        mOccupationEffectObjMap.Add(OccType.RUGUE, UI_TalentPage_CK);
        mOccupationEffectObjMap.Add(OccType.HUNTER, UI_TalentPage_LR);
        mOccupationEffectObjMap.Add(OccType.MAGE, UI_TalentPage_FS);
        mOccupationEffectObjMap.Add(OccType.PRIEST, UI_TalentPage_JS);

        // The order here sets the slot index: slot i receives SetInfo(i), and RefreshView compares
        // each slot's Pos with SelectRunePos.
        mRunePosList.Add(mRunePos0);
        mRunePosList.Add(mRunePos1);
        mRunePosList.Add(mRunePos2);
        mRunePosList.Add(mRunePos3);
        mRunePosList.Add(mRunePos4);
        mRunePosList.Add(mRunePos5);
        mRunePosList.Add(mRunePos6);

        for (int i = 0; i < mRunePosList.Count; i++)
        {
            // Each slot is a fresh RuneSlotView instance under its anchor, reset to unit scale and
            // zero offset.
            GameObject unit = Single<UIHandler>.Instance.GetUnitInstance("RuneSlotUnit");
            unit.transform.parent = mRunePosList[i];
            unit.transform.localScale = Vector3.one;
            unit.transform.localPosition = Vector3.zero;

            RuneSlotView gSlot = unit.AddComponent<RuneSlotView>();
            gSlot.SetInfo(i);
            gSlot.ItemView.CanOperate = false;
            gSlot.SetDepth(-2);
            mRuneList.Add(gSlot);
            // The click handler sits on the unit root, and OnSlotClick reads its RuneSlotView from
            // that object.
            UIEventListener.Get(unit).onClick = OnSlotClick;
        }

        mSkillAttribute = mSkillAttributeObject.AddComponent<EquipAttributesView>();
        mMainAttribute = mMainAttributeObject.AddComponent<EquipAttributesView>();
        mSpecialAttribute = mSpecialAttributeObject.AddComponent<EquipAttributesView>();
        mRandomAttribute = mRandomAttributeObject.AddComponent<EquipAttributesView>();

        mCurRuneInfoView = mCurRuneInfoObj.AddComponent<ItemOperateNodeView>();
        mCurRuneInfoView.ItemUnit.CanOperate = false;

        // The item and button on the template get UIDragScrollView, so a drag that starts on a
        // list entry still scrolls that pool list; the template itself is then hidden.
        var gemInfoView = mGemOperateInfoNodeObj.AddComponent<ItemOperateNodeView>();
        gemInfoView.ItemUnit.CanOperate = false;
        UIDragScrollView sView1 = gemInfoView.ItemUnit.gameObject.AddComponent<UIDragScrollView>();
        UIDragScrollView sView2 = gemInfoView.OpBtn.gameObject.AddComponent<UIDragScrollView>();
        sView1.scrollView = mItemPoolList.gameObject.GetComponent<UIScrollView>();
        sView2.scrollView = sView1.scrollView;
        mGemOperateInfoNodeObj.SetActive(false);

        // Same setup for the second list's template, tied to mItemPoolList2's scroll view.
        var gemInfoView2 = mRuneOperateInfoNodeObj2.AddComponent<ItemOperateNodeView>();
        gemInfoView2.ItemUnit.CanOperate = false;
        sView1 = gemInfoView2.ItemUnit.gameObject.AddComponent<UIDragScrollView>();
        sView2 = gemInfoView2.OpBtn.gameObject.AddComponent<UIDragScrollView>();
        sView1.scrollView = mItemPoolList2.gameObject.GetComponent<UIScrollView>();
        sView2.scrollView = sView1.scrollView;
        mRuneOperateInfoNodeObj2.SetActive(false);

        // The unplug button opens OnUnplugRune; the plug and change buttons in the lists all open
        // OnPlugRune.
        mUnplugBtnModel.LabelMsg = Localization.Get("GemUnplugBtn");
        mUnplugBtnModel.EventHandler = new EventDelegate(OnUnplugRune);

        mPlugBtnModel.LabelMsg = Localization.Get("GemChangeBtn");
        mPlugBtnModel.EventHandler = new EventDelegate(OnPlugRune);

        Single<UIHandler>.Instance.AddControl("RunePlugPage", "TopBar", ScreenType.SCREEN_FIT_SAFEAREA, null);

        // trainMenu is set only when this callback runs, and RefreshView calls
        // trainMenu.RefreshView at its end.
        Single<UIHandler>.Instance.AddControl("RunePlugPage", "TabMenu", ScreenType.BOTTOM_FIT_WIDTH,
            (go) =>
            {
                trainMenu = go.GetComponent<TabMenu>();
                trainMenu.Initalize(RuneHelper.TabModelList);
                trainMenu.Selector.Select(0);
            });

        // Both handlers run on each popup change: the first updates mPopupSelectIndex and redraws,
        // the second updates the filter label text.
        EventDelegate.Add(mFilter.onChange, OnPopupSelect);
        EventDelegate.Add(mFilter.onChange, mFilterLabel.SetCurrentSelection);

        UIEventListener.Get(mGuideBtnObj).onClick = OnGuide;
    }

    /// <summary>
    /// Redraws the page in a fixed order: background and occupation art, slots, the four bonus
    /// summaries, then, when a slot is selected, the current-rune node and the candidate list.
    /// </summary>
    public override void RefreshView()
    {
        base.RefreshView();

        mRepeatBg.DoReposition();

        //符石
        foreach (KeyValuePair<OccType, GameObject> kv in mOccupationEffectObjMap)
        {
            //只有当前的开启了那个 其余的都关闭
            if (mOccupationEffectObjMap.ContainsKey(kv.Key))
            {
                mOccupationEffectObjMap[kv.Key].SetActive(kv.Key == GameInfo.UserInfo.Occupation);
            }
        }

        //职业的显示
        mOccIconSprite.spriteName = BasicHelper.OccupationIconMap[GameInfo.UserInfo.Occupation];

        // Highlights the slot whose Pos equals SelectRunePos; with -1, no slot is highlighted.
        for (int i = 0; i < mRuneList.Count; i++)
        {
            mRuneList[i].IsSelect = mRuneList[i].Pos == SelectRunePos;
            mRuneList[i].Refresh();
        }
        // The overview shows only while no slot is selected; the selector panel and filter below
        // show only when one is.
        mOverviewObj.SetActive(SelectRunePos < 0);
        // Each summary model is cleared and rebuilt from the equipped runes before its view is
        // initialized; a category with no rows is hidden.
        UpdateSkillAttributes(mSkillAttributeModel);
        UpdateMainAttributes(mMainAttributeModel);
        UpdateSpecialAttributes(mSpecialAttributeModel);
        UpdateRandomAttributes(mRandomAttributeModel);
        mSkillAttribute.Initialize(mSkillAttributeModel);
        mSkillAttributeObject.SetActive(mSkillAttributeModel.Attributes.Count > 0);
        mMainAttribute.Initialize(mMainAttributeModel);
        mMainAttributeObject.SetActive(mMainAttributeModel.Attributes.Count > 0);
        mRandomAttribute.Initialize(mRandomAttributeModel);
        mRandomAttributeObject.SetActive(mRandomAttributeModel.Attributes.Count > 0);
        mSpecialAttribute.Initialize(mSpecialAttributeModel);
        mSpecialAttributeObject.SetActive(mSpecialAttributeModel.Attributes.Count > 0);
        mAttrCatergoryTable.Reposition();
        mScrollView.ResetPosition();

        // The empty hint appears only when all four categories have zero rows.
        bool noAttrs = mSkillAttributeModel.Attributes.Count == 0 &&
            mMainAttributeModel.Attributes.Count == 0 &&
            mRandomAttributeModel.Attributes.Count == 0 &&
            mSpecialAttributeModel.Attributes.Count == 0;
        mOverviewEmptyHintLabel.gameObject.SetActive(noAttrs);

        //开始刷新选择角落的状态
        mRuneSelectorObj.SetActive(SelectRunePos >= 0);
        mFilterObj.gameObject.SetActive(SelectRunePos >= 0);
        if (SelectRunePos >= 0)
        {
            mCurRuneInfoModel.BtnModel = mUnplugBtnModel;
            mCurRuneInfoModel.Hint = Localization.Get("GemCurGem");
            // An empty slot gets a fresh ItemModel, so the node shows no rune and the
            // first-or-second list choice below reads that model's ID.
            if (GameInfo.UserInfo.RPos[SelectRunePos] != null)
            {
                mCurRuneInfoModel.ItemModel.SetInfo(GameInfo.UserInfo.RPos[SelectRunePos]);
            }
            else
            {
                mCurRuneInfoModel.ItemModel = new ItemModel();
            }
            mCurRuneInfoModel.ItemModel.CountMsg = string.Empty;
            mCurRuneInfoView.Initialize(mCurRuneInfoModel);

            // The unplug button carries the equipped rune's UID; OnUnplugRune reads it back from
            // the clicked button.
            mCurRuneInfoModel.BtnModel.EventArgs = mCurRuneInfoModel.ItemModel.UID;
            // A filled slot shows list 1, with change buttons; an empty slot shows list 2, with
            // plug buttons.
            mItemOperateNodeListObj.SetActive(mCurRuneInfoModel.ItemModel.ID >= 0);
            mItemOperateNodeListObj2.SetActive(mCurRuneInfoModel.ItemModel.ID < 0);

            // Rune models are refreshed from the current inventory before conversion, so the lists
            // reflect the latest plug or unplug.
            RuneHelper.UpdateRuneModel(GameInfo.UserInfo.rune);
            Single<InventoryController>.Instance.UpdateRuneModel(GameInfo.UserInfo.rune);
            // Each inventory rune is passed through GemPlugModelFilter and converted by
            // GemPlugModelConvertor into mRunePlugNodeList.
            Single<InventoryController>.Instance.RuneModelList.ConvertToList(ref mRunePlugNodeList, GemPlugModelConvertor, GemPlugModelFilter);
            mRunePlugNodeList.Sort(GemCountModelCompareMethed);
            if (mCurRuneInfoModel.ItemModel.ID > 0)
            {
                // After a slot click, mPlugListReposition is true, so the list is set with
                // SetListValue; other refreshes use AddListValue.
                mItemPoolList.Initialize(mRunePlugNodeList, mPlugListReposition ? UIPoolList.E_ScrollOption.SetListValue : UIPoolList.E_ScrollOption.AddListValue);
            }
            else
            {
                mItemPoolList2.Initialize(mRunePlugNodeList, mPlugListReposition ? UIPoolList.E_ScrollOption.SetListValue : UIPoolList.E_ScrollOption.AddListValue);
            }

            // A slot with no open-config entry is treated as type 1; the type picks the localized
            // empty-list text, for example key NoRuneType2 for type 2.
            JDruneOpen pos = StaticDatar.G.m_runeOpen_dic.ContainsKey(SelectRunePos)? StaticDatar.G.m_runeOpen_dic[SelectRunePos] : new JDruneOpen() { type = 1 };
            mEmptyHintLabel1.text =Localization.Get( "NoRuneType" + pos.type);
            mEmptyHintLabel2.text = Localization.Get("NoRuneType" + pos.type);
            mEmptyHintLabel1.gameObject.SetActive(mRunePlugNodeList.Count == 0);
            mEmptyHintLabel2.gameObject.SetActive(mRunePlugNodeList.Count == 0);



            // Cleared so that later refreshes, such as after a filter change, use AddListValue.
            mPlugListReposition = false;
        }
        trainMenu.RefreshView();
    }
    // 技能属性-总览列表
    void UpdateSkillAttributes(EquipAttributesModel attributesModel)
    {
        // Lists one skill description for each equipped type-1 rune; the skill depends on the
        // player's occupation.
        attributesModel.Category = Localization.Get("BigRuneSkillHead");
        attributesModel.Attributes.Clear();
        // 获取大符石的技能属性，且职业匹配的옵션
        for (int i = 0; i < GameInfo.UserInfo.RPos.Count; i++)
        {
            var r = GameInfo.UserInfo.RPos[i];
            if (r != null && r.Data != null && r.rand != null && r.rand.Count > 0 && r.Data.type == 1)
            {
                var attrs = StaticDatar.G.m_runeRandAttr_dic.ContainsKey(r.rand[0]) ? StaticDatar.G.m_runeRandAttr_dic[r.rand[0]] : null;
                if (attrs != null)
                {
                    // skill_list is indexed by occupation minus one, so occupation value 1 reads
                    // entry 0.
                    int skillID = attrs.skill_list[(int)GameInfo.UserInfo.Occupation - 1];
                    if (StaticDatar.G.m_NSkill_dic.ContainsKey(skillID))
                    {
                        // Only the description of the skill's first Coll entry is shown; the value
                        // and second-column fields stay empty.
                        string desc = StaticDatar.G.m_NSkill_dic[skillID].Coll[0].d;
                        var nodeModel = new EquipEffectNodeModel();
                        nodeModel.Effect = desc;
                        nodeModel.Value = string.Empty;
                        nodeModel.MaxHead = string.Empty;
                        nodeModel.MaxValue = string.Empty;
                        attributesModel.Attributes.Add(nodeModel);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sums the main effects of all equipped runes that have main attributes and lays them out two
    /// per row.
    /// </summary>
    void UpdateMainAttributes(EquipAttributesModel attributesModel)
    {
        attributesModel.Category = Localization.Get("RuneBasicEffectHead");
        attributesModel.Attributes.Clear();
        var effects = new List<AttrEffect>();
        for (int i = 0; i < GameInfo.UserInfo.RPos.Count; i++)
        {
            var r = GameInfo.UserInfo.RPos[i];
            if (r != null && r.Data != null && r.Data.mainAttr != null && r.Data.mainAttr.Count > 0)
            {
                effects.AddRange(r.MainEffects);
            }
        }
        // TotalEffects merges the collected list; the rows below are built from its result.
        effects = BasicHelper.TotalEffects(effects);
        var nodeModel = new EquipEffectNodeModel();
        for (int i = 0; i < effects.Count; i++)
        {
            // Even indexes start a new row in the left columns; odd indexes fill the right columns
            // of that same row. With 3 totals, row 1 holds totals 0 and 1, and row 2 holds total 2
            // with empty right columns.
            if (i % 2 == 0)
            {
                nodeModel = new EquipEffectNodeModel();
                nodeModel.Effect = BasicHelper.AttrName(effects[i], GameInfo.UserInfo, true);
                nodeModel.Value = BasicHelper.EffectValue(effects[i], false);
                nodeModel.MaxHead = string.Empty;
                nodeModel.MaxValue = string.Empty;
                attributesModel.Attributes.Add(nodeModel);
            }
            else
            {
                nodeModel.MaxHead = BasicHelper.AttrName(effects[i], GameInfo.UserInfo, true);
                nodeModel.MaxValue = BasicHelper.EffectValue(effects[i], false);
            }
        }
    }
    /// <summary>
    /// Sums the rand-table bonuses of equipped runes whose type is not 1, one row per merged
    /// effect.
    /// </summary>
    void UpdateSpecialAttributes(EquipAttributesModel attributesModel)
    {
        attributesModel.Category = Localization.Get("SmallRuneEffectHead");
        attributesModel.Attributes.Clear();
        var effects = new List<AttrEffect>();
        // 获取小石头加的属性总加成
        for (int i = 0; i < GameInfo.UserInfo.RPos.Count; i++)
        {
            var r = GameInfo.UserInfo.RPos[i];
            if (r != null && r.Data != null && r.rand!=null && r.rand.Count>0 && r.Data.type != 1)
            {
                // Only the first rand entry is used as the table key; a rune whose key is missing
                // adds nothing.
                var attrs = StaticDatar.G.m_runeRandAttr_dic.ContainsKey(r.rand[0]) ? StaticDatar.G.m_runeRandAttr_dic[r.rand[0]] : null;
                if (attrs != null)
                {
                    effects.AddRange(attrs.attr);
                }
            }
        }
        effects = BasicHelper.TotalEffects(effects);
        for (int i = 0; i < effects.Count; i++)
        {
            var nodeModel = new EquipEffectNodeModel();
            nodeModel.Effect = BasicHelper.AttrName(effects[i], GameInfo.UserInfo, true);
            nodeModel.Value = BasicHelper.EffectValue(effects[i], true);
            nodeModel.MaxHead = string.Empty;
            nodeModel.MaxValue = string.Empty;
            attributesModel.Attributes.Add(nodeModel);
        }
    }
    /// <summary>
    /// Sums the random attributes of every equipped rune and shows one row per merged effect.
    /// </summary>
    void UpdateRandomAttributes(EquipAttributesModel attributesModel)
    {
        attributesModel.Category = Localization.Get("RuneRandHead");
        attributesModel.Attributes.Clear();
        var effects = new List<AttrEffect>();
        for (int i = 0; i < GameInfo.UserInfo.RPos.Count; i++)
        {
            var r = GameInfo.UserInfo.RPos[i];
            if (r != null && r.Data != null && r.attr != null && r.attr.Count > 0)
            {
                for (int j = 0; j < r.attr.Count; j++)
                {
                    // Each attribute pair is keyed as first times 1000 plus second, so [3, 12]
                    // looks up 3012; a null pair looks up key 0.
                    int key = r.attr[j] != null ? r.attr[j][0] * 1000 + r.attr[j][1] : 0;
                    var attrs = StaticDatar.G.m_runeAttr_dic.ContainsKey(key) ? StaticDatar.G.m_runeAttr_dic[key] : null;
                    if (attrs != null)
                    {
                        effects.AddRange(attrs.attr);
                    }
                }
            }
        }
        effects = BasicHelper.TotalEffects(effects);
        for (int i = 0; i < effects.Count; i++)
        {
            var nodeModel = new EquipEffectNodeModel();
            nodeModel.Effect = BasicHelper.AttrName(effects[i], GameInfo.UserInfo, true);
            nodeModel.Value = BasicHelper.EffectValue(effects[i], true);
            nodeModel.MaxHead = string.Empty;
            nodeModel.MaxValue = string.Empty;
            attributesModel.Attributes.Add(nodeModel);
        }
    }



    /// <summary>
    /// Fills one candidate entry: its button carries the rune UID for OnPlugRune. The label is the
    /// change text when the selected slot holds a rune with ID above 0, and the plug text
    /// otherwise.
    /// </summary>
    private void GemPlugModelConvertor(ItemModel data, ItemOperateNodeModel target)
    {
        target.Hint = string.Empty;
        target.ItemModel.Initialize(data.ID, data.UID, -1, -1);
        target.BtnModel.EventArgs = data.UID;
        target.BtnModel.LabelMsg = mCurRuneInfoModel.ItemModel.ID > 0 ? mPlugBtnModel.LabelMsg : Localization.Get("GemPlugBtn");
        target.BtnModel.EventHandler = mPlugBtnModel.EventHandler;
    }

    /// <summary>
    /// Returns false only for runes whose type matches the selected slot's type, or any type when
    /// that type is negative. The rune must also not be the one already in the slot, and must pass
    /// the star filter. A rune missing from the rune list table returns true.
    /// </summary>
    private bool GemPlugModelFilter(ItemModel data)
    {
        //根据符石的数量类型 这里只显示 和当前符石同类的 如果当前没装 那么根据点击的来 而不是slot数据类型里的符石类型来筛选
        JDruneOpen pos = StaticDatar.G.m_runeOpen_dic.ContainsKey(SelectRunePos) ? StaticDatar.G.m_runeOpen_dic[SelectRunePos] : new JDruneOpen() { type = 1 };
        JDruneList rune =  StaticDatar.G.m_runeList_dic.ContainsKey(data.ID)?StaticDatar.G.m_runeList_dic[data.ID]:null;
        if (pos!=null && rune!=null)
        {
            return !((pos.type < 0 || rune.type == pos.type) && data.UID != mCurRuneInfoModel.ItemModel.UID && (mPopupSelectIndex <= 0 || mPopupSelectIndex == data.StarCount));
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Maps the popup value to a star index, for example 3Star to 3; an unknown value keeps the
    /// previous index. It then redraws so the candidate list is filtered again.
    /// </summary>
    private void OnPopupSelect()
    {
        string data = UIPopupList.current.value;
        switch (data)
        {
            case "FilterAll":
                mPopupSelectIndex = 0;
                break;
            case "1Star":
                mPopupSelectIndex = 1;
                break;
            case "2Star":
                mPopupSelectIndex = 2;
                break;
            case "3Star":
                mPopupSelectIndex = 3;
                break;
            case "4Star":
                mPopupSelectIndex = 4;
                break;
            case "5Star":
                mPopupSelectIndex = 5;
                break;
            default:
                break;
        }
        RefreshView();
    }

    /// <summary>
    /// Sorts candidates by type ascending, then star descending, then quality descending, then
    /// level descending. If either entry lacks Data, it sorts by item ID ascending instead.
    /// </summary>
    private int GemCountModelCompareMethed(ItemOperateNodeModel rune1, ItemOperateNodeModel rune2)
    {
        if (rune1.ItemModel.Data != null && rune2.ItemModel.Data != null)
        {
            JDruneList r1 = rune1.ItemModel.Data as JDruneList;
            JDruneList r2 = rune2.ItemModel.Data as JDruneList;
            if (r1.type != r2.type)
            {
                // 类型优先级比较高
                return r1.type - r2.type;
            }
            else
            {
                if (r1.star != r2.star)
                {
                    // 星级比较达到优先级
                    return r2.star - r1.star;
                }
                else
                {
                    if (rune1.ItemModel.Quality != rune2.ItemModel.Quality)
                    {
                        return rune2.ItemModel.Quality - rune1.ItemModel.Quality;
                    }
                    var r1Data = GameInfo.UserInfo.GetRuneData(rune1.ItemModel.UID);
                    var r2Data = GameInfo.UserInfo.GetRuneData(rune2.ItemModel.UID);
                    // 在星级和稀有度相同的时候比较产出的属性了，就是等级
                    return r2Data.lv - r1Data.lv;
                }
            }
        }
        else
        {
            return rune1.ItemModel.ID - rune2.ItemModel.ID;
        }
    }

    private void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(28);
    }

    /// <summary>
    /// Clicking a different unlocked slot selects it and resets the star filter to all. Clicking a
    /// locked slot or the already selected slot clears the selection.
    /// </summary>
    private void OnSlotClick(GameObject go)
    {
        RuneSlotView slotView = go.GetComponent<RuneSlotView>();
        if (!slotView.IsLocked && slotView.Pos != SelectRunePos)
        {
            // The list is rebuilt with SetListValue for the newly picked slot.
            mPlugListReposition = true;
            SelectRunePos = slotView.Pos;
            mPopupSelectIndex = 0;
            mFilter.value = "FilterAll";
            RefreshView();
        }
        else
        {
            SelectRunePos = -1;
            RefreshView();
        }
    }

    /// <summary>
    /// Reads the candidate's UID from the pooled button that was clicked and keeps it in
    /// mPlugRuneId for the response. It then asks the server to equip that rune at SelectRunePos.
    /// </summary>
    private void OnPlugRune()
    {
        BtnView btnView = UIPoolListNode.s_current as BtnView;
        mPlugRuneId = (string)btnView.Data.EventArgs;

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("ekey", mPlugRuneId);
        arg.AddParam("pos", SelectRunePos.ToString());
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RUNE_EQUIP, arg, OnPlugRuneResponse);
    }

    /// <summary>
    /// Mirrors the equip locally before syncing: the rune that was in the slot goes back into the
    /// inventory collection, and the new rune takes the slot and leaves the inventory.
    /// </summary>
    private void OnPlugRuneResponse(uint id, object msg)
    {
        JDgemPos pos = GemHelper.GetGemPosInfo(SelectRunePos);

        var r2 = GameInfo.UserInfo.GetRuneData(mPlugRuneId);

        if (GameInfo.UserInfo.RPos[SelectRunePos] != null)
        {
            var r1 = GameInfo.UserInfo.RPos[SelectRunePos];
            GameInfo.UserInfo.rune.Add(r1.key, r1);
        }
        GameInfo.UserInfo.RPos[SelectRunePos] = r2;
        GameInfo.UserInfo.rune.Remove(r2.key);
        mPlugRuneId = string.Empty;

        // The server cache in the reply is then applied through SyncUserDataAndGetResult.
        NetMsg netMsg = msg as NetMsg;

        GameInfo.SyncUserDataAndGetResult(netMsg.cache);

        // Clears the selection before redrawing, so the page returns to the overview after the
        // change.
        SelectRunePos = -1;
        RefreshView();
        SoundMgr.GetSingle().play_se("ui_gemsput", false, 0, false);
        FightValueChangeControl.ShowFightValueChange();
    }

    /// <summary>
    /// Same command as plugging, but with no ekey parameter; mPlugRuneId holds the UID of the rune
    /// being removed, taken from the unplug button's EventArgs.
    /// </summary>
    private void OnUnplugRune()
    {
        BtnView btnView = UIPoolListNode.s_current as BtnView;
        mPlugRuneId = (string)btnView.Data.EventArgs;

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("pos", SelectRunePos.ToString());
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RUNE_EQUIP, arg, OnUnplugRuneResponse);
    }

    /// <summary>
    /// Returns the removed rune to the inventory collection and empties the slot, then syncs the
    /// server cache and goes back to the overview.
    /// </summary>
    private void OnUnplugRuneResponse(uint id, object msg)
    {
        var r1 =  GameInfo.UserInfo.GetRuneData(mPlugRuneId);

        GameInfo.UserInfo.rune.Add(r1.key, r1);
        GameInfo.UserInfo.RPos[SelectRunePos] = null;
        mPlugRuneId = string.Empty;
        NetMsg netMsg = msg as NetMsg;

        GameInfo.SyncUserDataAndGetResult(netMsg.cache);

        SelectRunePos = -1;
        RefreshView();

        SoundMgr.GetSingle().play_se("ui_gemsput", false, 0, false);
        FightValueChangeControl.ShowFightValueChange();
    }

    /// <summary>
    /// Returns true when the page is open and some rune-open entry is reported empty, its level
    /// requirement is met, and the inventory holds at least one rune of that entry's type (1 or 2).
    /// </summary>
    public static bool ShowNotification()
    {

        JDSystemOpen info = GameInfo.PageRightDic.GetElement("RunePlugPage");
        if (!BasicHelper.IsOpen(info)) return false;
        bool flag = false;
        int count_2 = 0;
        int count_1 = 0;
        // Counts inventory runes by type; types other than 1 and 2 are not counted.
        for (int i = 0; i < GameInfo.UserInfo.rune.Count;i++ )
        {
            var temp = GameInfo.UserInfo.rune.ElementAt(i).Value;
            if (temp.Data!=null)
            {
                var type = temp.Data.type;
                if (type == 1)
                {
                    count_1 += 1;
                }
                else if (type == 2)
                {
                    count_2 += 1;
                }
            }
        }


        for (int i = 0; i < StaticDatar.G.m_runeOpen_list.Count;i++ )
        {
            JDruneOpen info1 = StaticDatar.G.m_runeOpen_list[i];
            // An entry counts only when the data GetRuneData returns for its id reports IsEmpty.
            var info2 = GameInfo.UserInfo.GetRuneData(info1.id);
            bool v = !info2.IsEmpty;
            if (info1!=null && !v)
            {
                var type = info1.type;
                if (info1.lv <=GameInfo.UserInfo.Level)
                {
                    // The first entry whose type has a matching inventory rune ends the scan.
                    if (type == 1 && count_1 > 0 || type == 2 && count_2 > 0)
                    {
                        flag = true;
                        break;
                    }
                }
            }
        }


        return flag;
    }
}
