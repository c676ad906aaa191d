/*
 * Exposes the FlareLayer component to Lua as a Behaviour subclass that scripts can identify and
 * compare but never construct, since New always raises a script error.
 */
using System;
using LuaInterface;
using UnityEngine;

public class FlareLayerWrap
{
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("New", _CreateFlareLayer),
		new LuaMethod("GetClassType", GetClassType),
		new LuaMethod("__eq", Lua_Eq),
	};

	static LuaField[] fields = new LuaField[]
	{
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateFlareLayer(IntPtr L)
	{
		LuaDLL.luaL_error(L, "FlareLayer class does not have a constructor function");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(FlareLayer));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.FlareLayer", typeof(FlareLayer), regs, fields, typeof(Behaviour));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Lua_Eq(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		// The as casts give both operands the static type UnityEngine.Object, so that type's
		// overloaded == is used; a value that is not a UnityEngine.Object becomes null, so two
		// such values compare equal.
		UnityEngine.Object a1 = LuaScriptMgr.GetVarObject(L, 1) as UnityEngine.Object;
		UnityEngine.Object a2 = LuaScriptMgr.GetVarObject(L, 2) as UnityEngine.Object;
		bool o = a1 == a2;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
