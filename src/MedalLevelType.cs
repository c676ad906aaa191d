/// <summary>
/// Five levels coded 1 to 5, so for example Level3 casts to 3.
/// </summary>
public enum MedalLevelType
{
    Level1 = 1,
    Level2,
    Level3,
    Level4,
    Level5
}
