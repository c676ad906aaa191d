/*
 * Replies of the way in: the login server's token and server list, the game server's role list,
 * role creation and check-in.
 */
using System.Collections.Generic;

namespace NetworkFrame
{
    /// <summary>
    /// Reply shapes of the login steps, nested by class. ServerToken holds TokenData, which holds
    /// LastLogin, and ServerMsg holds ServerRows of ServerInfo. ServerRoleInfo is the shape of each
    /// role in ServerListMsg and also of the one role CreateMsg returns. CheckinMsg and
    /// AttrQueryMsg both use UserDataMsg, as one object or as a list, and LastServerMsg adds
    /// nothing to NetMsg.
    /// </summary>
    public class ServerToken : NetMsg
    {
        public TokenData data;
    }

    public class TokenData
    {
        public string oid;
        public string token;
        public LastLogin login;
    }

    public class LastLogin
    {
        public int sid;
        public string uid;
    }

    public class ServerMsg : NetMsg
    {
        public ServerRows data;
    }

    public class ServerRows
    {
        public List<ServerInfo> rows;
    }

    public class ServerInfo
    {
        public int sid;
        public string name;
        public string group;
        public string host;
        public string socket;
        public string pve_queue;
        public string pvp_queue;
        public int busy;
        public int stat;
    }

    public class ServerListMsg : NetMsg
    {
        public List<ServerRoleInfo> data;
    }

    public class ServerRoleInfo
    {
        public string _id;
        public string name;
        public int lv;
        public int zhiye;
        public long time;
        public List<EquipData> EPos;
        public WingInfo wing;
    }

    public class CreateMsg : NetMsg
    {
        public ServerRoleInfo data;
    }

    public class CheckinMsg : NetMsg
    {
        public UserDataMsg data;
    }

    public class AttrQueryMsg : NetMsg
    {
        public List<UserDataMsg> data;
    }

    public class LastServerMsg : NetMsg
    {
    }
}
