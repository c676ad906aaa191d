/*
 * Publishes the playback update-mode enum to Lua as a library table whose named entries each
 * return one enum constant and whose IntToEnum converts a number to the enum. Register must run on
 * a Lua state before scripts can look up any of these names.
 */
using System;
using LuaInterface;

public class DirectorUpdateModeWrap
{
	public DirectorUpdateModeWrap()
	{

	}

	/// <summary>
	/// Each entry pairs the name scripts use with the callback that pushes that value.
	/// </summary>
	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("DSPClock", GetDSPClock),
		new LuaMethod("GameTime", GetGameTime),
		new LuaMethod("UnscaledGameTime", GetUnscaledGameTime),
		new LuaMethod("Manual", GetManual),
		new LuaMethod("IntToEnum", IntToEnum),
	};

	public static void Register(IntPtr L)
	{
		// Registers the table under the engine's full namespace path, so scripts use that same
		// dotted name.
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Experimental.Director.DirectorUpdateMode", typeof(UnityEngine.Experimental.Director.DirectorUpdateMode), enums);
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int GetDSPClock(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.Experimental.Director.DirectorUpdateMode.DSPClock);
		// Returning 1 tells Lua that exactly one value was pushed as the result.
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int GetGameTime(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.Experimental.Director.DirectorUpdateMode.GameTime);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int GetUnscaledGameTime(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.Experimental.Director.DirectorUpdateMode.UnscaledGameTime);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int GetManual(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.Experimental.Director.DirectorUpdateMode.Manual);
		return 1;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int IntToEnum(IntPtr L)
	{
		// Reads the first script argument as a double; the cast truncates toward zero, so 2.7
		// becomes 2.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		UnityEngine.Experimental.Director.DirectorUpdateMode o = (UnityEngine.Experimental.Director.DirectorUpdateMode)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
