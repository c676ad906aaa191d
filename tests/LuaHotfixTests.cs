// Hot-fix scripts: the served list fetched and parsed as the boot does it, run at their points by
// HotfixManager before, instead of or after the program's own handler, and a failing script.
using System.Diagnostics;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test and disposes it afterwards, so Dispose runs once per
/// test while the server fixture is shared.
/// </summary>
public class LuaHotfixTests : IClassFixture<ServerStandIn>, System.IDisposable
{
    public LuaHotfixTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
        StreamLoad.DownLoadUrl.ResBaseURL = server.Url;
    }

    public void Dispose()
    {
        // The parsed scripts are cleared and the singleton released, so each test starts from a
        // fresh HotfixManager with only the scripts it sets itself.
        Single<HotfixManager>.Instance.ClearHotfixScript();
        Single<HotfixManager>.Release();
    }

    /// <summary>
    /// The interpreter is read on every access; globals written by the scripts are read back
    /// through it by name.
    /// </summary>
    LuaInterfaceWrapper.LuaState Lua
    {
        get { return LuaEngine.Instance.Interpreter; }
    }

    /// <summary>
    /// Frames of 0.02 s run until the condition holds or ten seconds of wall clock pass. The final
    /// assert makes a timeout fail the test instead of returning silently.
    /// </summary>
    static void RunUntil(System.Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.RunFrame(0.02f);
        }
        Assert.True(done());
    }

    /// <summary>
    /// pairs alternates names and values, so it must have an even length; an odd count throws
    /// IndexOutOfRangeException at the last name.
    /// </summary>
    static object Send(NetworkCmd cmd, params string[] pairs)
    {
        var args = new NetworkArgument();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            args.AddParam(pairs[i], pairs[i + 1]);
        }
        object reply = null;
        // The callback only stores the message, and the wait ends when it is non-null, so a null
        // reply would run into the ten-second timeout.
        NetworkHandler.Instance.Request((uint)cmd, args, (id, msg) => reply = msg);
        RunUntil(() => reply != null);
        return reply;
    }

    [Fact]
    public void ServedHotfixRunsAfterRoleRegistrationAndCallsAWrappedClass()
    {
        // The current hot-fix version is saved here and restored in finally, so later tests see it
        // unchanged.
        int version = Config.curHotFixVersion;
        string logged = null;
        // Only log lines starting with "hot-fix" are kept, and a later one overwrites an earlier
        // one.
        Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("hot-fix")) logged = text; };
        Application.logMessageReceived += log;
        try
        {
            var www = new WWW(StreamLoad.DownLoadUrl.ResBaseURL + "/DataVer1.txt");
            RunUntil(() => www.isDone);
            var versionInfo = ValneLix.JsonMapper.Instance.ToObject<StaticDataVesoinInfo>(www.text);
            // The boot order is followed: the first entry's hotver from the version file becomes
            // the current version before the hot-fix list is loaded.
            Config.curHotFixVersion = versionInfo.coll[0].hotver;
            bool? loaded = null;
            // The callback reports success; loaded stays null until it runs, which is what the
            // wait checks.
            Single<HotfixManager>.Instance.LoadHotfix(suc => loaded = suc);
            RunUntil(() => loaded != null);
            Assert.True(loaded);
            // The downloaded script text is checked against the hot_md5 given in the version file.
            Assert.True(Single<Utility>.Instance.CheckKey(Single<HotfixManager>.Instance.hotscripts, versionInfo.hot_md5));
            // The scripts only take effect at their points after parse, so this must come before
            // the role is created.
            Single<HotfixManager>.Instance.parse();

            Send(NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", "patched", "password", "secret");
            var token = (ServerToken)Send(NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", "patched", "password", "secret");
            // Registering, logging in and creating a role triggers the hot-fix point; the creation
            // reply supplies the id the script is expected to log.
            var created = (CreateMsg)Send(NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", "Patched", "zhiye", "1");

            Assert.StartsWith("hot-fix after role registration: {", logged);
            Assert.Contains("\"_id\":\"" + created.data._id + "\"", logged);
        }
        finally
        {
            Application.logMessageReceived -= log;
            Config.curHotFixVersion = version;
        }
    }

    [Fact]
    public void HotfixesRunBeforeInsteadOfAndAfterPagesAndButtons()
    {
        HotfixManager hotfix = Single<HotfixManager>.Instance;
        // Entries are separated by '#'; each has a key before '@' and Lua code after it that
        // defines a global table named by the point and target, with a main function.
        hotfix.hotscripts = "BeforeShowPageCallback-PageA-1@_G['BeforeShowPageCallback-PageA'] = { main = function(view) order = 'before' end }"
            + "#AfterRefreshView-PageA-1@_G['AfterRefreshView-PageA'] = { main = function(view) order = order .. ' refreshed' end }"
            + "#ReplaceShowPageCallback-PageB-1@_G['ReplaceShowPageCallback-PageB'] = { main = function(view) order = 'instead' end }"
            + "#AfterRefreshView-PageB-1@_G['AfterRefreshView-PageB'] = { main = function(view) order = 'refreshed B' end }"
            + "#ReplaceButtonMessage-CancelButtonDialogOnCancelClick-1@_G['ReplaceButtonMessage-CancelButtonDialogOnCancelClick'] = { main = function(button) order = 'kept open' end }"
            + "#AfterButtonMessage-ConfirmButtonDialogOnConfirmClick-1@_G['AfterButtonMessage-ConfirmButtonDialogOnConfirmClick'] = { main = function(button) order = answer .. ' then after' end }";
        hotfix.parse();
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        try
        {
            // PageA has a before script and an after-refresh script, so the value "before
            // refreshed" shows both ran and in that order.
            ui.ShowPage("PageA");
            Assert.Equal("before refreshed", Lua["order"]);
            ui.ShowPage("PageB");
            // "instead" rather than "refreshed B" shows PageB's after-refresh script has not
            // overwritten the replacement's value by the time ShowPage returns.
            Assert.Equal("instead", Lua["order"]);

            // The dialog's own handler writes the chosen answer into the Lua global answer.
            ui.ShowDialog(DialogStyle.DS_ConfirmCancel, "title", "question", s => Lua["answer"] = s);
            Dialog dialog = Object.FindObjectOfType<Dialog>();
            UICamera.Notify(dialog.transform.Find("Offset/CancelButton").gameObject, "OnClick", null);
            Assert.Equal("kept open", Lua["order"]);
            // The replacement ran in place of the cancel handler, so the dialog callback never set
            // answer.
            Assert.Null(Lua["answer"]);
            UICamera.Notify(dialog.leftBtn.gameObject, "OnClick", null);
            // The own handler ran first and set answer to "confirm", then the after script
            // appended to it.
            Assert.Equal("confirm then after", Lua["order"]);
        }
        finally
        {
            EngineHost.RunFrame(0.01f);
            ui.ReleaseImmediately();
        }
    }

    [Fact]
    public void AFailingHandlerIsLoggedAndAFailingScriptRaises()
    {
        HotfixManager hotfix = Single<HotfixManager>.Instance;
        // Point 9 sets order after its handler, point 10 fails at run time by indexing a nil
        // field, and point 11 does not compile because its function lacks an end.
        hotfix.hotscripts = "AfterNetworkCallback-9-1@_G['AfterNetworkCallback-9'] = { main = function(id, msg) order = 'after ' .. id end }"
            + "#BeforeNetworkCallback-10-1@_G['BeforeNetworkCallback-10'] = { main = function(id, msg) order = msg.missing.field end }"
            + "#ReplaceNetworkCallback-11-1@_G['ReplaceNetworkCallback-11'] = { main = function(id, msg) order = 'not reached' }";
        hotfix.parse();
        string logged = null;
        Application.LogCallback log = (text, stack, type) => logged = text;
        Application.logMessageReceived += log;
        try
        {
            NetworkCallback failing = delegate(uint id, object msg) { throw new System.InvalidOperationException("handler failed"); };
            // Although the own handler throws, the call returns true, the after script still sets
            // order, and the exception is logged.
            Assert.True(hotfix.TryDoHotfix(HotfixPoint.NetworkCallback, "9", failing, 9u, null));
            Assert.Equal("after 9", Lua["order"]);
            Assert.NotNull(logged);
        }
        finally
        {
            Application.logMessageReceived -= log;
        }

        NetworkCallback own = delegate(uint id, object msg) { Lua["order"] = "own"; };
        // A handler that fails is logged and the point goes on with its own callback.
        logged = null;
        Application.logMessageReceived += log;
        try
        {
            // The before script fails on msg.missing.field: indexing the string "text" gives nil,
            // and indexing nil raises. The call returns false and the error is logged.
            Assert.False(hotfix.TryDoHotfix(HotfixPoint.NetworkCallback, "10", own, 10u, "text"));
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        Assert.Contains("missing", logged);
        // A script that fails to compile is not logged; it surfaces to the caller as a
        // LuaException with the parser's message.
        LuaInterface.LuaException error = Assert.Throws<LuaInterface.LuaException>(() => hotfix.TryDoHotfix(HotfixPoint.NetworkCallback, "11", own, 11u, null));
        Assert.Contains("unexpected symbol", error.Message);
        // Neither failed point changed order, which still holds the value set by the point-9 call.
        Assert.Equal("after 9", Lua["order"]);
        // Point 9 still works after the raised error, with a handler that does not throw.
        Assert.True(hotfix.TryDoHotfix(HotfixPoint.NetworkCallback, "9", own, 9u, null));
        Assert.Equal("after 9", Lua["order"]);
    }
}
