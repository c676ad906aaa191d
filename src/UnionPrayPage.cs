/*
 * The club's prayer page. Its prefab binds nothing, so the page is a plain View; the club pages ask
 * ShowNotification whether a prayer is left today.
 */
using GameCore;

public class UnionPrayPage : View
{
    /// <summary>
    /// True while today's prayers (the dayClubPray day counter) stay under the VIP's limit.
    /// </summary>
    public static bool ShowNotification()
    {
        return GameInfo.UserInfo.record.GetVal("dayClubPray") < Single<UnionInfo>.Instance.MaxPrayCount;
    }
}
