namespace Ff2.Core.Data.Net
{
    /// <summary>
    /// The target limit of an attack skill (JDNSkillSub.t_a[0]), by the values of the global
    /// SkillTakeTargetLimit.
    /// </summary>
    public enum SkillTakeTargetLimit
    {
        NONE = (int)global::SkillTakeTargetLimit.ANY, // 不限
    }
}
