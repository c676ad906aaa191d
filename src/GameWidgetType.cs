/// <summary>
/// The depth of a page's top bar control.
/// </summary>
public static class GameWidgetType
{
    public const int TopBar = 4;
}
