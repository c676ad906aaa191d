/*
 * Exposes the two EffectorSelection2D values to Lua as a library table. Register installs the
 * enums entries under the name UnityEngine.EffectorSelection2D, and each entry is a callback that
 * pushes one value onto the Lua stack and returns 1 as its result count.
 */
using System;
using LuaInterface;
using UnityEngine;

public class EffectorSelection2DWrap
{
	public EffectorSelection2DWrap()
	{
	}

	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("Rigidbody", new LuaCSFunction(EffectorSelection2DWrap.GetRigidbody)),
		new LuaMethod("Collider", new LuaCSFunction(EffectorSelection2DWrap.GetCollider)),
		new LuaMethod("IntToEnum", new LuaCSFunction(EffectorSelection2DWrap.IntToEnum))
	};

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.EffectorSelection2D", typeof(EffectorSelection2D), EffectorSelection2DWrap.enums);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetRigidbody(IntPtr L)
	{
		LuaScriptMgr.Push(L, EffectorSelection2D.Rigidbody);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetCollider(IntPtr L)
	{
		LuaScriptMgr.Push(L, EffectorSelection2D.Collider);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int IntToEnum(IntPtr L)
	{
		// Reads the first Lua argument as a number and truncates it toward zero (1.7 becomes 1)
		// before the enum cast, which accepts any integer.
		int intPtr = (int)LuaDLL.lua_tonumber(L, 1);
		EffectorSelection2D value = (EffectorSelection2D)intPtr;
		LuaScriptMgr.Push(L, value);
		return 1;
	}
}
