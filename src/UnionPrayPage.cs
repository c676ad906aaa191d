/*
 * The club's prayer page: today's prayers against the VIP's limit, the club's prayer log
 * (/club/Award/praylogs) and a prayer of each clubPray row (/club/Award/pray), which pays the row's
 * cost and grants its items; the club pages ask ShowNotification whether a prayer is left today.
 */
using System.Text;
using GameCore;
using NetworkFrame;

public class UnionPrayPage : View
{
    public UILabel countLabel;
    public UILabel logLabel;

    public override bool FullScreen => false;

    /// <summary>
    /// True while today's prayers (the dayClubPray day counter) stay under the VIP's limit.
    /// </summary>
    public static bool ShowNotification()
    {
        return GameInfo.UserInfo.record.GetVal("dayClubPray") < Single<UnionInfo>.Instance.MaxPrayCount;
    }

    public override void RefreshView()
    {
        countLabel.text = GameInfo.UserInfo.record.GetVal("dayClubPray") + "/" + Single<UnionInfo>.Instance.MaxPrayCount;
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_PRAY_LIST, arg, (uint id, object msg) =>
        {
            StringBuilder log = new StringBuilder();
            foreach (PrayInfo pray in (msg as PrayListMsg).data)
            {
                log.AppendLine(pray.name + " " + StaticDatar.GetSingle().m_clubPray_dic.GetElement(pray.pray).PrayName + " +" + pray.point);
            }
            logLabel.text = log.ToString();
        });
    }

    public void OnPray1() { Pray(1); }
    public void OnPray2() { Pray(2); }
    public void OnPray3() { Pray(3); }

    private void Pray(int prayId)
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("id", prayId);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_AWARD_PRAY, arg, (uint id, object msg) =>
        {
            GameInfo.SyncUserDataAndShow((msg as NetMsg).cache);
            RefreshView();
        });
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
}
