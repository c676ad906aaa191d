/*
 * Reads the player's VIP level against the static VIP table: the current row, the highest level id
 * and whether that level is reached.
 */
using GameCore;

public static class VipHelper
{
    public static JDvip CurVipInfo
    {
        get
        {
            return StaticDatar.G.m_vip_dic.GetElement(GameInfo.UserInfo.Vip);
        }
    }

    public static int TopVipLevel
    {
        get
        {
            // Takes the id of the last entry as the top level, so the list must not be empty.
            return StaticDatar.G.m_vip_list[StaticDatar.G.m_vip_list.Count - 1].id;
        }
    }

    public static bool ReachTopVipLevel
    {
        get
        {
            return GameInfo.UserInfo.Vip >= TopVipLevel;
        }
    }
}
