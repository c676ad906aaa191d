/// <summary>
/// Achievement types the client names itself (achievement types are 1000 and up, as TaskHelper
/// tells them from daily task types).
/// </summary>
public static class AchieveType
{
    public const int PAY_MONEY_RMB = 1001;
    public const int DIAMONDS_BUY = 1002;
    public const int TOTAL_DIAMONDS_BUY = 1003;
    public const int CONTINUOUS_LOGIN = 1004;
    public const int FriendShip_Count = 2001;
    public const int Union_Count = 2002;
}
