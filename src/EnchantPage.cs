/*
 * Drives an enchanting screen for one armor part at a time, with ten slot nodes showing that
 * part's star levels, five ring nodes showing the enchant level table, gold and diamond cost
 * units, and a paged row of part buttons. Awake wires the UI and builds one part model per armor
 * part entry. RefreshView then rebuilds every widget from StaticDatar tables, EnchantHelpr and the
 * fields mArmorPartPos, mStartIndex and mAddNum. An enchant goes through RequestEnchant,
 * OnRequestEnchant and OnResult, which picks the slot the animation targets and updates local
 * resources. The EnchantRefresh and EnchantEnd events later redraw the page and refund part of a
 * failed diamond enchant.
 */
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using ResourceLoad;
using UnityEngine;

public class EnchantPage : View
{
    /// <summary>
    /// Animation played after each server result; OnResult sets its source and destination indexes
    /// before calling Play.
    /// </summary>
    [UIComponent("EnchantPage", UIComponentAttribute.E_KeyType.Name)] private EnchantAnimation mEnchantEffectAnim;

    [UIComponent("Slot1", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSlot1;

    [UIComponent("Slot2", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSlot2;

    [UIComponent("Slot3", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSlot3;

    [UIComponent("Slot4", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSlot4;

    [UIComponent("Slot5", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSlot5;

    [UIComponent("Slot6", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSlot6;

    [UIComponent("Slot7", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSlot7;

    [UIComponent("Slot8", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSlot8;

    [UIComponent("Slot9", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSlot9;

    [UIComponent("Slot10", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSlot10;

    [UIComponent("Spell1", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSpell1;

    [UIComponent("Spell2", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSpell2;

    [UIComponent("Spell3", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSpell3;

    [UIComponent("Spell4", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSpell4;

    [UIComponent("Spell5", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mSpell5;

    [UIComponent("PartSprite", UIComponentAttribute.E_KeyType.Name)]
    private UISprite mPartSprite;

    [UIComponent("LeftButton", UIComponentAttribute.E_KeyType.Name)]
    private UIButton mLeftButton;

    [UIComponent("RightButton", UIComponentAttribute.E_KeyType.Name)]
    private UIButton mRightButton;

    [UIComponent("GemPartNode", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mGemPartNodeObject;

    [UIComponent("ScrollView", UIComponentAttribute.E_KeyType.Name)]
    private UINodeList mArmorPartTypePoolList;

    /// <summary>
    /// Holds the ten slot GameObjects in order Slot1 to Slot10; mSlotList holds the EnchantNode
    /// found under each one at the same index.
    /// </summary>
    private List<GameObject> mSlotObjList = new List<GameObject>();
    private List<EnchantNode> mSlotList = new List<EnchantNode>();
    /// <summary>
    /// Holds the five ring GameObjects; mSpellList holds their EnchantNode children, so RefreshView
    /// shows at most five enchant level entries.
    /// </summary>
    private List<GameObject> mSpellObjList = new List<GameObject>();
    private List<EnchantNode> mSpellList = new List<EnchantNode>();
    private SelectableContainer mArmorPartTypeSelector;

    [UIComponent("ValueLabel", UIComponentAttribute.E_KeyType.Name)]
    private UILabel mEffectLabel;

    [UIComponent("GoldCostUnit", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mGoldCostUnitObj;

    private ResourceCostUnit mGoldCostUnit;

    [UIComponent("GoldEnchantButton", UIComponentAttribute.E_KeyType.Name)]
    private BtnView mGoldEnchantButton;

    [UIComponent("DiamondCostUnit", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mDiamondCostUnitObj;

    private ResourceCostUnit mDiamondCostUnit;

    [UIComponent("DiamondEnchantButton", UIComponentAttribute.E_KeyType.Name)]
    private BtnView mDiamondEnchantButton;

    [UIComponent("GuideBtn", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mGuideBtnObj;

    [UIComponent("Line", UIComponentAttribute.E_KeyType.Name)]
    private CenterizedWidgetContainer mLine;
    
    [UIComponent("Label1", UIComponentAttribute.E_KeyType.Name)] private UILabel m_bar_label1;
    [UIComponent("Label2", UIComponentAttribute.E_KeyType.Name)] private UILabel m_bar_label2;
    [UIComponent("bar", UIComponentAttribute.E_KeyType.Name)] private GameObject m_bar_go;
    Color  m_bar_normal_color = Color.white;
    /// <summary>
    /// mAddNum is the enchant multiplier, toggled between 1 and 10 by FastNumB. Every displayed
    /// price, the confirmation text, the local deduction and the refund scale with it.
    /// </summary>
    Color  m_bar_dis_color    = Utility.GetColorFrom255(48, 110, 132, 255);

	[UIComponent("SwitchButton", UIComponentAttribute.E_KeyType.Name)] private UIButton mSwitchButton;
    Vector3 m_bar_pos1 = Vector3.zero;
    Vector3 m_bar_pos2 = Vector3.right * 50;
    int mAddNum = 1;

    [UIComponent("EquipPos", UIComponentAttribute.E_KeyType.Name)] private GameObject mEquipPos;

    /// <summary>
    /// Sprite names keyed by mArmorPartPos. Only keys 0 to 9 exist, so the current part position
    /// must stay in that range for RefreshView to find an icon.
    /// </summary>
    Dictionary<int, string> mPartIconMap = new Dictionary<int, string>() {
        {0, "000"},
        {1, "001"},
        {2, "002"},
        {3, "003"},
        {4, "004"},
        {5, "005"},
        {6, "006"},
        {7, "007"},
        {8, "008"},
        {9, "009"},
    };

    ResourceCostModel mGoldCostUnitModel = new ResourceCostModel();
    BtnModel mGoldEnchantButtonModel = new BtnModel();
    ResourceCostModel mDiamondCostUnitModel = new ResourceCostModel();
    BtnModel mDiamondEnchantButtonModel = new BtnModel();

    [UIComponent("LeftNotification", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mLeftNotification;

    [UIComponent("RightNotification", UIComponentAttribute.E_KeyType.Name)]
    private GameObject mRightNotification;

    [UIComponent("HintPos", UIComponentAttribute.E_KeyType.Name)] private Transform mHintPos;

    /// <summary>
    /// mStartIndex is the model index shown in the first visible part button. mEndIndex is the
    /// highest page start allowed; RefreshView computes it.
    /// </summary>
    private int mStartIndex;
    private int mEndIndex;

    /// <summary>
    /// Number of part buttons shown per page. RefreshView indexes mArmorPartTypePoolList.ViewList
    /// from 0 to this value minus one, so the pool needs at least this many views.
    /// </summary>
    private int mVisibleCount = 4;

    private List<GemPartNodeModel> mArmorPartModelList = new List<GemPartNodeModel>();

    /// <summary>
    /// Grown lazily by RefreshView and reused between refreshes. OnResult reads the slot levels
    /// from here to choose the animation target.
    /// </summary>
    private List<EnchantNodeModel> mSlotModelList = new List<EnchantNodeModel>();
    private List<EnchantNodeModel> mRingModelList = new List<EnchantNodeModel>();

    /// <summary>
    /// Id of the selected armor part. It also serves as the key into mPartIconMap,
    /// m_enchantBase_dic and EnchantHelpr, and as the "pos" parameter sent to the server.
    /// </summary>
    private int mArmorPartPos;

    private JDenchantBase mCostInfo;

    /// <summary>
    /// mIsDiamond is set per request, and mIsFail is set by OnResult. SyncAndReturnHint reads both
    /// to decide whether a refund is due.
    /// </summary>
    private bool mIsDiamond;
    private bool mIsFail;

    private EnchantMsg mEnchantMsg;


    private void Awake()
    {
        // Loads cost data for key 0 up front, so the TopBar callback below can read cost ids
        // before the first RefreshView swaps in the selected part's entry.
        mCostInfo = StaticDatar.G.m_enchantBase_dic.GetElement(0);
        UIComponentAttribute.InitComponents(gameObject, this);
        Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components);
        Single<UIHandler>.Instance.AddControl("EnchantPage", "TopBar", 4,
            delegate(GameObject go)
            {
                TopBar topBar = go.GetComponent<TopBar>();
                topBar.SetResourceType(new int[] {mCostInfo.cost[1].id, mCostInfo.cost[0].id});
            });

        mSlotObjList.Add(mSlot1);
        mSlotObjList.Add(mSlot2);
        mSlotObjList.Add(mSlot3);
        mSlotObjList.Add(mSlot4);
        mSlotObjList.Add(mSlot5);
        mSlotObjList.Add(mSlot6);
        mSlotObjList.Add(mSlot7);
        mSlotObjList.Add(mSlot8);
        mSlotObjList.Add(mSlot9);
        mSlotObjList.Add(mSlot10);

        // Each slot object must contain a child named EnchantSmallNode. AddMissingComponent reuses
        // an existing EnchantNode on it or adds one.
        for (int i = 0; i < mSlotObjList.Count; i++)
        {
            GameObject slotUnit = mSlotObjList[i].transform.FindChild("EnchantSmallNode").gameObject;
            mSlotList.Add(NGUITools.AddMissingComponent<EnchantNode>(slotUnit));
        }

        mSpellObjList.Add(mSpell1);
        mSpellObjList.Add(mSpell2);
        mSpellObjList.Add(mSpell3);
        mSpellObjList.Add(mSpell4);
        mSpellObjList.Add(mSpell5);

        for (int i = 0; i < mSpellObjList.Count; i++)
        {
            GameObject spellUnit = mSpellObjList[i].transform.FindChild("EnchantNode").gameObject;
            mSpellList.Add(NGUITools.AddMissingComponent<EnchantNode>(spellUnit));
        }

        mGoldCostUnit = mGoldCostUnitObj.AddComponent<ResourceCostUnit>();
        mDiamondCostUnit = mDiamondCostUnitObj.AddComponent<ResourceCostUnit>();


        mGoldEnchantButtonModel.LabelMsg = Localization.Get("EnchantGold");
        mGoldEnchantButtonModel.EventHandler = new EventDelegate(OnGoldEnchant);
        mDiamondEnchantButtonModel.LabelMsg = Localization.Get("EnchantDiamond");
        mDiamondEnchantButtonModel.EventHandler = new EventDelegate(OnDiamondEnchant);


        // Builds one selectable model per armor part entry. A part whose enchant base requires a
        // higher level than the user's gets that level as text in LockedLevel; ArmorPartSelect
        // treats a non-empty LockedLevel as locked.
        for (int i = 0; i < StaticDatar.G.m_armorPart_list.Count; i++)
        {
            GemPartNodeModel model = new GemPartNodeModel();
            model.ID = StaticDatar.G.m_armorPart_list[i].id;
            model.IsSelected = false;
            model.ArmorPartIcon = StaticDatar.G.m_armorPart_list[i].icon;
            model.ArmorPartName = StaticDatar.G.m_armorPart_list[i].desc;
            model.ShowNew = false;
            var jdenchantBase = StaticDatar.G.m_enchantBase_dic.ContainsKey(model.ID) ? StaticDatar.G.m_enchantBase_dic[model.ID] : new JDenchantBase();
            
            
            if (jdenchantBase != null)
            {
                int lv = jdenchantBase.lv;

                if (GameInfo.UserInfo.Level < lv)
                {
                    model.LockedLevel = lv.ToString();
                }
                else
                {
                    model.LockedLevel = string.Empty;
                }
                mArmorPartModelList.Add(model);
            }
        }
        mArmorPartPos = 0;
        mArmorPartTypeSelector = mArmorPartTypePoolList.gameObject.GetComponent<SelectableContainer>();
        mArmorPartTypeSelector.SelectCallback = ArmorPartSelect;

        EventDelegate.Set(mLeftButton.onClick, OnPrev);
        EventDelegate.Set(mRightButton.onClick, OnNext);
        EventDelegate.Set(mSwitchButton.onClick, FastNumB);

        UIEventListener.Get(mGuideBtnObj).onClick = OnGuide;

        // These two listeners are removed in OnDestroy. The names must stay identical in both
        // places.
        Single<EventManager>.Instance.AddListener("EnchantRefresh", EnchantRefresh);
        Single<EventManager>.Instance.AddListener("EnchantEnd", SyncAndReturnHint);
    }

    public override void RefreshView()
    {
        mPartSprite.spriteName = mPartIconMap[mArmorPartPos];

        // isFull stays true only if every slot has reached EnchantHelpr.MaxEncahntLevel; both
        // enchant buttons are disabled in that case.
        bool isFull = true;
        List<int> enchantLevelList = EnchantHelpr.GetEnchantLevel(mArmorPartPos);
        for (int i = 0; i < mSlotList.Count; i++)
        {
            if (mSlotModelList.Count <= i)
            {
                mSlotModelList.Add(new EnchantNodeModel());
            }
            mSlotModelList[i].Level = 0; // 不足星级默认为0
            if (enchantLevelList.Count > i)
            {
                mSlotModelList[i].Level = enchantLevelList[i];
            }
            mSlotList[i].Initialize(mSlotModelList[i]);
            if (mSlotModelList[i].Level < EnchantHelpr.MaxEncahntLevel)
            {
                isFull = false;
            }
        }
        mEffectLabel.text = EnchantHelpr.GetEnchantEffect(mArmorPartPos) + "%";
        mLine.Reposition();

        // Shows ring levels from the enchant level table's ids. The loop stops at the table's end
        // or after the fifth ring, whichever comes first.
        for (int i = 0; i < StaticDatar.G.m_enchantLv_list.Count; i++)
        {
            if (i >= mSpellList.Count)
            {
                break;
            }
            if (mRingModelList.Count <= i)
            {
                mRingModelList.Add(new EnchantNodeModel());
            }
            mRingModelList[i].Level = StaticDatar.G.m_enchantLv_list[i].id;
            mSpellList[i].Initialize(mRingModelList[i]);
        }
        // Cost entries are read by position: index 0 feeds the gold unit and index 1 the diamond
        // unit. Example: cost[0].num 200 with mAddNum 10 gives a shown price of 2000.
        mCostInfo = StaticDatar.G.m_enchantBase_dic.GetElement(mArmorPartPos);
        mGoldCostUnitModel.HeadMsg = string.Empty;
        mGoldCostUnitModel.Price = mCostInfo.cost[0].num * mAddNum;
        mGoldCostUnitModel.ResourceId = mCostInfo.cost[0].id;
        mGoldCostUnit.Initialize(mGoldCostUnitModel);
        mDiamondCostUnitModel.HeadMsg = string.Empty;
        mDiamondCostUnitModel.Price = mCostInfo.cost[1].num * mAddNum;
        mDiamondCostUnitModel.ResourceId = mCostInfo.cost[1].id;
        mDiamondCostUnit.Initialize(mDiamondCostUnitModel);
        mGoldEnchantButtonModel.IsEnabled = mGoldCostUnitModel.IsEnough && !isFull;
        mGoldEnchantButton.Initialize(mGoldEnchantButtonModel);
        mDiamondEnchantButtonModel.IsEnabled = mDiamondCostUnitModel.IsEnough && !isFull;
        mDiamondEnchantButton.Initialize(mDiamondEnchantButtonModel);

        // Recomputes the lock text on every refresh, so parts unlock here once the user's level
        // reaches the required lv.
        for (int i = 0; i < mArmorPartModelList.Count; i++)
        {
            var model = mArmorPartModelList[i];
            var jdenchantBase = StaticDatar.G.m_enchantBase_dic.ContainsKey(model.ID) ? StaticDatar.G.m_enchantBase_dic[model.ID] : new JDenchantBase();

            if (jdenchantBase != null)
            {
                int lv = jdenchantBase.lv;

                if (GameInfo.UserInfo.Level < lv)
                {
                    model.LockedLevel = lv.ToString();
                }
                else
                {
                    model.LockedLevel = string.Empty;
                }
            }
        }

        for (int i = 0; i < mArmorPartModelList.Count; i++)
        {
            // A part is selected when its ID equals mArmorPartPos, so part IDs and positions share
            // one numbering.
            mArmorPartModelList[i].IsSelected = mArmorPartModelList[i].ID == mArmorPartPos;
            mArmorPartModelList[i].ShowNew = EnchantHelpr.ArmorShowNotification(mArmorPartModelList[i].ID);
        }

        if (mArmorPartModelList.Count < mVisibleCount)
        {
            mStartIndex = 0;
        }

        // Fills the visible page from mStartIndex. Slots beyond the last model are hidden instead
        // of reinitialized.
        for (int i = 0; i < mVisibleCount; i++)
        {
            int index = mStartIndex + i;

            if (index < mArmorPartModelList.Count)
            {
                mArmorPartTypePoolList.ViewList[i].gameObject.SetActive(true);
                mArmorPartTypePoolList.ViewList[i].Initialize(mArmorPartModelList[index]);
            }
            else
            {
                mArmorPartTypePoolList.ViewList[i].gameObject.SetActive(false);
            }
        }
        // Rounds the last model index down to a page start. Example: 10 parts with 4 per page
        // gives floor(9/4)*4 = 8, so pages start at 0, 4 and 8; with 0 parts it gives 0.
        mEndIndex = Mathf.FloorToInt(Mathf.Max(0, mArmorPartModelList.Count - 1) / ((float) mVisibleCount)) * mVisibleCount;
        mArmorPartTypeSelector.SelecableList = mArmorPartModelList;
        // The arrows appear only when there are more parts than one page holds, and each is hidden
        // at its end of the range.
        mLeftButton.gameObject.SetActive(mArmorPartModelList.Count > mVisibleCount && mStartIndex > 0);
        mRightButton.gameObject.SetActive(mArmorPartModelList.Count > mVisibleCount && mStartIndex < mEndIndex);

        bool isShowLeftNotification = false;
        bool isShowRightNotification = false;
        // Sets the left marker if a part with a notification sits before the visible page, and the
        // right marker if one sits after the last visible index, mStartIndex + mVisibleCount - 1.
        for (int i = 0; i < mArmorPartModelList.Count; i++)
        {
            if (i < mStartIndex && EnchantHelpr.ArmorShowNotification(mArmorPartModelList[i].ID))
            {
                isShowLeftNotification = true;
            }
            else if (i > mStartIndex + mVisibleCount - 1 && EnchantHelpr.ArmorShowNotification(mArmorPartModelList[i].ID))
            {
                isShowRightNotification = true;
            }
        }
        mLeftNotification.SetActive(isShowLeftNotification);
        mRightNotification.SetActive(isShowRightNotification);
        mSwitchButton.gameObject.SetActive(false);
    }

    private void OnGoldEnchant()
    {
        RequestEnchant(false);
    }
    private void OnDiamondEnchant()
    {
        RequestEnchant(true);
    }
    /// <summary>
    /// Stores the currency choice for OnResult and SyncAndReturnHint. The diamond path first shows
    /// a check dialog whose text includes the multiplied diamond price and sends the request only
    /// from its callback; the gold path sends at once.
    /// </summary>
    private void RequestEnchant(bool isDiamond)
    {
        mIsDiamond = isDiamond;
        if (isDiamond)
        {
            UserCheckControl.Check(Localization.Get("useDiamodEnchant", Utility.YellowColor((mCostInfo.cost[1].num * mAddNum).ToString())), "EnchantCheck" + Utility.UIDTag, delegate()
                {
                    OnRequestEnchant();
                });
        }
        else
        {
            OnRequestEnchant();
        }
    }

    /// <summary>
    /// Sends the session cookie, the selected part position, and "1" for diamond or "0" for gold;
    /// OnResult handles the reply.
    /// </summary>
    private void OnRequestEnchant()
    {
        NetworkArgument argument = new NetworkArgument();
        argument.AddParam("$id", GameInfo.Cookie);
        argument.AddParam("pos", mArmorPartPos.ToString());
        argument.AddParam("zb", mIsDiamond ? "1" : "0");
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ENCHANT, argument, OnResult);
    }

    /// <summary>
    /// Applies a server enchant result. The returned rand value becomes a zero-based animation
    /// source index and decides which slot, if any, gains.
    /// </summary>
    private void OnResult(uint id, object msg)
    {

        mEnchantMsg = msg as EnchantMsg;

        mEnchantEffectAnim.SourceIndex = mEnchantMsg.data.rand - 1;
        mIsFail = true;
        int minIndex = -1;
        int minLevel = int.MaxValue;
        // Looks for the slot with the lowest level that is still below rand; on equal levels the
        // earlier slot wins because the comparison is strict. Example: levels [2,1,3,1] with rand
        // 3 targets index 1. If every slot level is at least rand, mIsFail stays true.
        for (int i = 0; i < mSlotModelList.Count; i++)
        {
            if (mEnchantMsg.data.rand > mSlotModelList[i].Level && mSlotModelList[i].Level < minLevel)
            {
                mIsFail = false;
                minIndex = i;
                minLevel = mSlotModelList[i].Level;
            }
        }
        mEnchantEffectAnim.DestinationIndex = mIsFail ? -1 : minIndex;
        mEnchantEffectAnim.IsNormal = !mIsDiamond;


        GameInfo.UserInfo.enchant = mEnchantMsg.data.enchant;
        GameInfo.UserInfo.Update(mEnchantMsg.cache);

        // Deducts the price currently shown on the chosen unit, including mAddNum, from the local
        // resource count instead of waiting for a full sync.
        ResourceCostModel costModel = mIsDiamond ? mDiamondCostUnitModel : mGoldCostUnitModel;
        int resourceId = costModel.ResourceId;
        int count = costModel.Price;
        GameInfo.UserInfo.SubInfoCount(resourceId, count);
        Single<EventManager>.Instance.SendEvent("UserInfoChanged");
        mEnchantEffectAnim.Play();
        // Both buttons stay disabled until RefreshView runs again, for example on the
        // EnchantRefresh event.
        mGoldEnchantButtonModel.IsEnabled = false;
        mGoldEnchantButton.Initialize(mGoldEnchantButtonModel);
        mDiamondEnchantButtonModel.IsEnabled = false;
        mDiamondEnchantButton.Initialize(mDiamondEnchantButtonModel);

    }



    /// <summary>
    /// Moves forward one page, clamped at mEndIndex; OnPrev clamps at 0. RefreshView then redraws
    /// the buttons and arrows.
    /// </summary>
    private void OnNext()
    {
        mStartIndex = Mathf.Min(mEndIndex, mStartIndex + mVisibleCount);
        RefreshView();
    }

    private void OnPrev()
    {
        mStartIndex = Mathf.Max(0, mStartIndex - mVisibleCount);
        RefreshView();
    }


    /// <summary>
    /// Ignores locked parts and reselection of the current part. A switch that lands on a part with
    /// a notification first calls UpdateLastUnlockLevel.
    /// </summary>
    private void ArmorPartSelect(object data)
    {
        GemPartNodeModel model = data as GemPartNodeModel;
        if (!string.IsNullOrEmpty(model.LockedLevel))
        {
            return;
        }
        if (model.ID != mArmorPartPos)
        {
            mArmorPartPos = model.ID;
            if (EnchantHelpr.ArmorShowNotification(model.ID))
            {
                EnchantHelpr.UpdateLastUnlockLevel();
            }
            RefreshView();
        }
    }

    private void OnGuide(GameObject go)
    {
        GuidePage.ShowGuide(GuideID.E_Enchant);
    }
    
    /// <summary>
    /// Toggles the multiplier between 1 and 10, slides the bar over 0.3 seconds between its two
    /// local positions, and swaps which label uses the dimmed color. It then refreshes so the
    /// prices update.
    /// </summary>
    public void FastNumB()
    {
        if (mAddNum == 1)
        {
            mAddNum = 10;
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
       
        RefreshView();
    }

    /// <summary>
    /// Reads mEnchantMsg.cache, so it relies on OnResult having stored a result before this event
    /// arrives.
    /// </summary>
    private void EnchantRefresh()
    {
        if (mEnchantMsg.cache.achieve != null)
        {
            Single<AchievementData>.Instance.CheckGetNewAchieve(true);
        }
        FightValueChangeControl.ShowFightValueChange();
        RefreshView();
    }

    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("EnchantRefresh", EnchantRefresh);
        Single<EventManager>.Instance.RemoveListener("EnchantEnd", SyncAndReturnHint);
    }

    public override void CloseView()
    {
        EnchantHelpr.UpdateLastUnlockLevel();
    }

    /// <summary>
    /// Static check usable without an open page: false while the enchant page is not open,
    /// otherwise true as soon as any armor part reports a notification.
    /// </summary>
    public static bool ShowNotification()
    {
        JDSystemOpen page = GameInfo.PageRightDic.GetElement("EnchantPage");
        if (!BasicHelper.IsOpen(page))
        {
            return false;
        }
        bool isShow = false;
        for (int i = 0; i < StaticDatar.G.m_armorPart_list.Count; i++)
        {
            int armorPartId = StaticDatar.G.m_armorPart_list[i].id;
            if (EnchantHelpr.ArmorShowNotification(armorPartId))
            {
                isShow = true;
                break;
            }
        }

        return isShow;
    }

	/// <summary>
	/// Refunds only after a failed diamond enchant. The refund is floor(price × ret × 0.01), with
	/// ret as a percentage; for example, price 100 and ret 30 return 30. The popup loads
	/// asynchronously, while the resource is added locally right away.
	/// </summary>
	public void SyncAndReturnHint()
    {
        if (!mIsFail || !mIsDiamond)
        {
            return;
        }

        int returnPrice =  Mathf.FloorToInt(mDiamondCostUnitModel.Price * mCostInfo.cost[1].ret * 0.01f);

        Single<ResourceHandler>.Instance.LoadRes("Prefabs/CustomUI/ResourcePopView", delegate(Object prefab)
        {
            GameObject go = Single<UIHandler>.Instance.Instantiate(prefab, mHintPos);
            go.GetComponent<View>().SetDepth(1000);
            ResourcePopView unit = go.GetComponent<ResourcePopView>();

            unit.transform.parent = mHintPos;
            unit.transform.localPosition = Vector3.zero;
            unit.transform.localScale = Vector3.one;
            unit.SetInfo(Localization.Get("EnchantReturn") + returnPrice, mDiamondCostUnitModel.ResourceId.ToString());
        });


        GameInfo.UserInfo.AddInfoCount(mDiamondCostUnitModel.ResourceId, returnPrice);
        Single<EventManager>.Instance.SendEvent("UserInfoChanged");
    }
}

/// <summary>
/// Row data for an equipment list. Hint and Hint2 feed two labels, and a non-empty Hint2 also turns
/// on the row's dot marker.
/// </summary>
public class EquipEnhanceNodeModel : SelectableModel
{
    public ItemModel EquipModel = new ItemModel();
    public EquipData EquipData = new EquipData();
    public RuneData RuneData = new RuneData();

    public string Hint = string.Empty;
    public string Hint2 = string.Empty;
}
