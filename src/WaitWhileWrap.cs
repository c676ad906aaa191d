/*
 * Lets Lua scripts build and query Unity's WaitWhile, which holds a coroutine while its condition
 * returns true. Register publishes New, GetClassType and the read-only keepWaiting field under
 * "UnityEngine.WaitWhile", with CustomYieldInstruction as base type. Each callback returns the
 * count of values it pushed.
 */
using System;
using System.Collections;
using LuaInterface;
using UnityEngine;

public class WaitWhileWrap
{
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("New", _CreateWaitWhile),
		new LuaMethod("GetClassType", GetClassType),
	};

	static LuaField[] fields = new LuaField[]
	{
		new LuaField("keepWaiting", get_keepWaiting, null),
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateWaitWhile(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		if (count == 1)
		{
			Func<bool> arg0 = LuaScriptMgr.GetNetObject<Func<bool>>(L, 1);
			WaitWhile obj = new WaitWhile(arg0);
			LuaScriptMgr.Push(L, (IEnumerator)obj);
			return 1;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: WaitWhile.New");
		}

		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(WaitWhile));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.WaitWhile", typeof(WaitWhile), regs, fields, typeof(CustomYieldInstruction));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_keepWaiting(IntPtr L)
	{
		// Stack slot 1 holds the object keepWaiting was read from, for example w in w.keepWaiting.
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		WaitWhile obj = (WaitWhile)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			// A table here means the script used a plain Lua table, so the member is reported as
			// unknown rather than as indexing nil.
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name keepWaiting");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index keepWaiting on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.keepWaiting);
		return 1;
	}
}
