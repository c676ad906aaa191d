/// <summary>
/// A tab that may be closed (shown but not selectable).
/// </summary>
public class ClosableTabModel : TabModel
{
    public bool IsClosed;
}
