/// <summary>
/// Item ids of the arena currencies the arena's top bar shows.
/// </summary>
public enum Resource_Type
{
    Resource_Expoit = 10005,
    Resource_Prestige = 10006,
}
