using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// The player's own character: the role with its equipment, or the bag (page argument "1", or a tab touched), whose
/// tabs list the items, the equipment not worn and the runes the inventory controller sorts. In
/// batch mode a touch on bag equipment marks it, and the recycle dialog sells what is marked.
/// New equipment and new titles are remembered until seen, and light the menu's marker; the title
/// button opens the title page.
/// </summary>
public class CharacterPage : View
{
    public const int TabItem = 0;
    public const int TabEquip = 1;
    public const int TabRune = 2;

    /// <summary>
    /// Set by the pages that leave the city scene behind; the character scene is set up again on
    /// coming back.
    /// </summary>
    public static bool BackFromSky = false;
    public static List<string> NewEquipIds = new List<string>();
    public static List<int> NewTitleReceived = new List<int>();

    [UIComponent("BaseInfo")]
    private GameObject mBaseInfoObj = null;
    [UIComponent("EquipInfo")]
    private GameObject mEquipInfoObj = null;
    [UIComponent("Inventory")]
    private GameObject mInventoryObj = null;
    [UIComponent("InventoryPoolList")]
    private UIPoolList mInventoryPoolList = null;
    [UIComponent("InventoryNode")]
    private GameObject mInventoryNodeObj = null;
    [UIComponent("Tabs")]
    private UINodeList mTabList = null;
    [UIComponent("BatchButton")]
    private UIButton mBatchButton = null;
    [UIComponent("RecycleButton")]
    private UIButton mRecycleButton = null;
    [UIComponent("TitleButton")]
    private UIButton mTitleButton = null;

    private SelectableContainer mSelector;
    private CharBaseInfoView mBaseInfo;
    private CharEquipInfoView mEquipInfo;
    private CharacterPageMode mMode = CharacterPageMode.CharacterInfo;
    private int mCurTab = TabItem;
    private bool mBatch = false;
    private List<string> mBatchKeys = new List<string>();
    private List<ItemModel> mShowList = new List<ItemModel>();

    private List<TabModel> mTabModelList = new List<TabModel>()
    {
        new TabModel() { ID = TabItem, TabName = Localization.Get("CharacterBagItem"), IsSelected = true },
        new TabModel() { ID = TabEquip, TabName = Localization.Get("CharacterBagEquip"), IsSelected = false },
        new TabModel() { ID = TabRune, TabName = Localization.Get("CharacterRune"), IsSelected = false },
    };

    #region notification
    public static void AddNewEquipId(string key)
    {
        if (!NewEquipIds.Contains(key))
        {
            NewEquipIds.Add(key);
        }
    }

    public static void RemoveNewEquipId(string key)
    {
        NewEquipIds.Remove(key);
    }

    public static void AddNewTitle(int id)
    {
        if (!NewTitleReceived.Contains(id))
        {
            NewTitleReceived.Add(id);
        }
    }

    public static void ClearTitleCache()
    {
        NewTitleReceived.Clear();
    }

    public static bool ShowNotification()
    {
        return NewEquipIds.Count > 0 || NewTitleReceived.Count > 0;
    }
    #endregion

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mBaseInfo = mBaseInfoObj.AddComponent<CharBaseInfoView>();
        mEquipInfo = mEquipInfoObj.AddComponent<CharEquipInfoView>();
        mInventoryNodeObj.AddComponent<InventoryItemView>();
        mInventoryNodeObj.SetActive(false);

        mSelector = mTabList.gameObject.GetComponent<SelectableContainer>();
        mTabList.Awake();
        mTabList.Initialize(mTabModelList);
        mSelector.SelecableList = mTabModelList;
        mSelector.SelectCallback = OnTabSelect;

