/*
 * Exposes Unity's TouchType values to Lua under the name UnityEngine.TouchType once Register runs:
 * each table entry pushes one fixed value, and IntToEnum converts a Lua number into a TouchType.
 */
using System;
using UnityEngine;
using LuaInterface;

public class TouchTypeWrap
{
	public TouchTypeWrap() { }
	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("Direct", GetDirect),
		new LuaMethod("Indirect", GetIndirect),
		new LuaMethod("Stylus", GetStylus),
		new LuaMethod("IntToEnum", IntToEnum),
	};

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.TouchType", typeof(TouchType), enums);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetDirect(IntPtr L)
	{
		LuaScriptMgr.Push(L, TouchType.Direct);
		// Returning 1 tells Lua that one value was pushed onto its stack.
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetIndirect(IntPtr L)
	{
		LuaScriptMgr.Push(L, TouchType.Indirect);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetStylus(IntPtr L)
	{
		LuaScriptMgr.Push(L, TouchType.Stylus);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IntToEnum(IntPtr L)
	{
		// The cast truncates Lua's double toward zero, so 1.9 becomes 1.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		TouchType o = (TouchType)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
