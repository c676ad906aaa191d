/// <summary>
/// Help guides of the equipment selector (level-up 6, power-up 7, random attribute 8, evolve 10).
/// </summary>
public enum EGuideType
{
    GetRandAttr = 8,
}
