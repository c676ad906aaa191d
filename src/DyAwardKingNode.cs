/*
 * Fills one arena rank reward row from a JDArenaKing. The first award entry is shown as an item
 * view with count 1 and a blank count message. The second entry's icon and count go into a
 * separate sprite and label.
 */
using UnityEngine;
using System.Linq;
using GameCore;

public class DyAwardKingNode : Node
{
    public Transform root;
    public UILabel number;
    public UILabel tip;
    public UILabel award_label;
    public UISprite icon;
    public UISprite bg;
    private ItemView iv;

    public override void SetInfo(object o)
    {

        JDArenaKing info = o as JDArenaKing;

        Debug.Log("DyAwardKingNode:");

        // Rows with fewer than two award entries are left unchanged.
        if (info.awarditem.Count < 2)
        {
            return;
        }
        if (iv == null)
        {
            // Created under root on the first call and reused afterwards.
            GameObject iGo = Single<UIHandler>.Instance.GetUnitInstance("ItemUnit", root, Vector3.one);
            iv = iGo.GetComponent<ItemView>();
        }
        ItemModel m = GameInfo.GetItemModeById(info.awarditem[0].key,1);
        m.CountMsg = string.Empty;
        iv.Initialize(m);
        tip.text = info.name;
        number.text = info.id.ToString();

        ItemModel m2 = GameInfo.GetItemModeById(info.awarditem[1].key, info.awarditem[1].num);
        icon.spriteName = m2.IconName;
        award_label.text = m2.Count.ToString();
        bg.color = Utility.ListSelectColor;
    }
}
