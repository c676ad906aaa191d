/*
 * Fills one row of the gold purchase history. It shows the diamonds paid, the gold received and a
 * bonus label whose gradient colour steps up with the multiplier p, and reads only the fields c, v
 * and p.
 */
using UnityEngine;
using NetworkFrame;
using GameCore;

public class BuyGoldNode : Node {

    public UILabel costNum;
    public UILabel getNum;
    public UILabel tip;

    public override void SetInfo(object item)
    {
        BuyItem data = item as BuyItem;
        costNum.text = data.c.ToString();
        int level = data.p;
        // Gold shown is v times p. Example: v 1000 and p 3 give 3000 with a blue gradient and the
        // bonus text; p 0 or 1 leaves the tip empty.
        getNum.text = (data.v * level).ToString();
        tip.applyGradient = true;
        switch (level)
        {
            case 0:
                tip.text = string.Empty;
                break;
            case 1:
                tip.text = string.Empty;
                break;
            case 2:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Green);
                tip.text = Localization.Get(4190, level);
                break;
            case 3:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Blue);
                tip.text = Localization.Get(4190, level);
                break;
            case 4:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Purple);
                tip.text = Localization.Get(4190, level);
                break;
            case 5:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Orange);
                tip.text = Localization.Get(4190, level);
                break;
            // Any multiplier of 6 or more falls through to red.
            default:
                tip.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Red);
                tip.text = Localization.Get(4190, level);
                break;
        }

    }
}
