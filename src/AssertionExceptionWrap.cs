/*
 * Exposes UnityEngine.Assertions.AssertionException to Lua. Register installs a constructor, a
 * type getter and a Message field with no setter, and names System.Exception as the base type. New
 * builds an instance from two strings and pushes it as an object that the Message getter can read
 * back.
 */
using System;
using LuaInterface;
using LuaInterface;
using UnityEngine.Assertions;


public class AssertionExceptionWrap
{
	public AssertionExceptionWrap() { }
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("New", _CreateAssertionException),
		new LuaMethod("GetClassType", GetClassType),
	};
	private static LuaField[] fields = new LuaField[]
	{
		new LuaField("Message", get_Message, null),
	};
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateAssertionException(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		// Exactly two strings are accepted, passed in order to the constructor; any other count
		// raises an error.
		if (count == 2)
		{
			string arg0 = LuaScriptMgr.GetLuaString(L, 1);
			string arg1 = LuaScriptMgr.GetLuaString(L, 2);
			AssertionException obj = new AssertionException(arg0, arg1);
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		LuaDLL.luaL_error(L, "invalid arguments to method: AssertionException.New");
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(AssertionException));
		return 1;
	}
	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Assertions.AssertionException", typeof(AssertionException), regs, fields, typeof(System.Exception));
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Message(IntPtr L)
	{
		object obj = LuaScriptMgr.GetLuaObject(L, 1);
		AssertionException self = (AssertionException)obj;
		// A null self means slot 1 did not hold an AssertionException. The error text depends on
		// whether a table or another value was indexed, and since luaL_error does not return,
		// Message is pushed only for a valid instance.
		if (self == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name Message");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index Message on a nil value");
			}
		}
		LuaScriptMgr.Push(L, self.Message);
		return 1;
	}
}
