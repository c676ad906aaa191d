// The chat between two roles against the server stand-in: each role checks in through the program's
// own requests and joins the message center's channel with its cookie; a world line said by one
// reaches the other stamped with its speaker and is listed by /chat/list, a private line reaches its
// one target and is listed to it alone; a role logged in again elsewhere is told to log out.
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using NetworkFrame;
using UnityEngine;
using Xunit;

public class ChatTests : IClassFixture<ServerStandIn>
{
    private readonly ServerStandIn mServer;

    public ChatTests(ServerStandIn server)
    {
        mServer = server;
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    private static object Send(uint id, params string[] pairs)
    {
        var args = new NetworkArgument();
        for (int i = 0; i < pairs.Length; i += 2) args.AddParam(pairs[i], pairs[i + 1]);
        object reply = null, error = null;
        NetworkHandler.Instance.Request(id, args, (msgId, msg) => reply = msg, (msgId, err) => error = err);
        var clock = Stopwatch.StartNew();
        while (reply == null && error == null && clock.Elapsed.TotalSeconds < 10) EngineHost.RunFrame(0.02f);
        return reply ?? error;
    }

    private static (string uid, string cookie, string name, ServerToken token) CheckIn()
    {
        string name = "chat" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", name, "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", "secret");
        Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
        var created = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, "uid", created.data._id, "oid", token.data.oid, "token", token.data.token);
        return (created.data._id, (string)checkin.data["cookie"], name, token);
    }

    private ClientWebSocket Join(string cookie)
    {
        var ws = new ClientWebSocket();
        ws.ConnectAsync(new Uri(mServer.Url.Replace("http", "ws") + "/socket.io/?EIO=4&transport=websocket"), CancellationToken.None).Wait();
        Receive(ws, "0");
        Say(ws, "40");
        Receive(ws, "40");
        Say(ws, "42[\"login\",{\"token\":\"" + cookie + "\"}]");
        return ws;
    }

    private static void Say(ClientWebSocket ws, string text) => ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None).Wait();

    private static string Receive(ClientWebSocket ws, string start)
    {
        var buffer = new byte[65536];
        while (true)
        {
            var got = ws.ReceiveAsync(buffer, new CancellationTokenSource(5000).Token).Result;
            var text = Encoding.UTF8.GetString(buffer, 0, got.Count);
            if (text.StartsWith(start)) return text;
        }
    }

    private string List(string cookie) => new HttpClient().PostAsync(mServer.Url + "/chat/list", new StringContent("%24id=" + cookie)).Result.Content.ReadAsStringAsync().Result;

    // The role logged in again elsewhere: the channel that held it hears AccountLogout (code 203),
    // which the message center answers with the forced relogin.
    [Fact]
    public void ARoleLoggedInElsewhereIsToldToLogOut()
    {
        var a = CheckIn();
        using var wa = Join(a.cookie);
        Thread.Sleep(200);
        Send((uint)NetworkCmd.NC_MSG_CHECKIN, "uid", a.uid, "oid", a.token.data.oid, "token", a.token.data.token);
        Assert.Contains("\"code\":203", Receive(wa, "42[\"usrError\""));
    }

    [Fact]
    public void WorldAndPrivateLinesReachTheOtherRole()
    {
        var a = CheckIn();
        var b = CheckIn();
        var c = CheckIn();
        using var wa = Join(a.cookie);
        using var wb = Join(b.cookie);
        Thread.Sleep(300);
        Say(wa, "42[\"chat\",{\"cid\":1,\"type\":0,\"msg\":\"hello world\"}]");
        var world = Receive(wb, "42[\"chat\"");
        Assert.Contains("hello world", world);
        Assert.Contains(a.name, world);
        Assert.Contains("hello world", List(c.cookie));

        Say(wa, "42[\"chat\",{\"cid\":5,\"type\":0,\"msg\":\"just you\",\"tar\":\"" + b.uid + "\"}]");
        Assert.Contains("just you", Receive(wb, "42[\"chat\""));
        Assert.Contains("just you", List(b.cookie));
        Assert.DoesNotContain("just you", List(c.cookie));
    }
}
