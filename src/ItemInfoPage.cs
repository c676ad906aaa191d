/*
 * Shows the details of one item or item group and the actions available on it. All of its state
 * comes from an '&'-separated argument string that the UI handler stores for this page.
 * RefreshView parses that string each time it runs, then fills either the info view or the
 * gift-pack list, sets up the sell, use and combine buttons, and positions the sources panel or
 * the combine unit. Button handlers and event listeners change the view by adding or removing
 * "&showSources" or "&showCombine" in the stored argument and then refreshing. A stack of item ids
 * tracks the combine views opened from one another and is cleared when the page closes.
 */
using UnityEngine;
using System.Linq;
using GameCore;
using System.Collections.Generic;
using ResourceLoad;


public class ItemInfoPage : View
{
    public override bool FullScreen { get { return false; } }

    [UIComponent("ItemOffset")]
    public GameObject mItemObject;

    [UIComponent("ItemInfoView")]
    public GameObject mItemInfoViewObj;
    /// <summary>
    /// Added to the info view object at runtime in Awake, so it does not exist before Awake runs.
    /// </summary>
    ItemInfoView mItemInfoView;

    [UIComponent("GiftpackOffset")]
    public GameObject mGiftpackObject;
    ItemListView mItemListView;

    [UIComponent("ButtonLayout2")]
    public GameObject ButtonLayout2;
    [UIComponent("UpperButton")]
    public BtnView UpperButton1;
    [UIComponent("LowerButton")]
    public BtnView LowerButton1;
    BtnModel mUseItemModel;
    BtnModel mSellItemModel;
    /// <summary>
    /// Kept so that RefreshView can put the normal use handler back after a craftable or gem item
    /// has replaced it with a combine delegate.
    /// </summary>
    EventDelegate mUseBtnDelegate;

    [UIComponent("BtnGrid")]
    public UIGrid mBtnGrid;

    [UIComponent("NoSourceHintLabel")]
    public GameObject mNoSourceHintLabelObj;
    [UIComponent("SourceItemList")]
    public UIPoolList mSourceItemPoolList;
    [UIComponent("SourceItemNode")]
    public GameObject mSourceItemNodeObj;
    [UIComponent("LeftPos")]
    public Transform mLeftPos;
    [UIComponent("CenterPos")]
    public Transform mCenterPos;
    [UIComponent("RightPos")]
    public Transform mRightPos;
    [UIComponent("SourceOffset")]
    public Transform mSourceOffset;
    [UIComponent("CloseButton")]
    public UIButton mCloseButton;
    [UIComponent("SourceBtn")]
    public UIButton mSourceBtn;
    [UIComponent("SourceLabel")]
    public UILabel mSourceLabel;

    [UIComponent("ResourceCostUnit")]
    public GameObject mResourceCostUnitObj;
    public ResourceCostUnit mResourceCostUnit;
    /// <summary>
    /// Filled in RefreshView from the item's useSubItem and useSubNum; OnUse and CheckCanUse read
    /// its Price, so they depend on RefreshView having run first.
    /// </summary>
    ResourceCostModel mCostModel = new ResourceCostModel();

    [UIComponent("LvLimitLabel")]
    public UILabel mLvLimitLabel;
    [UIComponent("LvLabel")]
    public UILabel mLvLabel;
    [UIComponent("LvLimit")]
    public GameObject mLvLimitObj;
    JDitem mItemInfo;
    /// <summary>
    /// Set only when the argument has a sixth field, otherwise it keeps its previous value; an id
    /// that is not in UserInfoMap falls back to GameInfo.UserInfo.
    /// </summary>
    string mUID = string.Empty;
    UserData UserInfo { get { return GameInfo.UserInfoMap.ContainsKey(mUID) ? GameInfo.UserInfoMap[mUID] : GameInfo.UserInfo; } }
    
    /// <summary>
    /// Subclasses set this before base.Awake, because Awake builds the "ShowCombineInfo" event name
    /// from it and every GetPageInfo lookup uses it.
    /// </summary>
    public string PageName = "ItemInfoPage";
    ItemModel mItemData = new ItemModel();
    ItemInfoModel mInfo = new ItemInfoModel();

