/*
 * Lets the player pick a quantity of one item and either sell or use it. RefreshView reads the
 * public Mode and Data, fills the labels and binds the right button to the sell or use handler.
 * Increase, Decrease, Max and typed input all clamp SellCount through MaxCount, then
 * SyncInputLabel updates the input, the sell total and, in use mode, the resource cost. The chosen
 * count is sent to InventoryController.
 */
using GameCore;
using ResourceLoad;
using System;
using UnityEngine;

public class SellPage : View
{
    public override bool FullScreen
    {
        get { return false; }
    }

    [UIComponent("NameLabel")]
    public UILabel NameLabel;
    [UIComponent("CountLabel")]
    public UILabel CountLabel;
    [UIComponent("LeftButton")]
    public UIButton LeftButton;
    [UIComponent("RightButton")]
    public UIButton RightButton;
    [UIComponent("SellTotal")]
    public GameObject SellTotalObject;
    [UIComponent("Own")]
    public GameObject OwnObject;
    [UIComponent("NumberInput")]
    public UIInput TextField;
    [UIComponent("InputLabel")]
    public UILabel InputLabel;
    [UIComponent("ItemPos")]
    public Transform ItemPosTrans;
    [UIComponent("IconTexture")]
    public UITexture ResourceTexture;
    [UIComponent("PriceLabel")]
    public UILabel SellPriceLabel;
    [UIComponent("DecreaseButton")]
    public UIButton DecBtn;
    [UIComponent("IncreaseButton")]
    public UIButton IncBtn;
    [UIComponent("AllButton")]
    public UIButton MaxBtn;
    [UIComponent("MaxBtnLabel")]
    public UILabel MaxBtnLabel;
    [UIComponent("ButtonClose")]
    UIButton mCloseBtn;
    [UIComponent("Offset/RightButton/BtnLabel", UIComponentAttribute.E_KeyType.Hierarchy)]
    public UILabel RightButtonLabel;
    [UIComponent("ResourceCostUnit")]
    GameObject mResourceCostUnitObj;
    ResourceCostUnit mResourceCostUnit;
    ResourceCostModel mCostModel = new ResourceCostModel();
    // Config
    public SellPageModeType Mode;
    public ItemModel Data = new ItemModel();

    EventDelegate mSellBtnDelegate;
    EventDelegate mUseBtnDelegate;
    ItemView mItemView;
    JDitem mItemInfo;
    public int SellCount = 0;

