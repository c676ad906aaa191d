/*
 * One lot of the club's raid loot auction: the item, the highest bid and its bidder, the player's
 * own bid and the time left until the auction ends; its button opens the bidding page for the lot.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class AuctionNode : Node
{
    public UILabel nameLabel;
    public UILabel priceLabel;
    public UILabel dealerLabel;
    public UILabel myLabel;
    public UILabel timeLabel;
    public UIButton btn;

    RaidItem mItem;

    void Awake()
    {
        EventDelegate.Set(btn.onClick, OnAuction);
    }

    public override void SetInfo(object data)
    {
        mItem = data as RaidItem;
        nameLabel.text = InventoryController.GetName(mItem.item, string.Empty);
        priceLabel.text = mItem.dealer != null ? mItem.dealer.price.ToString() : "0";
        dealerLabel.text = mItem.dealer != null ? mItem.dealer.name : string.Empty;
        myLabel.text = mItem.auction.my.ToString();
        RefreshTime();
    }

    // A lot's bidding ends with the auction, at the hour that the page counts down to; the page's
    // countdown refreshes it each second.
    public void RefreshTime()
    {
        timeLabel.text = Utility.GetShortRemainTime(ServerTime.Now.Date.AddHours(Single<UnionInfo>.Instance.AuctionEndTime));
    }

    void OnAuction()
    {
        Single<UIHandler>.Instance.ShowPage("AuctionSetPage&" + mItem._id);
    }
}
