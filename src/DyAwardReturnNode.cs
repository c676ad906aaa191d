/*
 * Shows one recharge rebate tier from a JDAwardReturn. The entry's id indexes GameInfo.returnData;
 * that value fills the charge label, and twice the value fills the return label. A positive value
 * marks the tier as reached: the selection sprite shows and both backgrounds turn green, otherwise
 * they are blue.
 */
using UnityEngine;
using GameCore;

public class DyAwardReturnNode : Node
{
    public UISprite slotSelect;
    public UILabel info;

    public UILabel chargeValLbl;
    public UILabel returnValLbl;

    public UISprite bg;
    public UISprite titleBg;

    public override void SetInfo(object o)
    {
        JDAwardReturn entry = o as JDAwardReturn;

        bool has = false;
        if (chargeValLbl != null && returnValLbl != null)
        {
            chargeValLbl.text = Single<GameInfo>.Instance.returnData[entry.id].ToString();
            returnValLbl.text = (Single<GameInfo>.Instance.returnData[entry.id] * 2).ToString();
        }

        has = Single<GameInfo>.Instance.returnData[entry.id] > 0;
        slotSelect.enabled = Single<GameInfo>.Instance.returnData[entry.id] > 0;
        info.text = entry.conditionDes;

        if (has == true)
        {
            Color c = Utility.GetUIColor(Utility.QualityColor.QC_Green);
            titleBg.color = c;
            bg.color = c;
        }
        else
        {
            Color c = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
            titleBg.color = c;
            bg.color = c;
        }
    }
}
