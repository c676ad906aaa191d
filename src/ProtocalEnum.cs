/// <summary>
/// The skill requests of the skill and rune detail views (NetworkCmd's skill commands).
/// </summary>
public enum ProtocalEnum : uint
{
    SkillLevelUp = (uint)NetworkFrame.NetworkCmd.NC_MSG_SKILL_LEVELUP,
    SyncSkillUnit = (uint)NetworkFrame.NetworkCmd.NC_MSG_SKILL_RUNE,
    GetSkillPageData = (uint)NetworkFrame.NetworkCmd.NC_MSG_SKILL_DATA,
}
