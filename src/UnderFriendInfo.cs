using ElnoDor;

/// <summary>
/// A player seated in the room page's team room.
/// </summary>
public class UnderFriendInfo
{
    public RoomPage Page;
    public Player Player;

    public UnderFriendInfo(RoomPage page, Player player)
    {
        Page = page;
        Player = player;
    }

    public string UID
    {
        get { return Player.playerid; }
    }
}
