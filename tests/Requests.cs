// The program's own requests as the tests send them: the request goes through NetworkHandler and
// frames run until it is answered or refused (10 s at most).
using System.Diagnostics;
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
