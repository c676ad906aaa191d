/// <summary>
/// What a fight notifier message from the fight server reports (its status): the fight starting,
/// loading, progress, a message, an error, anything else.
/// </summary>
public static class FightMotiType
{
    public const int START_FIGHT = 1;
    public const int LOAD = 2;
    public const int PROCESS = 3;
    public const int MSG = 4;
    public const int ERROR = 5;
    public const int OTHER = 6;
}
