/*
 * Helpers for player titles: one turns a title's table entry into a gradient label style, and two
 * work out whether the player holds a title and when it expires. TitleAvalible depends on
 * TitleExpire using DateTime.MinValue to mean "not owned" and DateTime.MaxValue to mean "never
 * expires".
 */
using GameCore;
using System;
using UnityEngine;



public static class TitleHelper
{
    public static  LabelModel GetTitleLabelStyle(int titleId)
    {
        // The label text is the title name in square brackets, and the gradient runs from upColor
        // at the top to downColor at the bottom, both at full alpha.
        LabelModel style = new LabelModel();
        style.IsGradient = true;
        style.Tint = Color.white;
        JDNTitle t = StaticDatar.G.m_NTitle_dic.GetElement(titleId); 
        style.Text = "[ " + t.name + " ]";
        style.TopColor = GameCore.Utility.GetColorFrom16(t.upColor, 1.0f);
        style.BottomColor = GameCore.Utility.GetColorFrom16(t.downColor, 1.0f);
        return style;
    }

    public static bool TitleAvalible(int titleId)
    {
        DateTime dt = TitleExpire(titleId);
        // MinValue is the marker for a title the player does not have. A permanent title returns
        // MaxValue, so it always passes the time check below.
        if (dt == DateTime.MinValue) return false;
        return dt >= ServerTime.Now;
    }

    public static DateTime TitleExpire(int titleId)
    {
        if (GameInfo.UserInfo.title.ContainsKey(titleId.ToString()))
        {
            double ts = (double)GameInfo.UserInfo.title[titleId.ToString()];
            // Any stored value that is not positive, including a negative one, is treated as
            // permanent.
            if (ts > 0)
            {
                return Single<ServerTime>.Instance.ConvertFromTimestamp(ts);
            }
            else //0为永久
            {
                return DateTime.MaxValue;
            }
        }
        else
        {
            return DateTime.MinValue;
        }
       
    }

}

namespace GameCore
{
    public class TeamInfo
    {
        public int id;
    }
}
