/*
 * Draws one shop entry (item icon, price, discount badge, bought mask) from its ShopItemModel and
 * sends a purchase to the server when the price button is clicked. Awake binds the named children
 * and builds or reuses the item view. Refresh redraws everything from Data, so it must run after
 * data is assigned. A click goes from OnBuy through Dialog, sometimes via BuyPage, to Buy. Buy
 * picks the request by ShopHelper.ProtocolType, and each response announces "UpdateShop" so that
 * ShopUnit can mark the slot bought and redraw.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class ShopItemUnit : UIPoolListNode
{
    [UIComponentAttribute("MaskSprite", UIComponentAttribute.E_KeyType.Name, true)]
    public UISprite mMaskSprite;
    [UIComponentAttribute("ResourceTexture", UIComponentAttribute.E_KeyType.Name, true)]
    public UISprite mResourceSprite;
    [UIComponentAttribute("PriceLabel", UIComponentAttribute.E_KeyType.Name, true)]
    public UILabel mPriceLabel;
    [UIComponentAttribute("ItemPos", UIComponentAttribute.E_KeyType.Name, true)]
    public Transform mItemPos;
    ItemView mItemView;
    /// <summary>
    /// Reused across refreshes; Refresh re-initializes it from Data and passes it to mItemView, and
    /// Dialog reads its icon, name and quality for the buy page.
    /// </summary>
    ItemModel mItemModel = new ItemModel();
    [UIComponentAttribute("Price", UIComponentAttribute.E_KeyType.Name, true)]
    public UIButton mBuyBtn;
    [UIComponentAttribute("Content", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mContentObj;
    [UIComponentAttribute("DiscountSprite", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mDiscountObj;
    [UIComponentAttribute("DiscountLabel", UIComponentAttribute.E_KeyType.Name, true)]
    public UILabel mDiscountLabel;
    public ShopItemModel Data
    {
        get { return m_data as ShopItemModel; }
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // If the prefab already holds an item view under ItemPos it is reused; otherwise an
        // "ItemUnitWithoutOp" unit is spawned under mItemPos with a reset local transform, so it
        // sits exactly on the slot.
        Transform itemUnit = transform.FindChild("ItemPos/ItemUnit");
        if (itemUnit != null)
        {
            mItemView = itemUnit.GetComponent<ItemView>();
        }
        else
        {
            GameObject go = GameObject.Instantiate(UIHandler.Instance.GetUnit("ItemUnitWithoutOp")) as GameObject;
            go.name = "ItemUnit";
            go.transform.parent = mItemPos;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            mItemView = go.GetComponent<ItemView>();
            // The item view is made non-operable because buying goes through mBuyBtn; its name
            // label is moved 60 units down and switched on so the name shows under the icon.
            mItemView.CanOperate = false;
            mItemView.SetDepth(6);
            mItemView.NameLabel.transform.localPosition = new Vector3(0,-60, 0);
            mItemView.NameLabel.enabled = true;
            go.AddComponent<UIDragScrollView>();
        }
        // Adding drag-scroll views to the content, button and spawned item lets a drag that starts
        // on them still scroll the enclosing list instead of being swallowed.
        NGUITools.AddMissingComponent<UIDragScrollView>(mContentObj);
        NGUITools.AddMissingComponent<UIDragScrollView>(mBuyBtn.gameObject);
        EventDelegate.Add(mBuyBtn.onClick, OnBuy);
        // Clicking anywhere on the content forwards to the item view's own click handler.
        UIEventListener.Get(mContentObj).onClick = (GameObject go) =>
        {
            mItemView.SelfClick();
        };
    }

    public override void Refresh()
    {
        base.Refresh();
        mItemModel.Initialize(Data.ItemId,string.Empty,-1, Data.Count);
        mItemView.Initialize(mItemModel);
        // Price text carries an NGUI colour tag: red when GameInfo.CheckCount says the player
        // lacks Price of ResourceId, yellow when affordable and discounted, and white when
        // affordable and not discounted.
        mPriceLabel.text = (GameCore.GameInfo.CheckCount(Data.ResourceId, Data.Price) ? (Data.Discount > 0 ? "[FFFF00]" : "[FFFFFF]") : "[FF1919]") + Data.Price.ToString();
        mResourceSprite.spriteName = Data.ResourceId.ToString();
        mMaskSprite.gameObject.SetActive(Data.IsBought);
        mMaskSprite.alpha = 0.5f;
        // Limited items disable the button entirely; otherwise only its collider is turned off
        // once bought, so the button keeps its normal look but ignores clicks.
        mBuyBtn.isEnabled = !Data.IsLimited;
        if (!Data.IsLimited)
        {
            mBuyBtn.gameObject.GetComponent<Collider>().enabled = !Data.IsBought;
        }
        mDiscountObj.SetActive(Data.Discount > 0);
        if (Config.CurLocal == Local.Local_TW || Config.CurLocal == Local.Local_CN)
        {
            mDiscountLabel.text = Localization.Format("ShopDiscount", Data.Discount);
        }
        else
        {
            // Outside the TW and CN locales, Discount is treated as tenths of the price that is
            // still paid, so Discount 8 gives (10 - 8) * 10 = "20%off".
            mDiscountLabel.text = (10 - Data.Discount) * 10 + "%off";
        }
    }

    private void Buy(string countMsg)
    {
        int count = 1;
        // countMsg is comma separated and only its second field is read as the quantity; "1" from
        // Dialog leaves count at 1. A non-numeric second field makes TryParse set count to 0.
        string[] arrayCount = countMsg.Split(',');
        if (arrayCount.Length > 1)
        {
            int.TryParse(arrayCount[1], out count);
        }
        string protocolType = ShopHelper.ProtocolType(Data.ShopId);
        switch (protocolType)
        {
            // The "shop" request names the slot by shop id, position and ShopItemId and ignores
            // count. If it fails, OnShopItemInvalid runs.
            case "shop":
                {
                    NetworkFrame.NetworkArgument args = new NetworkFrame.NetworkArgument();
                    args.AddParam("$id", (string)GameInfo.Cookie);
                    args.AddParam("id", Data.ShopId.ToString());
                    args.AddParam("pos", Data.ShopPos.ToString());
                    args.AddParam("sign", Data.ShopItemId);
                    NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_BUY_SHOPITEM, args, ShopBuyResponse, OnShopItemInvalid);
                }
                break;
            // Static and arena shops buy by TransactionId with a quantity, and no failure callback
            // is passed.
            case "staticShop":
                {
                    NetworkFrame.NetworkArgument args = new NetworkFrame.NetworkArgument();
                    args.AddParam("$id", (string)GameInfo.Cookie);
                    args.AddParam("eid", Data.TransactionId.ToString());
                    args.AddParam("num", count);
                    NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_BUY_STATICSHOPITEM, args, StaticShopBuyResponse);
                }
                break;
            case "arenaShop":
                {
                    NetworkFrame.NetworkArgument args = new NetworkFrame.NetworkArgument();
                    args.AddParam("$id", (string)GameInfo.Cookie);
                    args.AddParam("id", Data.TransactionId.ToString());
                    args.AddParam("num", count);
                    NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_BUY_ARENASHOP, args, ArenaShopBuyResponse);
                }
                break;
        }
    }

    private void OnBuy()
    {
        // CheckResource gates the whole purchase; when it returns false nothing else happens.
        if (!GameInfo.CheckResource(Data.ResourceId, Data.Price))
        {
            return;
        }
        if (Data.ResourceId == ResourceItemId.Store)
        {
            // For this resource id the player first confirms a price shown in yellow, through
            // UserCheckControl under a key built from "BuyItemCheck" and Utility.UIDTag, and
            // Dialog runs only from that callback.
            UserCheckControl.Check(Localization.Get("useDiamondBuyItem", (object)GameCore.Utility.YellowColor(Data.Price.ToString())), "BuyItemCheck" + GameCore.Utility.UIDTag, () => { Dialog(); });
            return;
        }
        Dialog();
    }

    void Dialog()
    {
        string protocolType = ShopHelper.ProtocolType(Data.ShopId);
        switch (protocolType)
        {
            // Regular shop slots are bought one at a time at once, while static and arena shops
            // open BuyPage, which calls Buy back through the model.
            case "shop":
                Buy("1");
                break;
            case "staticShop":
            case "arenaShop":
                UIHandler.Instance.ShowPage("BuyPage", (GameObject go) =>
                {
                    BuyDataModel model = new BuyDataModel(Data.ItemId.ToString(), mItemModel.IconName, mItemModel.Name, mItemModel.Quality, -1, Data.ResourceId, Data.Price, Buy);
                    go.GetComponent<BuyPage>().SetInfo(model);
                });
                break;
        }
    }

    #region 返回事件

    private void ShopBuyResponse(uint id, object msg)
    {
        IntMsg response = msg as IntMsg;
        GameCore.GameInfo.SyncUserDataAndShow(response.cache);
        // Sends the exact slot position, so ShopUnit marks only the purchased slot as bought.
        EventManager.Instance.SendEvent<ShopItemBuyInfo>("UpdateShop", new ShopItemBuyInfo() { ShopId = Data.ShopId, ShopPos = Data.ShopPos });
    }

    void OnShopItemInvalid(uint id, object msg)
    {
        // On failure the player is told the stock changed, and fresh data for this shop is
        // requested.
        UIHandler.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("ShopItemRefreshHint"));
        ShopController.Instance.GetNewRefreshData(Data.ShopId);
    }

    private void StaticShopBuyResponse(uint id, object msg)
    {
        StringMsg response = msg as StringMsg;
        GameInfo.SyncUserDataAndShow(response.cache);
        // Position -1 is sent here, so ShopUnit marks only items whose ShopPos is -1 and redraws
        // the panel either way.
        EventManager.Instance.SendEvent<ShopItemBuyInfo>("UpdateShop", new ShopItemBuyInfo() { ShopId = Data.ShopId, ShopPos = -1 });
    }

    private void ArenaShopBuyResponse(uint id, object msg)
    {
        StringMsg response = msg as StringMsg;
        GameInfo.SyncUserDataAndShow(response.cache);
        EventManager.Instance.SendEvent<ShopItemBuyInfo>("UpdateShop", new ShopItemBuyInfo() { ShopId = Data.ShopId, ShopPos = -1 });
    }

    #endregion
}
