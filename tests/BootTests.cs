// The start as a new player meets it: host/ started against the server stand-in, driven through its
// standard input like the screen and the touch panel, from the logo to the main page: the opening
// battle skipped, a role created, the guide's first fight won on auto.
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

public class BootTests : IClassFixture<ServerStandIn>
{
    private readonly ServerStandIn mServer;

    public BootTests(ServerStandIn server)
    {
        mServer = server;
    }

    // Runs host/ with these commands and returns what it printed.
    private string Host(string commands)
    {
        // For a test assembly under .../bin/Debug/net10.0, dir is that folder and config is
        // "Debug". The host is then run from the same build configuration.
        string dir = Path.GetDirectoryName(typeof(ServerStandIn).Assembly.Location);
        string config = new DirectoryInfo(dir).Parent.Name;
        // This walks up one folder at a time until the folder that holds Program.sln, the root
        // that host/bin is combined with.
        while (!File.Exists(Path.Combine(dir, "Program.sln")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        string host = Path.Combine(dir, "host/bin", config, "net10.0");
        // Recursive Directory.Delete throws when the folder is missing, so creating it first makes
        // the delete succeed either way. Each run therefore starts with no persistent data, which
        // is how the second quick-login run forgets its account.
        Directory.CreateDirectory(Path.Combine(host, "persistent"));
        Directory.Delete(Path.Combine(host, "persistent"), true);
        var start = new ProcessStartInfo("dotnet", Path.Combine(host, "host.dll") + " " + mServer.Url)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        var output = new StringBuilder();
        using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
        {
            // Both handlers append to the same builder and can run on different threads, hence the
            // lock. Standard output and error end up interleaved in arrival order.
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Commands are written one per line, with quit appended so the host exits after the
            // last one. For example, "wait 4|show" becomes "wait 4\nshow\nquit\n".
            process.StandardInput.Write(commands.Replace("|", "\n") + "\nquit\n");
            process.StandardInput.Flush();
            // After 240000 ms (four minutes) the host is killed, and whatever it printed so far is
            // still returned for the asserts.
            if (!process.WaitForExit(240000))
            {
                process.Kill();
            }
            // WaitForExit without a timeout also waits for the asynchronous readers to finish.
            // Without it, the last lines could be missing from output.
            process.WaitForExit();
        }
        return output.ToString();
    }

    private const string Login = "/UI Root/LoginPage/";
    private const string Roles = "/UI Root/SelectRolePage/";

    [Fact]
    public void AnEmptyPasswordIsAnsweredAndAWrongOneIsRefused()
    {
        string shown = Host("wait 4|click /UI Root/FacadePage|wait 2|click " + Login + "BRButton" +
            "|type " + Login + "Register/Name careful1|type " + Login + "Register/Password pw1234" +
            "|type " + Login + "Register/Confirm pw1234|click " + Login + "Register/RegisterButton|wait 2" +
            "|type " + Login + "Login/Password|click " + Login + "Login/LoginButton|wait 1|show" +
            "|type " + Login + "Login/Password wrong|click " + Login + "Login/LoginButton|wait 2|show");
        // The asserts index screens in the order of the show commands, so each line holding only a
        // dot must separate one show's printout from the next.
        string[] screens = shown.Split("\n.\n");
        Assert.Contains("/UI Root/Dialog/Offset/MsgLabel \"Please input password\"", screens[0]);
        Assert.Contains("/UI Root/Dialog#2/Offset/MsgLabel \"Wrong password.\"", screens[1]);
    }

    // The change view sends the account's old and new password: a wrong old one is refused, the
    // right one changes it, after which the old password is refused and the new one logs in.
    [Fact]
    public void AChangedPasswordLogsInAndTheOldOneIsRefused()
    {
        // This step is used twice: first after a wrong old password, then after the right one.
        string change = "|type " + Login + "ChangePass/NewPass newpw99|type " + Login + "ChangePass/ConfirmPass newpw99" +
            "|click " + Login + "ChangePass/ConfirmButton|wait 2|show";
        string shown = Host("wait 4|click /UI Root/FacadePage|wait 2|click " + Login + "BLButton" +
            "|type " + Login + "Register/Name changer1|type " + Login + "Register/Password pw1234" +
            "|type " + Login + "Register/Confirm pw1234|click " + Login + "Register/RegisterButton|wait 2" +
            "|click " + Login + "BRButton|type " + Login + "ChangePass/OldPass wrong1" + change +
            "|click /UI Root/Dialog/Offset/CenterConfirmButton|type " + Login + "ChangePass/OldPass pw1234" + change +
            "|type " + Login + "Login/Password pw1234|click " + Login + "Login/LoginButton|wait 2|show" +
            "|click /UI Root/Dialog/Offset/CenterConfirmButton|type " + Login + "Login/Password newpw99" +
            "|click " + Login + "Login/LoginButton|wait 3|show");
        // screens[0] holds the refused old password and screens[1] the change. screens[2] holds
        // the old password refused at login, and screens[3] the new one reaching the server page.
        string[] screens = shown.Split("\n.\n");
        Assert.Contains("/Offset/MsgLabel \"Wrong password.\"", screens[0]);
        Assert.Contains("/UI Root/PopView(Clone)/Move/Tip \"Change success\"", screens[1]);
        Assert.Contains("/Offset/MsgLabel \"Wrong password.\"", screens[2]);
        Assert.Contains("/UI Root/ServerPage/SelfServer/LoginButton [button]", screens[3]);
        Assert.DoesNotContain("Exception", shown);
    }

    // A first start remembers no account: quick login registers the device's account, asks about the
    // screenshot and logs in. With the remembered account gone, it logs into the same account at once.
    [Fact]
    public void QuickLoginRegistersTheDevicesAccountAndLogsIntoItAgain()
    {
        // This prefix is shared by both runs. Because Host empties persistent first, the second
        // run starts with no remembered account.
        string quick = "wait 4|click /UI Root/FacadePage|wait 2|click " + Login + "Login/QuickLoginButton";
        string first = Host(quick + "|wait 2|show|click /UI Root/Dialog/Offset/ConfirmButton|wait 3|show");
        string again = Host(quick + "|show|wait 3|show");
        string[] screens = first.Split("\n.\n");
        // If the label is missing or not eight word characters, the group's Value is an empty
        // string, and the next assert fails.
        string account = System.Text.RegularExpressions.Regex.Match(screens[0], Login + "Login/Account/Label \"(\\w{8})\"").Groups[1].Value;
        Assert.NotEmpty(account);
        Assert.Contains("/UI Root/Dialog/Offset/MsgLabel \"Shot cut save\"", screens[0]);
        Assert.Contains("/UI Root/ServerPage/SelfServer/LoginButton [button]", screens[1]);
        screens = again.Split("\n.\n");
        Assert.Contains(Login + "Login/Account/Label \"" + account + "\"", screens[0]);
        // The second run must not ask about the screenshot again.
        Assert.DoesNotContain("Shot cut save", again);
        Assert.Contains("/UI Root/ServerPage/SelfServer/LoginButton [button]", screens[1]);
        Assert.DoesNotContain("Exception", first + again);
    }

    // A version file that is no version JSON (a page in its place) ends the fetch and offers to fetch it again.
    [Fact]
    public void AVersionFileThatIsNoJsonOffersToFetchItAgain()
    {
        // Listening on port 0 makes the system pick a free loopback port. It is read and released
        // so HttpListener can take it.
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var web = new System.Net.HttpListener();
        web.Prefixes.Add(url + "/");
        web.Start();
        // Only one request is answered, with an HTML body in place of version JSON.
        web.BeginGetContext(r =>
        {
            var context = web.EndGetContext(r);
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("<html>busy</html>"));
            context.Response.Close();
        }, null);
        StreamLoad.DownLoadUrl.ResBaseURL = url;
        // Leftover dialogs are destroyed and a frame is run. That way the wait loop can only find
        // a dialog raised by this version check.
        foreach (Dialog left in UnityEngine.Object.FindObjectsOfType<Dialog>()) UnityEngine.Object.Destroy(left.gameObject);
        UnityEngine.EngineHost.RunFrame(0.01f);
        var ui = new GameCore.UIHandler();
        // Code that reads Single<UIHandler>.Instance then gets this handler.
        Single<GameCore.UIHandler>.Instance = ui;
        ui.ShowControl("VersionCheckControl", 980);
        // Frames of 0.05 run until a dialog appears or ten seconds of wall-clock time pass.
        var clock = Stopwatch.StartNew();
        while (UnityEngine.Object.FindObjectOfType<Dialog>() == null && clock.Elapsed.TotalSeconds < 10) UnityEngine.EngineHost.RunFrame(0.05f);

        // With no dialog, ?. yields null, so the assert fails with a mismatch instead of throwing.
        Assert.Equal(Localization.Get("VerFetchError"), UnityEngine.Object.FindObjectOfType<Dialog>()?.contentLbl.text);
        ui.ReleaseImmediately();
        web.Close();
        StreamLoad.DownLoadUrl.ResBaseURL = mServer.Url;
    }

    [Fact]
    public void ANewPlayerRegistersCreatesARoleAndReachesTheMainPage()
    {
        // The waits add up to 92 seconds (4+2+2+3+40+1+5+25+10), well inside Host's four-minute
        // limit.
        string shown = Host("wait 4|click /UI Root/FacadePage|wait 2|click " + Login + "BRButton" +
            "|type " + Login + "Register/Name newcomer1|type " + Login + "Register/Password pw1234" +
            "|type " + Login + "Register/Confirm pw1234|click " + Login + "Register/RegisterButton|wait 2" +
            "|click " + Login + "Login/LoginButton|wait 3|click /UI Root/ServerPage/SelfServer/LoginButton" +
            "|wait 40|click /UI Root/FirstBattleStoryControl/SkipButton|wait 1|click /UI Root/Dialog/Offset/ConfirmButton" +
            "|wait 5|type " + Roles + "CreateRole/NameInput Newcomer|click " + Roles + "CreateRole/CreateButton" +
            "|wait 25|click /UI Root/SinPveWinPage/Buttons/OkButton|wait 10|show");

        Assert.Contains("/UI Root/MainPage/PlayerInfoUnit/nameLabel \"Newcomer\"", shown);
        Assert.Contains("/UI Root/MainPage/PlayerInfoUnit/levelLabel \"1\"", shown);
        // The loader must be gone from the final screen, so the main page was reached rather than
        // still loading.
        Assert.DoesNotContain("/UI Root/LoaderControl", shown);
        Assert.DoesNotContain("Exception", shown);
    }
}
