using LuaInterface;
using Xunit;

public class LuaTests
{
    LuaInterfaceWrapper.LuaState Lua = new LuaInterfaceWrapper.LuaState();

    [Fact]
    public void ScriptCallsIntoWrappedEngineClass()
    {
        Lua.DoString(@"ready = false
            local w = UnityEngine.WaitUntil.New(function() return ready end)
            before = w.keepWaiting
            ready = true
            after = w.keepWaiting");

        Assert.Equal(true, Lua["before"]);
        Assert.Equal(false, Lua["after"]);
    }

    [Fact]
    public void WrapErrorRaisesInScriptAndStateStaysUsable()
    {
        LuaException ex = Assert.Throws<LuaException>(() => Lua.DoString("UnityEngine.WaitUntil.New()"));
        Assert.Contains("invalid arguments to method: WaitUntil.New", ex.Message);

        Lua.DoString("ok, msg = pcall(function() return UnityEngine.WaitUntil.keepWaiting end)");
        Assert.Equal(false, Lua["ok"]);
        Assert.Equal("unknown member name keepWaiting", Lua["msg"]);
        Assert.Null(Lua.CallFunction("NoSuchModule.main"));
    }
}
