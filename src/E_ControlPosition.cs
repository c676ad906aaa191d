/// <summary>
/// Depths a page gives its controls: the top bar above, the tab menu at the page's own.
/// </summary>
public static class E_ControlPosition
{
    public const int Relative = 0;
    public const int Top = 4;
}
