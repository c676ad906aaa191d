/*
 * One request on its way: queued (WILL_BE_SEND), on the wire (PROCESSING), failed and waiting for
 * the player's retry choice (WAITING), or done (IDLE).
 */
namespace NetworkFrame
{
    public class NetworkMsgRoutine
    {
        public NetworkCommand mCommand;
        public NetworkArgument mArgs;
        public NetworkCallback mCallback;
        public NetworkErrorCallback mErrorCallback;
        public ROUTINE_STATE CurState = ROUTINE_STATE.WILL_BE_SEND;

        public NetworkMsgRoutine(NetworkCommand command, NetworkArgument args, NetworkCallback callback, NetworkErrorCallback errorCallback)
        {
            mCommand = command;
            mArgs = args ?? new NetworkArgument();
            mCallback = callback;
            mErrorCallback = errorCallback;
        }

        public string Url
        {
            get
            {
                if (mCommand.loginServer)
                {
                    return NetworkInitializer.LoginURL + "/" + string.Format(mCommand.mUrl, GameCore.Config.affcode);
                }
                return string.Format(mCommand.mUrl, NetworkInitializer.GameURL);
            }
        }
    }
}
