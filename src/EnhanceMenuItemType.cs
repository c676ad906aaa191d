/// <summary>
/// Five menu items numbered 0 to 4, LevelUp first and Evolve last.
/// </summary>
public enum EnhanceMenuItemType
{
    LevelUp,
    PowerUp,
    Inhert,
    RandAttr,
    Evolve
}
