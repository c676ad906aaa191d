namespace Ff2.Core.Data.Net
{
    /// <summary>
    /// A skill's casting style (JDNSkillSub.t_t), by the values of SkillTakeLimit.
    /// </summary>
    public enum SkillTakeType
    {
        ATTACK = (int)SkillTakeLimit.NORMAL, // 普通技能,需要目标
    }
}
