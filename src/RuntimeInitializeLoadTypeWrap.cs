/*
 * Exposes the engine's startup-timing enum to Lua as a library whose functions push its two values
 * or convert a number into one.
 */
using System;
using LuaInterface;

public class RuntimeInitializeLoadTypeWrap
{
	/// <summary>
	/// Each name becomes a function on the Lua library that Register binds under the enum's full
	/// name.
	/// </summary>
	static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("AfterSceneLoad", GetAfterSceneLoad),
		new LuaMethod("BeforeSceneLoad", GetBeforeSceneLoad),
		new LuaMethod("IntToEnum", IntToEnum),
	};

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.RuntimeInitializeLoadType", typeof(UnityEngine.RuntimeInitializeLoadType), enums);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetAfterSceneLoad(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.RuntimeInitializeLoadType.AfterSceneLoad);
		// Returning 1 tells Lua that one value was pushed.
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetBeforeSceneLoad(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IntToEnum(IntPtr L)
	{
		// The Lua number arrives as a double and the cast truncates it, so 1.9 becomes 1; numbers
		// without a named value still convert.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		UnityEngine.RuntimeInitializeLoadType o = (UnityEngine.RuntimeInitializeLoadType)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
