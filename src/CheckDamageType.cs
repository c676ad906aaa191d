/// <summary>
/// Explicit codes Physic 1, Magic 2, All 3; the default 0 matches none.
/// </summary>
public enum CheckDamageType
{
    Physic = 1,
    Magic,
    All,
}
