/// <summary>
/// Explicit ids: Diamond through ZSB are 10001–10006, VIPExp 10017, Level 1000001, VIP 1000002.
/// </summary>
public enum CostResourceType
{
    Diamond = 10001,
    Gold,
    Exp,
    Power,
    Energy,
    ZSB = 10006,
    Level = 1000001,
    VIP,
    VIPExp = 10017,

    /// <summary>
    /// 技能点
    /// </summary>
    SkillPoint = 10020
}
