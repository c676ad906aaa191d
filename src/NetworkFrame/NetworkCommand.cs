/*
 * One registered server request: its numeric id, the URL pattern ({0} is the login-server branch or
 * the game-server base URL), the reply class the answer is read into, and how it is sent.
 */
namespace NetworkFrame
{
    public class NetworkCommand
    {
        public const uint Lots = (uint)NetworkCmd.NC_MSG_RISK_ROLL;

        public uint mId;
        public string mUrl;
        public string mRuntimeClass;
        public bool isBlock;
        public bool loginServer;
        public bool isBackGround;
    }

    public enum NetworkCommandCode
    {
        EQUIP_RAND_ATTR = (int)NetworkCmd.NC_MSG_EQUIP_RANDATTR,
    }
}
