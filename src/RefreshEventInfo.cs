/// <summary>
/// The refreshable event state TagsManager keeps for the session.
/// </summary>
public class RefreshEventInfo
{
}
