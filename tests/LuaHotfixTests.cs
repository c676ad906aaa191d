// Hot-fix scripts in the served format, run by HotfixManager at a point the way NetworkHandler
// calls it: before, instead of or after the program's own handler.
using Xunit;

public class LuaHotfixTests
{
    LuaInterfaceWrapper.LuaState Lua
    {
        get { return LuaEngine.Instance.Interpreter; }
    }

    [Fact]
    public void HotfixRunsBeforeInsteadOfAndAfterTheHandler()
    {
        HotfixManager hotfix = Single<HotfixManager>.Instance;
        hotfix.hotscripts = "BeforeNetworkCallback-7-1@_G['BeforeNetworkCallback-7'] = { main = function(id, msg) order = 'before ' .. id end }"
            + "#AfterNetworkCallback-7-1@_G['AfterNetworkCallback-7'] = { main = function(id, msg) order = order .. ' after ' .. UnityEngine.JsonUtility.ToJson(msg) end }"
            + "#ReplaceButtonMessage-OkPageOnOk-1@_G['ReplaceButtonMessage-OkPageOnOk'] = { main = function(sender) order = 'instead ' .. sender end }";
        hotfix.parse();

        NetworkFrame.NetworkCallback own = delegate(uint id, object msg) { Lua["order"] = Lua["order"] + " own"; };
        Assert.True(hotfix.TryDoHotfix(HotfixPoint.NetworkCallback, "7", own, 7u, new Hotfix { Argument = "x" }));
        Assert.StartsWith("before 7 own after {", (string)Lua["order"]);
        Assert.Contains("\"Argument\":\"x\"", (string)Lua["order"]);

        System.Action<string> click = delegate(string sender) { Lua["order"] = "own"; };
        Assert.True(hotfix.TryDoHotfix(HotfixPoint.ButtonMessage, "OkPageOnOk", click, "Ok"));
        Assert.Equal("instead Ok", Lua["order"]);

        Assert.False(hotfix.TryDoHotfix(HotfixPoint.NetworkCallback, "8", own, 8u, null));
    }
}
