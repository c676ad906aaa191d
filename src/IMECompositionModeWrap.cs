/*
 * Exposes the UnityEngine.IMECompositionMode enum to Lua: Register installs one getter per member
 * plus IntToEnum, and each getter pushes its enum value.
 */
using System;
using LuaInterface;

public class IMECompositionModeWrap
{
	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("Auto", GetAuto),
		new LuaMethod("On", GetOn),
		new LuaMethod("Off", GetOff),
		new LuaMethod("IntToEnum", IntToEnum),
	};

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.IMECompositionMode", typeof(UnityEngine.IMECompositionMode), enums);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetAuto(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.IMECompositionMode.Auto);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetOn(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.IMECompositionMode.On);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetOff(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.IMECompositionMode.Off);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IntToEnum(IntPtr L)
	{
		// The int cast truncates the Lua number toward zero, so 1.9 becomes 1. The enum cast that
		// follows accepts any integer without checking that it names a member.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		UnityEngine.IMECompositionMode o = (UnityEngine.IMECompositionMode)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
