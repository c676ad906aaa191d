/// <summary>
/// Explicit codes 0 to 5, then NO_AUTO_PVE implicitly takes the value 6.
/// </summary>
public enum FightUIMode
{
    PVE = 0,
    UNDER = 1,
    PVP1 = 2,
    PVP3 = 3,
    ZC=4,
    SIMPLE_PVE = 5,
    NO_AUTO_PVE
}
