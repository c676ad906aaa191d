/// <summary>
/// A team room's status as the match server reports it (Room.status).
/// </summary>
public static class RoomState
{
    public const uint ROOM_STATE_WAIT = 0;
    public const uint ROOM_STATE_MATCHING = 1;
    public const uint ROOM_STATE_COMPLETE = 2;
}
