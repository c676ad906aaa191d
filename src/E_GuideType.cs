/// <summary>
/// The help guide of the offline arena.
/// </summary>
public enum E_GuideType
{
    PVP = 23,
}
