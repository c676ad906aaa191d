using UnityEngine;
using ResourceLoad;
using GameCore;
using NetworkFrame;

/// <summary>
/// Renders one pray record as a single line of text.
/// </summary>
public class PrayNode : Node
{
    public UILabel info;
    public UISprite bg;

    public override void SetInfo(object obj)
    {
        PrayInfo record = obj as PrayInfo;

        // Rows alternate backgrounds: rows 0, 2, 4 show bg, and odd rows do not.
        bg.enabled = NodeIndex % 2 == 0;

        string pray = StaticDatar.GetSingle().m_clubPray_dic.GetElement((record.pray)).PrayName;
        // Only the first reward item is shown, so record.item needs at least one entry.
        info.text = Utility.YellowColor(record.name) + Localization.Get(4333) + " " + pray + " " + Localization.Get(4334) + " " + StaticDatar.GetSingle().m_item_dic.GetElement(record.item[0].id).name + Utility.BlueColor("+" + record.item[0].num) + " " + Localization.Get(4505) + Utility.BlueColor("+" + record.point);

    }


}
