/*
 * Lets the player set a bid on one club raid loot lot, picked by matching the page argument
 * against the shared UnionInfo raid list. RefreshView loads the lot's auction config, shows the
 * item and starts the price at the higher of the floor and the player's current bid. Button states
 * are set only after a DKP sync, because the raise limit depends on DKP. The raise and lower
 * buttons move the price by the config's step. Confirming sends only the amount above the current
 * bid, and the response updates local DKP, bidder count and bid before going back a page.
 */
using UnityEngine;
using NetworkFrame;
using GameCore;

public class AuctionSetPage : View
{
    public UILabel floorAuction;
    public UILabel count;
    public UILabel price;
    public Transform root;
    public UILabel name;
    private RaidItem raidItem = null;
    /// <summary>
    /// Step for each raise or lower press; RefreshView replaces it with the auction config's inc.
    /// </summary>
    int inc = 100;
    /// <summary>
    /// Proposed total bid, not the increment; OnConfirm sends only the part above the player's
    /// existing bid.
    /// </summary>
    int curPrice = 0;
    JDclubRaidAuction auction;
    public UIButton increaseBtn;
    public UIButton decreaseBtn;
    public UILabel decreaseVal;
    public UILabel increaseVal;
    private ItemView itemView;

    void Start()
    {
    }

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    void Update()
    {

    }

    public override void RefreshView()
    {
        if (string.IsNullOrEmpty(arg))
            return;
        // Cleared first so an argument that no longer matches any raid leaves no earlier lot
        // behind.
        raidItem = null;
        for (int i = 0; i < Single<UnionInfo>.Instance.raids.Count; i++)
        {
            if (Single<UnionInfo>.Instance.raids[i]._id.Equals(arg))
            {
                raidItem = Single<UnionInfo>.Instance.raids[i];
                break;
            }
        }
        if (raidItem != null)
        {
            Debug.Log(">>>>>>>>>>>>>>>>raidItem.item:" + raidItem.item);
            auction = StaticDatar.GetSingle().m_clubRaidAuction_dic.GetElement(raidItem.item);
            if (auction == null)
                return;
            // For example, with floor 500 and an existing bid of 800, the price starts at 800;
            // with no bid (0) it starts at 500.
            curPrice = Mathf.Max(auction.floor, raidItem.auction.my);

            // Created on the first refresh and reused on later refreshes.
            if (itemView == null)
                itemView = Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), root, 5, Components) as ItemView;
            itemView.NameLabel.enabled = false;
            itemView.CanOperate = false;
            ItemModel itemModel = GameInfo.GetItemModeById(auction.id, -1);
            itemModel.CountMsg = string.Empty;
            itemView.Initialize(itemModel);
            inc = auction.inc;
            name.text = Utility.RemoveColor(itemModel.Name);
            name.gradientTop = Utility.GetQualityColor((Utility.QualityColor)itemModel.Quality);
            decreaseVal.text = increaseVal.text = inc.ToString();
            floorAuction.text = auction.floor.ToString();
        }
        if (raidItem == null)
            return;
        count.text = raidItem.auction.all.ToString();

        // RefreachBtnState runs as the sync callback, so it sees fresh DKP.
        Single<UnionInfo>.Instance.SyncDKP(RefreachBtnState);
    }

    void RefreachBtnState()
    {
        if (auction == null)
            return;
        Debug.Log("curPrice:" + curPrice);
        price.text = curPrice.ToString();
        // The existing bid is added back because it is already paid. Example: DKP 300, my 800,
        // curPrice 1000, inc 100 gives 1100 <= 1100, so raising stays enabled.
        if (curPrice + inc <= Single<UnionInfo>.Instance.DKP + raidItem.auction.my)
        {
            Utility.SetBtnState(increaseBtn, true);
        }
        else
        {
            Utility.SetBtnState(increaseBtn, false);
        }
        // Lowering stops at the higher of the floor and the existing bid, the same value
        // RefreshView starts from.
        int minValue = Mathf.Max(auction.floor, raidItem.auction.my);
        if (curPrice - inc >= minValue)
        {
            Utility.SetBtnState(decreaseBtn, true);
        }
        else
        {
            Utility.SetBtnState(decreaseBtn, false);
        }
    }

    public void OnIncrease()
    {
        if (auction == null)
            return;
        curPrice += inc;
        RefreachBtnState();
    }

    public void OnDecrease()
    {
        if (auction == null)
            return;
        curPrice -= inc;
        RefreachBtnState();
    }

    public void OnConfirm()
    {
        if (raidItem == null)
            return;
        // A bid must beat the player's own current bid; otherwise a localized popup is shown and
        // nothing is sent.
        if (curPrice <= raidItem.auction.my)
        {
            Single<UIHandler>.Instance.ShowPopView(Localization.Get(4500), -1);
            return;
        }
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("key", raidItem._id);
        // For example, curPrice 1000 over an existing 800 sends 200.
        arg.AddParam("value", curPrice - raidItem.auction.my);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_RAID_LOOTRAISE, arg, OnAuctionResponse);
    }

    void OnAuctionResponse(uint id, object msg)
    {
        NetMsg nm = msg as NetMsg;
        // An existing bid of 0 means this is the player's first bid on the lot, so the bidder
        // count grows by one.
        if (raidItem.auction.my == 0)
            raidItem.auction.all++;
        // This must run before my is updated below, because the deduction uses the old bid.
        GameInfo.UserInfo.DKP -= (curPrice - raidItem.auction.my);
        GameInfo.SyncUserDataAndShow(nm.cache);
        raidItem.auction.my = curPrice;
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public void OnCancel()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
}
