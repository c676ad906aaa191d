/// <summary>
/// Event names of the valkyrie pages.
/// </summary>
public static class EventName
{
    /// <summary>
    /// Each value is its constant's own name, so changing a value changes the event string that
    /// every sender and listener using the constant sees.
    /// </summary>
    public const string InputLock = "InputLock";
    public const string InputUnlock = "InputUnlock";
    public const string UserInfoChanged = "UserInfoChanged";
    public const string ValkyrjaLight = "ValkyrjaLight";
    public const string ValkyrjaRankUp = "ValkyrjaRankUp";
    public const string ValkyrjaRankUpEnd = "ValkyrjaRankUpEnd";
    public const string ValkyrjaRankUpModal = "ValkyrjaRankUpModal";
}
