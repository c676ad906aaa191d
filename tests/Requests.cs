// The program's own requests as the tests send them: the request goes through NetworkHandler and
// frames run until it is answered or refused (10 s at most).
using System.Diagnostics;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

static class Requests
{
    // The reply or the refusal, whichever comes first; null when neither came.
    public static NetMsg Send(NetworkCmd id, params string[] pairs)
    {
        var args = new NetworkArgument();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            args.AddParam(pairs[i], pairs[i + 1]);
        }
        object reply = null;
        NetworkHandler.Instance.Request((uint)id, args, (msgId, msg) => reply = msg, (msgId, err) => reply = err);
        var clock = Stopwatch.StartNew();
        while (reply == null && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.RunFrame(0.02f);
        }
        return (NetMsg)reply;
    }

    // The seeded veteran checked in as the login does (the role it entered last): its cookie.
    public static string VeteranCookie()
    {
        var token = (ServerToken)Send(NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", "veteran", "password", "vet1234");
        var checkin = (CheckinMsg)Send(NetworkCmd.NC_MSG_CHECKIN, "uid", token.data.login.uid, "oid", token.data.oid, "token", token.data.token);
        return (string)checkin.data["cookie"];
    }

    // A role of the account checked in as the login does (the given one, the one entered last or the
    // first of server 1), its cookie kept as the program keeps it.
    public static UserDataMsg CheckIn(string name, string password, string uid = null)
    {
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", name, "password", password);
        uid ??= token.data.login?.uid ?? ((ServerListMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, false, "sid", "1", "oid", token.data.oid)).data[0]._id;
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, false, "uid", uid, "oid", token.data.oid, "token", token.data.token);
        GameInfo.Cookie = (string)checkin.data["cookie"];
        return checkin.data;
    }

    // A new account's Warrior on the veteran's server 1 (the seed's template), checked in: its uid.
    public static string NewRole(string name)
    {
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, false, "username", name, "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", name, "password", "secret");
        Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, false, "sid", "1", "oid", token.data.oid);
        var role = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, false, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        CheckIn(name, "secret", role.data._id);
        return role.data._id;
    }

    // The reply, or with refused the refusal, which must have come.
    public static object Send(uint id, bool refused, params string[] pairs)
    {
        var args = new NetworkArgument();
        for (int i = 0; i < pairs.Length; i += 2) args.AddParam(pairs[i], pairs[i + 1]);
        object reply = null, error = null;
        NetworkHandler.Instance.Request(id, args, (msgId, msg) => reply = msg, (msgId, err) => error = err);
        var clock = Stopwatch.StartNew();
        while (reply == null && error == null && clock.Elapsed.TotalSeconds < 10) EngineHost.RunFrame(0.02f);
        Assert.NotNull(refused ? error : reply);
        return refused ? error : reply;
    }
}
