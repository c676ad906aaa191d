// The network layer's jobs through the program's own NetworkHandler and GameRequest against the
// server stand-in, started on a free loopback port: a new account logs in, a wrong password is
// refused, the server list, a role created and listed; and the error paths: a server error code and
// a time-out, and a request the server did not answer sent again on the player's word.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

public class ServerStandIn : IDisposable
{
    public readonly string Url;
    private readonly System.Diagnostics.Process mServer;

    public ServerStandIn()
    {
        // Port 0 makes the OS pick a free loopback port; the listener is stopped right after
        // reading it so that the server process can bind the same number.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string dir = AppContext.BaseDirectory;
        // Takes the folder that holds the test build's target folder, such as Debug for a base of
        // bin/Debug/<target>/, so the server is run from the same configuration's output.
        string config = new DirectoryInfo(dir).Parent.Name;
        // Climbs from the base directory to the solution root, the first folder that contains
        // Program.sln; the server's build path is built from there.
        while (!File.Exists(Path.Combine(dir, "Program.sln")))
        {
            // The trailing separator is trimmed first because GetDirectoryName of ".../bin/"
            // returns ".../bin" itself, so without the trim the first step would not climb.
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        }
        // Runs the server DLL with dotnet and passes the chosen port as its only argument;
        // standard output is redirected so that it can be read below.
        var start = new ProcessStartInfo("dotnet", Path.Combine(dir, "stubs/Server/bin", config, "net10.0/Server.dll") + " " + port)
        {
            RedirectStandardOutput = true,
        };
        mServer = System.Diagnostics.Process.Start(start);
        // A request left waiting by the class before (its server gone) would hold the queue.
        NetworkHandler.Instance.Clear();
        // Blocks until the server writes its first line of output, so that no request goes out
        // before that line.
        mServer.StandardOutput.ReadLine();
        Url = "http://127.0.0.1:" + port;
        // Both URLs are set here and again in each test class's constructor, because some tests
        // point them elsewhere.
        NetworkInitializer.LoginURL = Url;
        NetworkInitializer.GameURL = Url;
    }

    public void Dispose()
    {
        // Drops any request still queued, so that a request bound for this server does not wait
        // ahead of the next fixture's requests after the kill.
        NetworkHandler.Instance.Clear();
        mServer.Kill();
    }
}

/// <summary>
/// All tests in this class share one server process, so names registered by one test stay taken for
/// the others.
/// </summary>
public class NetworkTests : IClassFixture<ServerStandIn>
{
    private readonly ServerStandIn mServer;

    public NetworkTests(ServerStandIn server)
    {
        mServer = server;
        // The URLs are reset for every test because the retry and time-out tests point them at
        // other addresses.
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    // Runs frames until the request has answered, as the engine's loop would.
    private static object Send(uint id, NetworkArgument args, bool expectError = false)
    {
        object reply = null, error = null;
        // The first callback gets the reply and the second gets the error; whichever fires first
        // ends the loop below.
        NetworkHandler.Instance.Request(id, args, (msgId, msg) => reply = msg, (msgId, err) => error = err);
        var clock = Stopwatch.StartNew();
        // Each RunFrame advances the engine by 0.02 s, so the handler's work and callbacks happen
        // inside this loop; ten seconds of wall time is the cap.
        while (reply == null && error == null && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.RunFrame(0.02f);
        }
        // Fails when the side the caller expects is still null; the message shows the reply and
        // the error's msg, which is null when the error is not a NetMsg.
        Assert.True(expectError ? error != null : reply != null, "reply " + reply + " error " + (error as NetMsg)?.msg);
        return expectError ? error : reply;
    }

    private static NetworkArgument Args(params string[] pairs)
    {
        var args = new NetworkArgument();
        // The pairs are read two at a time as name then value, so their count must be even:
        // ("username", "a", "password", "b") gives two params.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            args.AddParam(pairs[i], pairs[i + 1]);
        }
        return args;
    }

