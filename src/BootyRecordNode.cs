/*
 * Fills one row of the loot log from a RaidItem. A row with a dealer shows the item, the winner's
 * name and the DKP price. A row with no dealer shows the item and the recycle value from the
 * auction config. Both kinds show how many days ago it happened.
 */
using UnityEngine;
using System;
using GameCore;

public class BootyRecordNode : Node
{
    public GameObject ownerMode;
    public GameObject NoOwnerMode;
    public UILabel time;
    public UILabel name;
    public UILabel dkp;
    public UILabel itemName;
    public UISprite bg;
    public UILabel itemName2;
    public UILabel gxd;
    public override void SetInfo(object o)
    {
        NetworkFrame.RaidItem info = o as NetworkFrame.RaidItem;
        ItemModel itemModel = GameInfo.GetItemModeById(info.item, -1);
        if (info.dealer != null)
        {
            ownerMode.SetActive(true);
            NoOwnerMode.SetActive(false);
            itemName.text = itemModel.Name;
            dkp.text = info.dealer.price + "dkp";
            name.text = info.dealer.name;
        }
        else
        {
            ownerMode.SetActive(false);
            NoOwnerMode.SetActive(true);
            itemName2.text = itemModel.Name;
            gxd.text = StaticDatar.GetSingle().m_clubRaidAuction_dic.GetElement(info.item).recycle.ToString();
        }

        // info.time is in milliseconds, so it is divided by 1000 to get the seconds the day count
        // expects.
        int day = Single<ServerTime>.Instance.BeforeDaysBySecond((int)(info.time / 1000), true);
        // After the decrement, a result of 0 or less shows localized text 4305 in place of a day
        // count.
        day--;
        if (day <= 0)
            time.text = Localization.Get(4305);
        else
            time.text = Localization.Get(4527, day);
        // The background shows only on even-indexed rows, so rows alternate.
        bg.enabled = NodeIndex % 2 == 0;
    }
}