    /// <summary>
    /// Creates the item icon under ItemPos and binds the fixed buttons; the sell and use delegates
    /// are built once and swapped onto the right button by RefreshView.
    /// </summary>
    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        GameObject obj = GameObject.Instantiate(Single<UIHandler>.Instance.GetUnit("ItemUnit")) as GameObject;
        obj.transform.parent = ItemPosTrans;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        mItemView = obj.GetComponent<ItemView>();
        // Init button callback
        EventDelegate.Set(IncBtn.onClick, Increase);
        EventDelegate.Set(DecBtn.onClick, Decrease);
        EventDelegate.Set(MaxBtn.onClick, Max);
        EventDelegate.Set(LeftButton.onClick, OnClose);
        mSellBtnDelegate = new EventDelegate(OnSell);
        mUseBtnDelegate = new EventDelegate(OnUse);
        // Bound by method name, so renaming OnChange breaks this handler.
        TextField.onChange.Add(new EventDelegate(this, "OnChange"));
        mResourceCostUnit = NGUITools.AddMissingComponent<ResourceCostUnit>(mResourceCostUnitObj);
        EventDelegate.Set(mCloseBtn.onClick, delegate
        {
            Single<UIHandler>.Instance.ShowLastPage();
        });
    }

    public override void RefreshView()
    {
        // Reload data
        NameLabel.text = Data.Name;
        CountLabel.text = Data.Count.ToString();
        SyncInputLabel();
        UpdateSellResourceIcon();

        // Reset UI
        switch (Mode)
        {
            case SellPageModeType.Sell:
                RightButtonLabel.text = Localization.Get("Sell");
                EventDelegate.Set(RightButton.onClick, mSellBtnDelegate);
                OwnObject.SetActive(true);
                SellTotalObject.SetActive(true);
                mResourceCostUnit.gameObject.SetActive(false);
                MaxBtnLabel.text = "ALL";
                break;
            case SellPageModeType.Use:
                // The item table row is looked up only in use mode; mItemInfo then drives cost
                // updates in SyncInputLabel and the limit in MaxCount.
                mItemInfo = StaticDatar.G.m_item_dic.ContainsKey(Data.ID) ? StaticDatar.G.m_item_dic[Data.ID] : null;
                if (mItemInfo != null)
                {
                    mCostModel.HeadMsg = Localization.Get("EquipCostHead");
                    mCostModel.ResourceId = int.Parse(mItemInfo.useSubItem);
                    mCostModel.Price = mItemInfo.useSubNum * SellCount;
                    mResourceCostUnit.gameObject.SetActive(true);
                    mResourceCostUnit.Initialize(mCostModel);
                    // The cost unit shows only for items that consume another resource per use;
                    // otherwise the owned count is shown instead.
                    mResourceCostUnit.gameObject.SetActive(mItemInfo.useSubNum > 0);
                    OwnObject.SetActive(mItemInfo.useSubNum <= 0);
                    Data.CountMsg = mItemInfo.useSubNum > 0 ? Data.Count.ToString() : string.Empty;
                }
                MaxBtnLabel.text = "MAX";
                RightButtonLabel.text = Localization.Get("Use");
                EventDelegate.Set(RightButton.onClick, mUseBtnDelegate);
                SellTotalObject.SetActive(false); 
                break;
        }

        mItemView.Initialize(Data);
    }

    void UpdateSellResourceIcon()
    {
        switch (GameInfo.GetItemModelType(Data.ID))
        {
            case ItemModelType.Item:
                // Only plain items get this sell icon; other item types leave the texture as it
                // was.
                Single<TextureHandler>.Instance.LoadIconByName("10002", delegate(Texture2D texture)
                {
                    ResourceTexture.mainTexture = texture;
                });
                break;
        }
    }

    /// <summary>
    /// Writes SellCount into the input, shows the total as unit sell price times count and, when
    /// item info is loaded, sets the use cost to useSubNum times count.
    /// </summary>
    public void SyncInputLabel()
    {
        TextField.value = SellCount.ToString();
        SellPriceLabel.text = (InventoryController.GetSellPrice(Data.ID) * SellCount).ToString();
        if (mItemInfo != null)
        {
            mCostModel.Price = mItemInfo.useSubNum * SellCount;
            mResourceCostUnit.Initialize(mCostModel);
        }
    }

    void Increase()
    {
        // Caps at MaxCount; from the initial 0 the first press gives 1.
        SellCount = SellCount + 1 <= MaxCount() ? SellCount + 1 : MaxCount();
        SyncInputLabel();
    }

    void Decrease()
    {
        // Never goes below 1.
        SellCount = SellCount - 1 >= 1 ? SellCount - 1 : 1;
        SyncInputLabel();
    }

    void Max()
    {
        SellCount = MaxCount();
        SyncInputLabel();
    }

    /// <summary>
    /// Sell mode allows the whole stack. Use mode allows as many uses as the consumed resource
    /// covers, capped by the stack and by USE_MAX_COUNT from the base table, or 50 when that key is
    /// missing. Example: 25 of the resource, useSubNum 4 and 10 items give min(floor(6.25), 10) =
    /// 6, then min(6, 50) = 6. Any other mode gives 1.
    /// </summary>
    int MaxCount()
    {
        int maxCount = 1;
        switch (Mode)
        {
            case SellPageModeType.Sell:
                maxCount = Data.Count;
                break;
            case SellPageModeType.Use:
                int maxUse = 50;
                if (StaticDatar.GetSingle().m_base_dic.ContainsKey("USE_MAX_COUNT"))
                {
                    maxUse = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("USE_MAX_COUNT").val);
                }
                if (mItemInfo != null && mItemInfo.useSubNum > 0)
                {
                    maxCount = Mathf.Min(Mathf.FloorToInt(GameInfo.GetCount(int.Parse(mItemInfo.useSubItem)) / (float)mItemInfo.useSubNum), Data.Count);
                }
                else
                {
                    maxCount = Data.Count;
                }
                maxCount = Mathf.Min(maxCount, maxUse);
                break;
        }
        return maxCount;
    }

    void OnChange()
    {
        int cur;
        // Non-numeric text is ignored and leaves SellCount unchanged.
        if (!int.TryParse(TextField.value, out cur))
        {
            return;
        }
        // Clamps to at least 1, then to at most MaxCount; when MaxCount is 0 the upper bound wins
        // and the count becomes 0.
        int min = cur <= 1 ? 1 : cur;
        int max = MaxCount();
        min = min >= max ? max : min;
        SellCount = min;
        SyncInputLabel();
    }

    void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    void OnSell()
    {
        Single<InventoryController>.Instance.RequestSellItem(Data.ID, SellCount);
    }

    void OnUse()
    {
        Single<InventoryController>.Instance.RequestUseItem(Data.ID, SellCount);
    }
}
