/*
 * Exposes the PlayState enum to Lua scripts as a library with its two values and an integer
 * converter. Register binds the name-to-callback table under the enum's full name, and each
 * callback pushes one value onto the Lua stack.
 */
using System;
using LuaInterface;

public class PlayStateWrap
{
    public PlayStateWrap() { }
	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("Paused", GetPaused),
		new LuaMethod("Playing", GetPlaying),
		new LuaMethod("IntToEnum", IntToEnum),
	};
	
	public static void Register(IntPtr L)
    {
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Experimental.Director.PlayState", typeof(UnityEngine.Experimental.Director.PlayState), enums);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	 static int GetPaused(IntPtr L) {
		LuaScriptMgr.Push(L, UnityEngine.Experimental.Director.PlayState.Paused);
		// Returns the number of results left on the Lua stack for the script.
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	 static int GetPlaying(IntPtr L) {
		LuaScriptMgr.Push(L, UnityEngine.Experimental.Director.PlayState.Playing);
		return 1;
	}
   
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int IntToEnum(IntPtr L)
    {
        // Argument 1 is read as a Lua number and truncated toward zero, so 1.9 becomes 1.
        int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
        // The enum cast does not range-check, so any integer yields a PlayState.
        UnityEngine.Experimental.Director.PlayState o = (UnityEngine.Experimental.Director.PlayState)arg0;
        LuaScriptMgr.Push(L, o);
        return 1;
    }
}
