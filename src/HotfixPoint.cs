/// <summary>
/// Six values numbered 0 to 5; None is 0 and the default.
/// </summary>
public enum HotfixPoint
{
    None,
    NetworkCallback,
    ShowPageCallback,
    ShowControlCallback,
    ButtonMessage,
    RefreshView
}
