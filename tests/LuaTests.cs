// The game's Lua state (LuaEngine over the Lua runtime) with every wrap registered, its finished-process
// handler, and LuaConsole.
using LuaInterface;
using UnityEngine;
using Xunit;

/// <summary>
/// There is no fixture: every test uses the LuaEngine singleton's state, so globals set in one test
/// remain for the others.
/// </summary>
public class LuaTests
{
    LuaInterfaceWrapper.LuaState Lua
    {
        get { return LuaEngine.Instance.Interpreter; }
    }

    [Fact]
    public void ScriptCallsIntoWrappedEngineClass()
    {
        // keepWaiting stays true while the predicate returns false, so flipping ready between the
        // two reads changes the result.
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
        // A wrap called with wrong arguments raises inside the script, and DoString passes it on
        // as a LuaException.
        LuaException ex = Assert.Throws<LuaException>(() => Lua.DoString("UnityEngine.WaitUntil.New()"));
        Assert.Contains("invalid arguments to method: WaitUntil.New", ex.Message);

        // pcall catches the error inside Lua, so the state is still usable: keepWaiting is an
        // instance member and is unknown on the class table.
        Lua.DoString("ok, msg = pcall(function() return UnityEngine.WaitUntil.keepWaiting end)");
        Assert.Equal(false, Lua["ok"]);
        Assert.Equal("unknown member name keepWaiting", Lua["msg"]);
        // Calling an undefined function name gives null instead of throwing.
        Assert.Null(Lua.CallFunction("NoSuchModule.main"));
    }

    [Fact]
    public void AFinishedProcessHandsItsObjectToTheScriptFunction()
    {
        Lua.DoString("function onFinished(data) finished = data end");
        // The handler type is found by name in the Program assembly. Its non-public CallFunction
        // is chosen by its single object parameter.
        var handler = (LuaDelegate)System.Activator.CreateInstance(System.Type.GetType("VoidObjectCallbackEventArgsHandler, Program"));
        handler.function = (LuaFunction)Lua["onFinished"];
        handler.GetType().GetMethod("CallFunction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { typeof(object) }, null)
            .Invoke(handler, new object[] { "stage 1" });

        Assert.Equal("stage 1", Lua["finished"]);
    }

    [Fact]
    public void ConsoleRunsTheLineTypedIntoIt()
    {
        new GameObject("LuaConsole").AddComponent<LuaConsole>();
        Tap(KeyCode.BackQuote, 0);
        EngineHost.SetInputString("typed = 6 * 7");
        Tap(KeyCode.Mouse0, 300);
        // The backquote opens the console and the input string is set, then two clicks follow at
        // those GUI heights.
        Tap(KeyCode.Mouse0, 425);

        // Lua numbers come back as double, hence 42.0 rather than 42.
        Assert.Equal(42.0, Lua["typed"]);
    }

    /// <summary>
    /// Presses and releases a key over one frame each, the mouse at that GUI height.
    /// </summary>
    static void Tap(KeyCode key, float guiY)
    {
        // GUI y counts down from the top of the screen while the mouse position counts up from the
        // bottom, hence Screen.height minus guiY.
        EngineHost.SetMousePosition(new Vector3(300, Screen.height - guiY, 0));
        EngineHost.SetKey(key, true);
        EngineHost.RunFrame(0.02f);
        EngineHost.SetKey(key, false);
        EngineHost.RunFrame(0.02f);
    }
}
