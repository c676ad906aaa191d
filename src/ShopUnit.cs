/*
 * Shows one shop panel: its title, refresh countdown, refresh button, scrolling list of
 * ShopItemUnit entries and an NPC model. Initialize stores a ShopUnitModel and redraws through
 * RefreshView. While the panel exists it listens for "UpdateShop" and marks matching items of its
 * own shop as bought, which updates the shared item models before the redraw.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;

/// <summary>
/// A visibility flag paired with arbitrary extra data; ShopUnitModel carries one as ExtendData.
/// </summary>
public class IsShownField
{
    public bool IsShown;
    public object Data;
}

/// <summary>
/// Everything RefreshView draws, including the click handler for the refresh button and the list
/// handed to the item pool.
/// </summary>
public class ShopUnitModel
{
    public int ShopId;
    public bool CanRefresh;
    public EventDelegate RefreshCallback;
    public DateTime RefreshTime;
    public string Title;
    public string PosUnitName;
    public int ModelId;
    public List<ShopItemModel> ShopItemList;
    public IsShownField ExtendData = new IsShownField();
}

public class ShopUnit : View
{
    [UIComponentAttribute("TitleLabel", UIComponentAttribute.E_KeyType.Name, true)]
    UILabel mTitleLabel;
    [UIComponentAttribute("CountDownLabel", UIComponentAttribute.E_KeyType.Name, true)]
    UILabel mCountDownLabel;
    [UIComponentAttribute("RefreshButton", UIComponentAttribute.E_KeyType.Name, true)]
    BtnView mRefreshBtn;
    BtnModel mRefreshBtnModel = new BtnModel();
    [UIComponentAttribute("ShopItemList", UIComponentAttribute.E_KeyType.Name, true)]
    UIPoolList mShopItemPoolList;

    [UIComponentAttribute("Refresh", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mRefreshObj;

    [UIComponentAttribute("npc", UIComponentAttribute.E_KeyType.Name, true)]
    Transform npc;

    public ShopUnitModel Data
    {
        get { return m_data as ShopUnitModel; }
    }

    string lastUnitName = null;

    /// <summary>
    /// Data casts this field, so Initialize must run before RefreshView or any buy event.
    /// </summary>
    object m_data;
    bool mReposition;
    GameObject mUIModelObj;
    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        EventManager.Instance.AddListener<ShopItemBuyInfo>("UpdateShop", HandleItemBuyEvent);
        mRefreshBtnModel.LabelMsg = Localization.Get("ShopRefreshBtn");

    }

    public void Initialize(object data, bool reposition = false)
    {
        m_data = data;
        mReposition = reposition;
        RefreshView();
    }

    public override void RefreshView()
    {
        base.RefreshView();
        mTitleLabel.text = Data.Title;
        // Only the time-of-day part of RefreshTime is shown.
        mCountDownLabel.text = GameCore.TimeExtension.ToStringHourWithoutS(Data.RefreshTime.TimeOfDay, TimeFormatType.Digital);
        mRefreshObj.SetActive(Data.CanRefresh);
        mRefreshBtnModel.LabelMsg = Data.ShopId != 2 ? Localization.Get("ShopRefreshBtn") : Localization.Get("ArenaShopTitle");
        mRefreshBtnModel.EventHandler = Data.RefreshCallback;
        // Shop 2 gets a different button label and keeps the button active even when the shop
        // cannot refresh.
        mRefreshBtnModel.IsActived = Data.CanRefresh || Data.ShopId == 2;
        mRefreshBtn.Initialize(mRefreshBtnModel);
        // Passing reposition selects no scrolling; otherwise the list scrolls vertically.
        mShopItemPoolList.Initialize(Data.ShopItemList, mReposition ? UIPoolList.E_ScrollOption.None : UIPoolList.E_ScrollOption.Vertical);
        // The previous NPC model is hidden only when the model name changes (on the first call
        // lastUnitName is null), and the current one is loaded on every redraw.
        if (lastUnitName != Data.PosUnitName)
        {
            UIScene.HideUIModel(lastUnitName);
            lastUnitName = Data.PosUnitName;
        }
        UIScene.LoadUIModel(Data.PosUnitName, npc);
    }

    void HandleItemBuyEvent(ShopItemBuyInfo itemBuyInfo)
    {
        if (Data.ShopId != itemBuyInfo.ShopId)
        {
            return;
        }
        // Every item in this shop whose position matches is flagged, and the pool list picks up
        // the change in RefreshView.
        for (int i = 0; i < Data.ShopItemList.Count; i++)
        {
            if (Data.ShopItemList[i].ShopPos == itemBuyInfo.ShopPos)
            {
                Data.ShopItemList[i].IsBought = true;
            }
        }
        RefreshView();
    }

    void OnDestroy()
    {
        // Pairs with the listener added in Awake, so a destroyed panel gets no further buy events.
        EventManager.Instance.RemoveListener<ShopItemBuyInfo>("UpdateShop", HandleItemBuyEvent);
    }

    void GetNewRefreshData()
    {
        ShopController.Instance.GetNewRefreshData(Data.ShopId);
    }
}