        EventDelegate.Set(mBatchButton.onClick, OnBatch);
        EventDelegate.Set(mRecycleButton.onClick, OnRecycle);
        EventDelegate.Set(mTitleButton.onClick, () => Single<UIHandler>.Instance.ShowPage("TitlePage"));
        Single<EventManager>.Instance.AddListener("ItemInfoChanged", RefreshInventory);
        Single<EventManager>.Instance.AddListener("SwitchOffBatch", OnSwitchOffBatch);
        Single<EventManager>.Instance.AddListener<ItemModel>("InventoryItemClick", OnItemClick);
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("ItemInfoChanged", RefreshInventory);
        Single<EventManager>.Instance.RemoveListener("SwitchOffBatch", OnSwitchOffBatch);
        Single<EventManager>.Instance.RemoveListener<ItemModel>("InventoryItemClick", OnItemClick);
    }

    public override void RefreshView()
    {
        mMode = arg == "1" ? CharacterPageMode.Inventory : CharacterPageMode.CharacterInfo;
        if (BackFromSky)
        {
            BackFromSky = false;
            MainCamera.GetSingle().SetInfo(MonoSingle<UIScene>.Instance.SelfAavatar.gameObject, CameraMode.BAG);
        }
        mBaseInfo.Initialize(GameInfo.UserInfo);
        mEquipInfo.Initialize(GameInfo.UserInfo);
        mEquipInfoObj.SetActive(mMode == CharacterPageMode.CharacterInfo);
        mInventoryObj.SetActive(mMode == CharacterPageMode.Inventory);
        if (mMode == CharacterPageMode.Inventory)
        {
            mSelector.Select(mCurTab);
            RefreshInventory();
        }
    }

    void OnTabSelect(object tabData)
    {
        mCurTab = (tabData as SelectableModel).ID;
        // a bag tab shows the bag in place of the worn equipment, also when the page shows again
        arg = Single<UIHandler>.Instance.GetPageInfo("CharacterPage").arg = "1";
        RefreshView();
        OnSwitchOffBatch();
    }

    /// <summary>
    /// The current tab's models in the inventory controller's order; equipment is sorted the same
    /// way (better quality, then id, then level first).
    /// </summary>
    void RefreshInventory()
    {
        if (mMode != CharacterPageMode.Inventory)
        {
            return;
        }
        mShowList.Clear();
        switch (mCurTab)
        {
            case TabItem:
                Single<InventoryController>.Instance.UpdateItemModel(GameInfo.UserInfo.item);
                mShowList.AddRange(Single<InventoryController>.Instance.ItemModelList);
                break;
            case TabEquip:
                foreach (EquipData equip in GameInfo.UserInfo.equip.Values)
                {
                    ItemModel model = new ItemModel();
                    model.SetInfo(equip, true);
                    model.IsGray = mBatch && !mBatchKeys.Contains(equip.key);
                    mShowList.Add(model);
                }
                mShowList.Sort((l, r) => l.Quality != r.Quality ? r.Quality - l.Quality : l.ID != r.ID ? l.ID - r.ID : r.Lv - l.Lv);
                break;
            case TabRune:
                Single<InventoryController>.Instance.UpdateRuneModel(GameInfo.UserInfo.rune);
                mShowList.AddRange(Single<InventoryController>.Instance.RuneModelList);
                break;
        }
        mInventoryPoolList.Initialize(mShowList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
        mRecycleButton.gameObject.SetActive(mBatch);
    }

    void OnBatch()
    {
        mCurTab = TabEquip;
        mSelector.Select(mCurTab);
        mBatch = !mBatch;
        mBatchKeys.Clear();
        RefreshInventory();
    }

    /// <summary>
    /// A touched bag cell opens its info page; in batch mode a touched equipment is marked or
    /// unmarked instead.
    /// </summary>
    void OnItemClick(ItemModel model)
    {
        if (!mBatch || model.ModelType != ItemModelType.Equip)
        {
            RemoveNewEquipId(model.UID);
            Single<InventoryController>.Instance.ShowItemInfoPage(model, true, false, string.Empty, string.Empty, null, false);
            return;
        }
        if (!mBatchKeys.Remove(model.UID))
        {
            mBatchKeys.Add(model.UID);
        }
        RefreshInventory();
    }

    void OnRecycle()
    {
        if (mBatchKeys.Count == 0)
        {
            Single<UIHandler>.Instance.ShowPopView(Localization.Get("EquipRecycleNone"));
            return;
        }
        int price = 0;
        int resource = 0;
        foreach (string key in mBatchKeys)
        {
            EquipData equip = GameInfo.UserInfo.GetEquipData(key);
            price += InventoryController.GetSellPrice(equip.id);
            resource = equip.Data.sell.i;
        }
        Single<UIHandler>.Instance.ShowPage(string.Format("RecycleDialogPage&{0}&{1}&{2}&{3}",
            Localization.Get("EquipRecycleMsg"), price, resource, string.Join(",", mBatchKeys.ToArray())),
            (GameObject go) => { go.GetComponent<RecycleDialogPage>().SetDefaultTemplate(); });
    }

    public void OnSwitchOffBatch()
    {
        mBatch = false;
        mBatchKeys.Clear();
        RefreshInventory();
    }
}