    /// <summary>
    /// Level labels use this color when the user's level allows use and red otherwise.
    /// </summary>
    Color mAttrColor = new Color(0.4823f, 0.6313f, 0.7137f);

    List<SourceItemNodeModel> mSourceList = new List<SourceItemNodeModel>();
    List<FunctionEntrance> mItemSourceList = new List<FunctionEntrance>();

    protected virtual void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // A zero duration makes the source button switch its state colors at once, without
        // tweening.
        mSourceBtn.duration = 0f;

        // init ItemInfoView
        mItemInfoView = mItemInfoViewObj.AddComponent<ItemInfoView>();

        // init ItemListView
        mItemListView = mGiftpackObject.AddComponent<ItemListView>();
        mItemInfoView.ItemView.CountLabel.enabled = true;

        // init ResourceCostUnit
        mResourceCostUnit = mResourceCostUnitObj.AddComponent<ResourceCostUnit>();

        // init use item btn Model
        mUseItemModel = new BtnModel();
        mUseItemModel.SpriteName = "common_button_h";
        mUseItemModel.LabelMsg = Localization.Get("Use");
        mUseBtnDelegate = new EventDelegate(OnUse);
        mUseItemModel.EventHandler = mUseBtnDelegate;

        // init sell item btn Model
        mSellItemModel = new BtnModel();
        mSellItemModel.SpriteName = "common_button_h2";
        mSellItemModel.LabelMsg = Localization.Get("Sell");
        mSellItemModel.EventHandler = new EventDelegate(OnSell);

        // init source node
        mSourceItemNodeObj.AddComponent<SourceItemNode>();
        mSourceItemNodeObj.SetActive(false);
        EventDelegate.Set(mCloseButton.onClick, OnSourceClose);
        EventDelegate.Set(mSourceBtn.onClick, OnShowSource);

