/// <summary>
/// Chat channels as the chat server numbers them (ChatInfo.cid); the chat page's tabs are channels
/// 1 on (world, recruiting, union, team).
/// </summary>
public enum CHANNEL
{
    WORLD = 1,
    INVENTION = 2,
    CLUB = 3,
    TEAM = 4,
    PRIVATE = 5,
    INVIT = 6,
    BROADCAST = 7,
}