    private static ServerToken NewAccount(string name)
    {
        // Send asserts that the registration reply came, so each test needs a name that no other
        // test on this server has registered.
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, Args("username", name, "password", "secret"));
        return (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, Args("username", name, "password", "secret"));
    }

    [Fact]
    public void NewAccountRegistersAndLogsIn()
    {
        ServerToken token = NewAccount("newcomer");
        Assert.False(string.IsNullOrEmpty(token.data.oid));
        Assert.False(string.IsNullOrEmpty(token.data.token));
        // A new account has entered no role yet, so its login part is empty.
        Assert.Null(token.data.login);
    }

    [Fact]
    public void WrongPasswordIsRefusedByTheServer()
    {
        NewAccount("careful");
        // With expectError the refusal comes back from the error callback as a NetMsg.
        var error = (NetMsg)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, Args("username", "careful", "password", "guess"), true);
        Assert.NotEqual(0, error.code);
        Assert.Equal("PasswordWrong", error.msg);
    }

    [Fact]
    public void ServerListNamesTheServersAndTheirAddress()
    {
        var list = (ServerMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_LIST, Args("affcode", "main", "version", "1", "platform", "0"));
        Assert.Equal(2, list.data.rows.Count);
        Assert.All(list.data.rows, s => Assert.Equal(mServer.Url, "http://" + s.host));
    }

    [Fact]
    public void CreatedRoleIsListedAndChecksIn()
    {
        ServerToken token = NewAccount("builder");
        var roles = (ServerListMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, Args("sid", "1", "oid", token.data.oid));
        // A fresh account has no role on server 1 before the create.
        Assert.Empty(roles.data);
        var created = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, Args("oid", token.data.oid, "token", token.data.token, "name", "Builder", "zhiye", "2"));
        roles = (ServerListMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, Args("sid", "1", "oid", token.data.oid));
        // Assert.Single both checks that exactly one role is listed and returns it for the id
        // comparison.
        Assert.Equal(created.data._id, Assert.Single(roles.data)._id);
        Assert.Equal("Builder", roles.data[0].name);
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, Args("uid", created.data._id, "oid", token.data.oid, "token", token.data.token));
        Assert.Equal("Builder", checkin.data["name"]);
        // The data is read by key, and a newly created role checks in at level 1.
        Assert.Equal(1, checkin.data["lv"]);
        Assert.NotNull(checkin.data.item);
    }

    // The server out of reach: the request asks whether to try again, and the retry confirmed once
    // the server is back brings the reply.
    [Fact]
    public void ARequestTheServerDoesNotAnswerIsSentAgainOnConfirm()
    {
        // The retry dialog is made through the UIHandler singleton, so one is installed here and
        // released at the end.
        Single<UIHandler>.Instance = new UIHandler();
        // Points both URLs at a loopback port where nothing answers, so the request fails to
        // connect.
        NetworkInitializer.LoginURL = NetworkInitializer.GameURL = "http://127.0.0.1:9";
        object reply = null;
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, Args("sid", "1", "oid", "nobody"), (id, msg) => reply = msg, (id, err) => reply = err);
        var clock = Stopwatch.StartNew();
        Dialog dialog = null;
        // Polls each frame for a Dialog object, the sign that the handler is asking whether to try
        // again.
        while (dialog == null && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.RunFrame(0.02f);
            dialog = UnityEngine.Object.FindObjectOfType<Dialog>();
        }
        // The failure has called neither callback; the request waits on the dialog.
        Assert.Null(reply);
        // Both URLs point back at the server before the confirm, so the resent request reaches it.
        NetworkInitializer.LoginURL = NetworkInitializer.GameURL = mServer.Url;
        Transform confirm = dialog.transform.Find("Offset/ConfirmButton");
        // Delivers the click to the dialog's confirm button the same way a touch does.
        UICamera.Notify(confirm.gameObject, "OnClick", null);
        while (reply == null && clock.Elapsed.TotalSeconds < 20)
        {
            EngineHost.RunFrame(0.02f);
        }
        // Both callbacks set reply, so the server's refusal of the unknown oid arrives here as a
        // NetMsg, which proves that the resent request reached the server.
        Assert.Equal("AccountLogout", ((NetMsg)reply).msg);
        Single<UIHandler>.Instance.ReleaseImmediately();
    }

    [Fact]
    public void GameRequestKeepsTheServersErrorCode()
    {
        NewAccount("coded");
        var request = new GameRequest(NetworkCmd.NC_MSG_PLATFROM_LOGIN, Args("username", "coded", "password", "nope"), false);
        var clock = Stopwatch.StartNew();
        // The loop waits while the request is still pending; the frames drive it just as they
        // drive NetworkHandler.
        while (request.keepWaiting && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.RunFrame(0.02f);
        }
        Assert.Null(request.response);
        // The refusal came from the server, not from HTTP, so httpError stays false and error
        // carries the server's code.
        Assert.False(request.httpError);
        Assert.Equal(103, request.error.code);
    }

    [Fact]
    public void SilentServerTimesOutAsAnHttpError()
    {
        // The started listener accepts connections but never reads or replies, so the request
        // connects and then waits.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        // mTimeLimit is static and shared, so its value is saved here and restored in the finally
        // block together with GameURL.
        int limit = NetworkInitializer.mTimeLimit;
        try
        {
            NetworkInitializer.mTimeLimit = 1;
            NetworkInitializer.GameURL = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port;
            var request = new GameRequest(NetworkCmd.NC_MSG_PING, new NetworkArgument(), false);
            var clock = Stopwatch.StartNew();
            while (request.keepWaiting && clock.Elapsed.TotalSeconds < 10)
            {
                EngineHost.RunFrame(0.02f);
            }
            // With a limit of 1, the request has to give up after at least 0.9 s and well before
            // the 10 s cap of the loop.
            Assert.InRange(clock.Elapsed.TotalSeconds, 0.9, 5);
            Assert.True(request.httpError);
            Assert.Null(request.response);
        }
        finally
        {
            NetworkInitializer.mTimeLimit = limit;
            NetworkInitializer.GameURL = mServer.Url;
            silent.Stop();
        }
    }
}
