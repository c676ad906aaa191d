/// <summary>
/// 战斗公用定义
/// </summary>
public static class R3
{
    /// <summary>
    /// Rows of a fighter's attribute table (R3HeroInfo.GetAtts), each at the AttType index it
    /// stands for.
    /// </summary>
    public enum Att
    {
        HP = (int)AttType.MAX_HEALTH,
        ATK_MAX = (int)AttType.PHY_ATTACK,
        DEF = (int)AttType.PHY_DEFENCE,
    }
}