        // Both listeners are removed in OnDestroy, using the same event names.
        Single<EventManager>.Instance.AddListener<GameObject>("ItemCombineUnitClose", new System.Action<GameObject>(CloseItemCombine));
        Single<EventManager>.Instance.AddListener<int>("ShowCombineInfo" + PageName, new System.Action<int>(OnCombineInfo));
    }

    /// <summary>
    /// With more than one unit it opens SellPage in sell mode starting at a count of 1 and drops
    /// this page from the stack. With one unit or fewer it asks to sell the whole count at once,
    /// with no confirmation.
    /// </summary>
    void OnSell()
    {
        if (mItemData.Count > 1)
        {
            Single<UIHandler>.Instance.ShowPage("SellPage", (GameObject go) =>
            {
                Single<UIHandler>.Instance.RemovePageInStack(PageName);
                var page = go.GetComponent<SellPage>();
                page.Mode = SellPageModeType.Sell;
                page.SellCount = 1;
                page.Data = mItemData;
                page.RefreshView();
            });
        }
        else
        {
            Single<InventoryController>.Instance.RequestSellItem(mItemData.ID, mItemData.Count);
        }
    }

    /// <summary>
    /// If more than one unit can be used, it opens SellPage in use mode. Otherwise it uses one
    /// unit, after a confirm dialog when the item has a resource cost. Each path is gated by
    /// CheckCanUse.
    /// </summary>
    void OnUse()
    {
        if (BasicHelper.MaxUseCount(mItemInfo, mItemData.Count) > 1)
        {
            if (CheckCanUse())
            {
                Single<UIHandler>.Instance.ShowPage("SellPage", (GameObject go) =>
                {
                    Single<UIHandler>.Instance.RemovePageInStack(PageName);
                    var page = go.GetComponent<SellPage>();
                    page.Mode = SellPageModeType.Use;
                    page.SellCount = 1;
                    page.Data = mItemData;
                    page.RefreshView();
                });
            }
        }
        else
        {
            if (CheckCanUse())
            {
                // add confirm page
                if (mCostModel.Price > 0)
                {
                    var price = mCostModel.Price;
                    var resourceId = mCostModel.ResourceId;
                    var msg = Localization.Get("OpenTreasureBox");
                    // The dialog content is '&'-joined as text 4181, resource id, price, message;
                    // for example, resource 5 and price 20 give "<text>&5&20&<msg>".
                    var content = string.Format("{3}&{0}&{1}&{2}", resourceId, price, msg, Localization.Get(4181));
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, content, (string btnMsg) =>
                    {
                        // Only the "confirm" reply sends the request; any other reply does
                        // nothing.
                        if (btnMsg == "confirm")
                        {
                            Single<InventoryController>.Instance.RequestUseItem(mItemData.ID, 1);
                        }
                    });
                }
                else
                {
                    Single<InventoryController>.Instance.RequestUseItem(mItemData.ID, 1);
                }
            }
        }
    }

    /// <summary>
    /// Checks the minimum level, then the maximum level, then the resource cost, and stops at the
    /// first check that fails. When mItemInfo is null it returns true. For example, with useMinLv
    /// 10, useMaxLv 30 and level 35, the maximum-level hint is shown and false is returned.
    /// </summary>
    bool CheckCanUse()
    {
        if (mItemInfo != null)
        {
            if (!GameInfo.CheckResourceWithoutDialog(CostResourceType.Level, mItemInfo.useMinLv))
            {
                Single<UIHandler>.Instance.ShowPopView(Localization.Get("OpenTreasureBoxLvMinLimitHint", mItemInfo.useMinLv), -1f);
                return false;
            }
            // A useMaxLv of 0 or less means there is no upper level bound.
            if (mItemInfo.useMaxLv > 0 && UserInfo.Level > mItemInfo.useMaxLv)
            {
                Single<UIHandler>.Instance.ShowPopView(Localization.Get("OpenTreasureBoxLvMaxLimitHint", mItemInfo.useMaxLv), -1f);
                return false;
            }
            if (mCostModel.Price > 0)
            {
                if (!GameInfo.CheckResource(mCostModel.ResourceId, mCostModel.Price))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// True when the item id has a recipe in the item make table; false when mItemData is null.
    /// </summary>
    bool CanCombine
    {
        get
        {
            if (mItemData != null)
            {
                return StaticDatar.G.m_itemMakeList_dic.ContainsKey(mItemData.ID);
            }
            return false;
        }
    }

    public override void RefreshView()
    {
        // Positional fields are
        // id&num&ItemGroup&canOperate&showBtnSources&uid&haveCombineBtn&flag&flag, and each flag
        // must match its word exactly. For example, "1001&5&x&canOperate" gives id 1001, num 5,
        // not a group, and canOperate true.
        var arg = Single<UIHandler>.Instance.GetPageInfo(PageName).arg;
        var argSplit = arg.Split('&');
        int id = 0, num = 0;
        var isItemGroup = false;
        var canOperate = false;
        var showSource = false;
        var showBtnSources = false;
        bool haveCombineBtn = false;
        bool showCombine = false;
        bool noShowSource = true;
        JDitemGroupInfo itemGroup = null;
        if (argSplit.Length > 0)
        {
            int.TryParse(argSplit[0], out id);
        }
        if (argSplit.Length > 1)
        {
            int.TryParse(argSplit[1], out num);
        }
        if (argSplit.Length > 2)
        {
            isItemGroup = argSplit[2] == "ItemGroup";
        }
        if (argSplit.Length > 3)
        {
            canOperate = argSplit[3] == "canOperate";
        }
        if (argSplit.Length > 4)
        {
            showBtnSources = argSplit[4] == "showBtnSources";
        }
        if (argSplit.Length > 5)
        {
            mUID = argSplit[5];
        }
        if (argSplit.Length > 6)
        {
            haveCombineBtn = argSplit[6] == "haveCombineBtn";
        }
        // Fields 7 and 8 both carry the flag that OnShowSource or OnItemCombine appends. Field 8
        // overwrites both bools, so the last flag wins: "...&showSources&showCombine" gives
        // showSource false and showCombine true.
        if (argSplit.Length > 7)
        {
            showSource = argSplit[7] == "showSources";
            showCombine = argSplit[7] == "showCombine";
        }
        if (argSplit.Length > 8)
        {
            showSource = argSplit[8] == "showSources";
            showCombine = argSplit[8] == "showCombine";
        }
        if (isItemGroup)
        {
            // An item group is wrapped as an ItemGroupInfo with val 100 so that mItemData can be
            // built from it.
            var itemGroupInfo = new ItemGroupInfo
            {
                key = id,
                num = num,
                val = 100
            };
            itemGroup = StaticDatar.G.m_itemGroupInfo_dic.ContainsKey(itemGroupInfo.key) ? StaticDatar.G.m_itemGroupInfo_dic[itemGroupInfo.key] : null;
            mItemData.SetInfo(itemGroupInfo);
        }
        else
        {
            mItemData.Initialize(id);
        }
        mInfo.ItemModel = mItemData;
        mInfo.ResourceId = 10002;
        // A price is shown only when the item can be operated on and has no recipe; a price of 0
        // hides the price row in ItemInfoView.
        mInfo.Price = (canOperate && !StaticDatar.G.m_itemMakeList_dic.ContainsKey(mItemData.ID)) ? InventoryController.GetSellPrice(id) : 0;
        mInfo.Occupation = (int)UserInfo.Occupation;

        // The combine flag in the argument is ignored for items that have no recipe.
        if (!CanCombine)
        {
            showCombine = false;
        }

        // A gift pack viewed without canOperate shows its content list instead of the info view,
        // and hides the sources button, the cost and the level limit.
        if (GameInfo.IsGiftpack(mItemData.ID) && !canOperate)
        {
            mItemInfoViewObj.SetActive(false);
            mGiftpackObject.SetActive(true);
            var data = new ItemListModel();
            data.TitleItem = mInfo;
            data.ItemList = InventoryController.GiftpackContent(mItemData.ID, true);
            data.GiftHint = Localization.Get("GiftPackHint" + ((int)InventoryController.GetGiftpackHintType(mItemData.ID)).ToString());
            mItemListView.Initialize(data);
            showBtnSources = false;
            mResourceCostUnitObj.SetActive(false);
            mLvLimitObj.SetActive(false);
        }
        else if (GameInfo.IsHeroTitle(mItemData.ID))
        {
            // Hero titles turn off noShowSource, so the sources button appears only when
            // showCombine is set.
            noShowSource = false;
            SyncSoueceList();
            mResourceCostUnitObj.SetActive(false);
            mLvLimitObj.SetActive(false);
        }
        else
        {
            SyncSoueceList();
            mResourceCostUnitObj.SetActive(true);
            mLvLimitObj.SetActive(true);
        }

        ButtonLayout2.SetActive(true);
        // Buttons are chosen in this order: craftable, usable, gem, other. For craftable items the
        // use button becomes a combine button that is shown only with haveCombineBtn and is
        // disabled while the combine view is open.
        if (StaticDatar.G.m_itemMakeList_dic.ContainsKey(mItemData.ID))
        {
            mSellItemModel.IsActived = false;
            mUseItemModel.IsActived = haveCombineBtn;
            mUseItemModel.LabelMsg = Localization.Get("GemCombineBtn");
            mUseItemModel.EventHandler = new EventDelegate(OnItemCombine);
            mUseItemModel.IsEnabled = !showCombine;
            UpperButton1.Initialize(mSellItemModel);
            LowerButton1.Initialize(mUseItemModel);
        }
        else if (InventoryController.CanBeUsed(mItemData.ID))
        {
            mSellItemModel.IsActived = (mItemData.Count > 0 && mInfo.Price > 0 && canOperate);
            mUseItemModel.IsActived = (mItemData.Count > 0 && canOperate);
            mUseItemModel.LabelMsg = Localization.Get("Use");
            mUseItemModel.EventHandler = mUseBtnDelegate;
            mUseItemModel.IsEnabled = true;
            UpperButton1.Initialize(mSellItemModel);
            LowerButton1.Initialize(mUseItemModel);
        }
        else if (GameInfo.GetItemType(mItemData.ID) == ItemType.Gem)
        {
            mSellItemModel.IsActived = (mItemData.Count > 0 && mInfo.Price > 0 && canOperate);
            mUseItemModel.IsActived = canOperate;
            mUseItemModel.LabelMsg = Localization.Get("GemCombineBtn");
            mUseItemModel.EventHandler = new EventDelegate(OnGemCombine);
            mUseItemModel.IsEnabled = InventoryController.CanCombine(mItemData.ID) && canOperate;
            UpperButton1.Initialize(mSellItemModel);
            LowerButton1.Initialize(mUseItemModel);
        }
        else
        {
            mSellItemModel.IsActived = (mItemData.Count > 0 && mInfo.Price > 0 && canOperate);
            mUseItemModel.IsActived = false;
            // In this branch the models are swapped between the two slots, and the use model is
            // inactive.
            UpperButton1.Initialize(mUseItemModel);
            LowerButton1.Initialize(mSellItemModel);
        }

        // The grid is repositioned before the layout is possibly hidden; the whole layout is
        // hidden when neither button is active.
        mBtnGrid.Reposition();
        if(!mSellItemModel.IsActived && !mUseItemModel.IsActived)
        {
            ButtonLayout2.SetActive(false);
        }

        // Both buttons receive the current item model as their click argument after Initialize.
        UpperButton1.Data.EventArgs = mItemData;
        LowerButton1.Data.EventArgs = mItemData;

        // With sources or combine requested, the item moves left and the panel sits right. Only
        // the combine view enables the button with a white label; sources shown that way leave it
        // disabled and grey. Without a flag the item stays centered.
        if ((noShowSource && showBtnSources) || showCombine)
        {
            mSourceBtn.gameObject.SetActive(true);
            if (showSource || showCombine)
            {
                mItemObject.transform.localPosition = mLeftPos.localPosition;
                mSourceOffset.localPosition = mRightPos.localPosition;
                mSourceOffset.gameObject.SetActive(!showCombine);
                mSourceBtn.isEnabled = showCombine;
                mSourceLabel.color = showCombine ? Color.white : Color.grey;
            }
            else
            {
                mItemObject.transform.localPosition = mCenterPos.localPosition;
                mSourceOffset.localPosition = mRightPos.localPosition;
                mSourceOffset.gameObject.SetActive(false);
                mSourceBtn.isEnabled = true;
                mSourceLabel.color = Color.white;
            }
        }
        else
        {
            mItemObject.transform.localPosition = mCenterPos.localPosition;
            mSourceOffset.localPosition = mRightPos.localPosition;
            mSourceOffset.gameObject.SetActive(false);
            mSourceBtn.gameObject.SetActive(false);
            mSourceLabel.color = Color.grey;
        }

        // An existing combine unit is shown only while showCombine is set and is re-initialized
        // with the top of the stack.
        if (mItemCombineUnit != null)
        {
            mItemCombineUnit.gameObject.SetActive(showCombine);
            if (mCombineStack.Count > 0 && showCombine)
            {
                mItemCombineUnit.Initialize(mCombineStack.Peek());
                mSourceOffset.gameObject.SetActive(false);
                mSourceBtn.isEnabled = true;
                mSourceLabel.color = Color.white;
            }
        }

        // The lookup uses the raw id even for item groups; a missing entry hides the cost and the
        // level limit.
        mItemInfo = StaticDatar.G.m_item_dic.ContainsKey(id) ? StaticDatar.G.m_item_dic[id] : null;
        if (mItemInfo != null)
        {
            if (BasicHelper.IsUsableLvPass(mItemInfo, UserInfo))
            {
                mLvLimitObj.SetActive(false);
            }
            if (mItemInfo.useSubNum <= 0)
            {
                mResourceCostUnitObj.SetActive(false);
            }

            mCostModel.HeadMsg = Localization.Get("EquipCostHead");
            // A useSubItem that fails to parse leaves the resource id at 0.
            int.TryParse(mItemInfo.useSubItem, out mCostModel.ResourceId);
            mCostModel.Price = mItemInfo.useSubNum;
            
            mResourceCostUnit.Initialize(mCostModel);
            mLvLabel.color = BasicHelper.IsUsableLvPass(mItemInfo, UserInfo) ? mAttrColor : Color.red;
            mLvLimitLabel.color = BasicHelper.IsUsableLvPass(mItemInfo, UserInfo) ? mAttrColor : Color.red;
            // Min 10 and max 30 give "10 - 30"; a max of 0 gives "10".
            mLvLimitLabel.text = mItemInfo.useMaxLv > 0 ? string.Format("{0} - {1}", mItemInfo.useMinLv, mItemInfo.useMaxLv) : mItemInfo.useMinLv.ToString();
        }
        else
        {
            mResourceCostUnitObj.SetActive(false);
            mLvLimitObj.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the source entries from the group table or the item table, depending on the item type,
    /// converts them into node models and shows the hint when none remain.
    /// </summary>
    void SyncSoueceList()
    {
        mItemInfoViewObj.SetActive(true);
        mGiftpackObject.SetActive(false);
        mItemInfoView.Initialize(mInfo);

        if (mItemData.ItemType == ItemType.ItemGroup)
        {
            mItemSourceList = StaticDatar.G.m_itemGroupInfo_dic.GetElement(mItemData.ID).sources;
        }
        else
        {
            mItemSourceList = StaticDatar.G.m_item_dic.GetElement(mItemData.ID).sources;
        }

        // Each entry goes through SourceItemModelConvertor, which can add several nodes, and
        // SourceItemFilter.
        mItemSourceList.ConvertToList(ref mSourceList, SourceItemModelConvertor, SourceItemFilter);
        mSourceItemPoolList.Initialize(mSourceList, UIPoolList.E_ScrollOption.ResetToZero);
        mNoSourceHintLabelObj.SetActive(mSourceList.Count == 0);
    }

    /// <summary>
    /// The uiName is split on '&amp;': the first part is the page, and the rest, plus data.arg and
    /// the item id, make up the check argument. For example, uiName "ShopPage&amp;3", arg "7" and
    /// item 1001 give "ShopPage" and "3&amp;7&amp;1001". The reply is split on '#' into one node
    /// per entry.
    /// </summary>
    void SourceItemModelConvertor(FunctionEntrance data, List<SourceItemNodeModel> targetList)
    {
        JDSystemOpen jDSystemOpened = StaticDatar.G.m_SystemOpen_dic.GetElement(data.id);
        var pageName = jDSystemOpened.uiName.Split('&');
        var pageArgs = pageName[0];
        var pageInfo = string.Empty;
        for (int i = 1; i < pageName.Length; i++)
        {
            pageInfo = pageInfo + pageName[i] + "&";
        }

        pageInfo = pageInfo + data.arg + "&" + mInfo.ItemModel.ID.ToString();
        string open = Single<UIHandler>.Instance.PageCheckIn(pageArgs, pageInfo);
        bool canAccesss = open.Split('&')[0] == "true";
        var items = open.Split('#');
        for (int i = 0; i < items.Length; ++i)
        {
            var offset = 0;
            if (i == 0)
            {
                // In the first '#' entry the node fields start after three leading fields; in
                // later entries they start at 0. The fields are the access flag, name, page
                // argument and limit hint.
                offset = 3;
            }
            var pages = items[i].Split('&');
            var nodeModel = new SourceItemNodeModel();
            nodeModel.PageName = jDSystemOpened.uiName + "&" + data.arg;
            // A missing flag counts as accessible; only "false", in any case, denies access.
            bool tempRet = (pages.Length > offset? pages[offset].ToLower() == "false" ? false : true : true);

            nodeModel.CanAccess = canAccesss && tempRet;
            if (canAccesss)
            {
                if (pages.Length > offset + 1)
                {
                    nodeModel.NameLabel.Text = pages[offset + 1];
                }
                else
                {
                    nodeModel.NameLabel.Text = jDSystemOpened.name;
                }
            }
            else
            {
                nodeModel.NameLabel.Text = jDSystemOpened.name;
            }
            nodeModel.NumberLabel = string.Empty;
            if (pages.Length > offset + 2)
            {
                // The node's page name keeps the first extra uiName part when there is one, then
                // adds the page argument from the reply.
                if (pageName.Length > 1)
                {
                    nodeModel.PageName = pageArgs + "&" + pageName[1] + "&" + pages[offset + 2];
                }
                else
                {
                    nodeModel.PageName = pageArgs + "&" + pages[offset + 2];
                }
            }
            if (pages.Length > offset + 3)
            {
                nodeModel.AccessLimitHint = pages[offset + 3];
            }
            else
            {
                nodeModel.AccessLimitHint = Localization.Get("TreasureCaveInvalidHint");
            }
            targetList.Add(nodeModel);
        }
    }

    /// <summary>
    /// True for entries with id 0 or with no system-open record.
    /// </summary>
    bool SourceItemFilter(FunctionEntrance data)
    {
        return data.id == 0 || !StaticDatar.G.m_SystemOpen_dic.ContainsKey(data.id);
    }

    /// <summary>
    /// Opens the gem combine page with the item id appended as its argument.
    /// </summary>
    void OnGemCombine()
    {
        Single<UIHandler>.Instance.ShowPage("GemCombinePage&" + mItemData.ID);
    }

    /// <summary>
    /// Opens the combine unit for this item without calling RefreshView. It creates the unit on
    /// first use, marks the argument, pushes the id if it is new, places the unit on the right
    /// above this page, and disables the combine button.
    /// </summary>
    void OnItemCombine()
    {
        if (mItemCombineUnit == null)
        {
            mItemCombineUnit = Single<UIHandler>.Instance.GetUnitInstance("ItemCombineUnit").GetComponent<ItemCombineUnit>();
            mItemCombineUnit.ItemInfoPageName = PageName;
        }
        var oldArg = Single<UIHandler>.Instance.GetPageInfo(PageName).arg;
        // Removing the flag before appending it keeps a single copy at the end, where RefreshView
        // reads fields 7 and 8.
        oldArg = oldArg.Replace("&showCombine", string.Empty);
        oldArg = oldArg + "&showCombine";
        Single<UIHandler>.Instance.GetPageInfo(PageName).arg = oldArg;

        IntegerData idobj = new IntegerData();
        idobj.m_id = mItemData.ID;

        var bExist = false;
        // If the id is already somewhere in the stack, nothing is pushed, and Peek shows whatever
        // id is on top.
        for (int i = 0; i < mCombineStack.Count; i++)
        {
            if (mCombineStack.ElementAt(i).m_id == mItemData.ID)
            {
                bExist = true;
                break;
            }
        }
        if (!bExist)
        {
            mCombineStack.Push(idobj);
        }

        mItemObject.transform.localPosition = mLeftPos.localPosition;        
        mItemCombineUnit.transform.parent = transform;
        mItemCombineUnit.transform.localScale = Vector3.one;
        mItemCombineUnit.transform.localPosition = mRightPos.localPosition;
        mItemCombineUnit.gameObject.SetActive(true);
        mItemCombineUnit.SetDepth(Depth + 1);
        mItemCombineUnit.Initialize(mCombineStack.Peek());
        mSourceOffset.gameObject.SetActive(false);
        mSourceBtn.isEnabled = true;
        mSourceLabel.color = Color.white;
        mUseItemModel.IsEnabled = false;
        LowerButton1.Initialize(mUseItemModel);
    }

    /// <summary>
    /// Does the same as OnItemCombine, but for an ingredient id raised through this page's
    /// "ShowCombineInfo" event, which lets combine views nest.
    /// </summary>
    void OnCombineInfo(int combineItemId)
    {
        if (mItemCombineUnit == null)
        {
            mItemCombineUnit = Single<UIHandler>.Instance.GetUnitInstance("ItemCombineUnit").GetComponent<ItemCombineUnit>();
            mItemCombineUnit.ItemInfoPageName = PageName;
        }
        var oldArg = Single<UIHandler>.Instance.GetPageInfo(PageName).arg;
        oldArg = oldArg.Replace("&showCombine", string.Empty);
        oldArg = oldArg + "&showCombine";
        Single<UIHandler>.Instance.GetPageInfo(PageName).arg = oldArg;

        IntegerData idobj = new IntegerData();
        idobj.m_id = combineItemId;

        var bExist = false;
        for (int i = 0; i < mCombineStack.Count; i++)
        {
            if (mCombineStack.ElementAt(i).m_id == combineItemId)
            {
                bExist = true;
                break;
            }
        }
        if (!bExist)
        {
            mCombineStack.Push(idobj);
        }

        mItemObject.transform.localPosition = mLeftPos.localPosition;
        mItemCombineUnit.transform.parent = transform;
        mItemCombineUnit.transform.localScale = Vector3.one;
        mItemCombineUnit.transform.localPosition = mRightPos.localPosition;
        mItemCombineUnit.gameObject.SetActive(true);
        mItemCombineUnit.SetDepth(Depth + 1);
        mItemCombineUnit.Initialize(mCombineStack.Peek());
        mSourceOffset.gameObject.SetActive(false);
        mSourceBtn.isEnabled = true;
        mSourceLabel.color = Color.white;
        mUseItemModel.IsEnabled = false;
        LowerButton1.Initialize(mUseItemModel);
    }

    /// <summary>
    /// Reacts only to this page's own unit. It pops one level, clears the combine flag once the
    /// stack is empty, and refreshes to show the next level or hide the unit.
    /// </summary>
    void CloseItemCombine(GameObject go)
    {
        if (mItemCombineUnit != null && mItemCombineUnit.gameObject == go)
        {
            if (mCombineStack.Count > 0)
            {
                mCombineStack.Pop();
            }
            if (mCombineStack.Count == 0)
            {
                var oldArg1 = Single<UIHandler>.Instance.GetPageInfo(PageName).arg;
                oldArg1 = oldArg1.Replace("&showCombine", string.Empty);
                Single<UIHandler>.Instance.GetPageInfo(PageName).arg = oldArg1;
            }
            RefreshView();
        }
    }

    /// <summary>
    /// Removes the sources flag and refreshes, which returns the item to the center.
    /// </summary>
    void OnSourceClose()
    {
        var oldArg1 = Single<UIHandler>.Instance.GetPageInfo(PageName).arg;
        oldArg1 = oldArg1.Replace("&showSources", string.Empty);
        Single<UIHandler>.Instance.GetPageInfo(PageName).arg = oldArg1;
        RefreshView();
    }

    /// <summary>
    /// Moves the sources flag to the end of the argument so that RefreshView reads it from field 7
    /// or 8.
    /// </summary>
    void OnShowSource()
    {
        var oldArg = Single<UIHandler>.Instance.GetPageInfo(PageName).arg;
        oldArg = oldArg.Replace("&showSources", string.Empty);
        oldArg = oldArg + "&showSources";
        Single<UIHandler>.Instance.GetPageInfo(PageName).arg = oldArg;
        RefreshView();
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<GameObject>("ItemCombineUnitClose", new System.Action<GameObject>(CloseItemCombine));
        Single<EventManager>.Instance.RemoveListener<int>("ShowCombineInfo" + PageName, new System.Action<int>(OnCombineInfo));
    }

    /// <summary>
    /// The top id is the combine view on screen; the duplicate checks keep each id in it once.
    /// </summary>
    Stack<IntegerData> mCombineStack = new Stack<IntegerData>();
    ItemCombineUnit mItemCombineUnit;

    /// <summary>
    /// Clears nested combine levels when the page closes; the flags in the stored argument are left
    /// unchanged.
    /// </summary>
    public override void CloseView()
    {
        mCombineStack.Clear();
    }
}
