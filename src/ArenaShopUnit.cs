/*
 * Shows the arena shop page: the player's own rank, the item list and a button. Data arrives
 * wrapped in IsShownField, whose Data holds an ArenaShopUnitModel. Refresh asks ShopController for
 * arena info and fills the widgets in the SyncUI callback. A buy event for this shop marks the
 * matching items bought and refreshes again. The button clears IsShown and raises "RefreshShop"
 * with 2.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class ArenaShopUnitModel
{
    public int ShopId;
    public List<ArenaShopItemModel> ShopItemList = new List<ArenaShopItemModel>();

    /// <summary>
    /// Reads the player's rank from ShopController on every access; duanwei 3 gives "lv03".
    /// </summary>
    public string RankSprite
    {
        get
        {
            var rank = ShopController.Instance.GetMyArenaRank();
            return string.Format("lv{0:D2}", rank.duanwei);
        }
    }

    public string RankName
    {
        get
        {
            var rank = ShopController.Instance.GetMyArenaRank();
            return rank.name;
        }
    }
}

public class ArenaShopUnit : UIPoolListNode
{
    [UIComponent("MyRankSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UISprite mMyRankSprite;
    [UIComponent("RankLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mRankLabel;
    [UIComponent("RefreshButton", UIComponentAttribute.E_KeyType.Name, true)]
    private BtnView mRefreshBtn;
    [UIComponent("ShopItemList", UIComponentAttribute.E_KeyType.Name, true)]
    private UIPoolList mShopItemPoolList;

    #region Fields

    /// <summary>
    /// Set when component binding succeeds and cleared in OnDestroy, so a late SyncUI callback does
    /// nothing.
    /// </summary>
    private bool mIsInit;

    private BtnModel mRefreshBtnModel = new BtnModel();

    /// <summary>
    /// Never changed here, so SyncUI always passes Reset and the list scroll position restarts on
    /// each sync.
    /// </summary>
    private bool mReposition = true;
    #endregion

    #region Properties
    public IsShownField Data
    {
        get
        {
            return m_data as IsShownField;
        }
    }

    public ArenaShopUnitModel ShopData
    {
        get
        {
            var data = m_data as IsShownField;
            return data.Data as ArenaShopUnitModel;
        }
    }
    #endregion

    #region MonoBehaviour methods
    /// <summary>
    /// The listener added here is removed in OnDestroy. The button starts inactive with the
    /// "ShopRefreshBtn" label until SyncUI relabels and activates it.
    /// </summary>
    void Awake()
    {
        mIsInit = UIComponentAttribute.InitComponents(gameObject, this);

        Single<EventManager>.Instance.AddListener<ShopItemBuyInfo>("UpdateShop", HandleItemBuyEvent);
        mRefreshBtnModel.LabelMsg = Localization.Get("ShopRefreshBtn");
        mRefreshBtnModel.EventHandler = new EventDelegate(Back);
        mRefreshBtnModel.IsActived = false;
        mRefreshBtn.Initialize(mRefreshBtnModel);
    }
    #endregion

    public override void Refresh()
    {
        ShopController.Instance.AsyncArenaInfo(SyncUI);
    }

    private void SyncUI()
    {
        if (!mIsInit)
        {
            return;
        }

        mMyRankSprite.spriteName = ShopData.RankSprite;
        mRankLabel.text = ShopData.RankName;
        mRefreshBtnModel.LabelMsg = Localization.Get("ArenaShopReturn");
        mRefreshBtnModel.IsActived = true;
        mRefreshBtn.Initialize(mRefreshBtnModel);
        mShopItemPoolList.Initialize(ShopData.ShopItemList, mReposition ? UIPoolList.E_ScrollOption.Reset : UIPoolList.E_ScrollOption.Invariant);
    }

    /// <summary>
    /// Ignores events for other shops. Every entry with the same ShopPos is marked bought before
    /// the list is rebuilt by Refresh.
    /// </summary>
    private void HandleItemBuyEvent(ShopItemBuyInfo itemBuyInfo)
    {
        if (ShopData.ShopId != itemBuyInfo.ShopId)
        {
            return;
        }

        for (int i = 0; i < ShopData.ShopItemList.Count; ++i)
        {
            if (ShopData.ShopItemList[i].ShopPos == itemBuyInfo.ShopPos)
            {
                ShopData.ShopItemList[i].IsBought = true;
            }
        }
        Refresh();
    }

    private void Back()
    {
        Data.IsShown = false;
        Single<EventManager>.Instance.SendEvent<int>("RefreshShop", 2);
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<ShopItemBuyInfo>("UpdateShop", HandleItemBuyEvent);
        mIsInit = false;
    }

    /// <summary>
    /// Keeps the item list panel one level above this unit's panel: depth 10 gives 11 here and 12
    /// for the list.
    /// </summary>
    public override void SetDepth(int depth)
    {
        GetComponent<UIPanel>().depth = depth + 1;
        mShopItemPoolList.GetComponent<UIPanel>().depth = depth + 2;
    }
}
