/// <summary>
/// Bit values 0,1,2,4,8,16, so limits can be OR-ed, e.g. NoEnhance|LowerLevel is 5.
/// </summary>
public enum InhertLimitType
{
    None = 0,
    NoEnhance = 1,
    NotSamePart = 1 << 1,
    LowerLevel = 1 << 2,
    LowerPower = 1 << 3,
    TargetSelected = 1 << 4
}
