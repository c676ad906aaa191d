/// <summary>
/// The depth of a page's unit layer (the menu bar).
/// </summary>
public enum ELayerMask
{
    Unit = 1,
}
