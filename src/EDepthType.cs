/// <summary>
/// Depths of a page's parts: its menu control, its menu bar unit, the top bar and pop-up messages.
/// </summary>
public enum EDepthType
{
    CTRL = 0,
    UI = 1,
    TOP = 4,
    MESSAGE = 20,
}
