/// <summary>
/// Depths of the units of the equipment pages: menu, selector and menu bar, consumed items, and
/// the equipment shown large.
/// </summary>
public enum EUnitLayer
{
    NodeUI = 0,
    Normal = 1,
    Item = 3,
    Low = 16,
}
