/*
 * Enters the game with the chosen role: checks in with the game server, takes the player's data
 * from the reply, remembers the server and role for the next start, loads the friend and mail
 * lists, connects the message center, loads the sign-in and first-pay rewards taken and the
 * time-limited gift and starts the game. Release drops a check-in still on its
 * way.
 */
using GameCore;
using NetworkFrame;

public class UserDataLoader
{
    private bool mLoading;

    public void Init()
    {
        mLoading = true;
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("uid", (string)GameInfo.UID);
        arg.AddParam("sid", Single<SelectServerState>.Instance.CurSID);
        arg.AddParam("oid", GameInfo.OID);
        arg.AddParam("token", GameInfo.Token);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CHECKIN, arg, OnCheckin);
    }

    public void Release()
    {
        mLoading = false;
    }

    private void OnCheckin(uint id, object msg)
    {
        if (!mLoading)
        {
            return;
        }
        mLoading = false;
        GameInfo.SetInfo(msg as CheckinMsg);
        Single<SelectServerState>.Instance.SaveLoginInfo();
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_GET_FRIEND_LIST, arg, (uint msgId, object reply) =>
        {
            Single<FriendData>.Instance.AddRange((reply as FriendListMsg).data);
        });
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_MAIL_LIST, arg, (uint msgId, object reply) =>
        {
            Single<MailPageData>.Instance.AddRange((reply as MailMsg).data.rows);
        });
        MessageCenter.GetSingle().StartConnect();
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_REWARD_DATA, arg, (uint msgId, object reply) =>
        {
            Single<SignInfo>.Instance.RewardData = (reply as RewardData).data;
        });
        // The main page shows the time-limited gift's button from this reply, so the game starts
        // once it is in.
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_LIMIT_GIFT, arg, (uint msgId, object reply) =>
        {
            GameInfo.Instance.timeGift = reply as TimeGiftMsg;
            Single<GameRooter>.Instance.StartGame();
        });
    }
}
