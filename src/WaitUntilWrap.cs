/*
 * Lets Lua scripts build and query Unity's WaitUntil. Register hands RegisterLib the method table
 * and the keepWaiting field under "UnityEngine.WaitUntil", with CustomYieldInstruction as base
 * type. Each callback reads its arguments from the Lua stack and returns how many results it
 * pushed.
 */
using System;
using System.Collections;
using LuaInterface;
using UnityEngine;

public class WaitUntilWrap
{
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("New", _CreateWaitUntil),
		new LuaMethod("GetClassType", GetClassType),
	};

	/// <summary>
	/// keepWaiting has a getter and a null setter, so scripts can read it but not assign it.
	/// </summary>
	static LuaField[] fields = new LuaField[]
	{
		new LuaField("keepWaiting", get_keepWaiting, null),
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateWaitUntil(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// New takes exactly one argument, the condition delegate; any other count raises a Lua
		// error.
		if (count == 1)
		{
			Func<bool> arg0 = LuaScriptMgr.GetNetObject<Func<bool>>(L, 1);
			WaitUntil obj = new WaitUntil(arg0);
			// Pushed as IEnumerator so the script receives an object a coroutine can yield.
			LuaScriptMgr.Push(L, (IEnumerator)obj);
			return 1;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: WaitUntil.New");
		}

		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(WaitUntil));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.WaitUntil", typeof(WaitUntil), regs, fields, typeof(CustomYieldInstruction));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_keepWaiting(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		WaitUntil obj = (WaitUntil)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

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
