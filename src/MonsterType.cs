/// <summary>
/// Four values coded 1 to 4: NORMAL, AD_LEVEL, TRAP, then DESTROY.
/// </summary>
public enum MonsterType
{
    NORMAL = 1,
    AD_LEVEL,
    TRAP,
    DESTROY
}
