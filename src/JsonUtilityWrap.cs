/*
 * Exposes the static UnityEngine.JsonUtility methods to Lua. Register uses the overload that takes
 * only regs, so no fields or base type are set up, and New always raises a Lua error instead of
 * building an object.
 */
using System;
using LuaInterface;

public class JsonUtilityWrap
{
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("ToJson", ToJson),
		new LuaMethod("FromJson", FromJson),
		new LuaMethod("FromJsonOverwrite", FromJsonOverwrite),
		new LuaMethod("New", _CreateJsonUtility),
		new LuaMethod("GetClassType", GetClassType),
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateJsonUtility(IntPtr L)
	{		
		LuaDLL.luaL_error(L, "JsonUtility class does not have a constructor function");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(UnityEngine.JsonUtility));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.JsonUtility", regs);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ToJson(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// With one argument the object is serialised with default formatting. A second, boolean
		// argument is passed on as ToJson's pretty-print flag. Any other count falls through to
		// the error.
		if (count == 1)
		{
			System.Object arg0 = LuaScriptMgr.GetVarObject(L, 1);
			System.String o = UnityEngine.JsonUtility.ToJson(arg0);
			LuaScriptMgr.Push(L, o);
			return 1;
		}		
		else if (count == 2)
		{
			System.Object arg0 = LuaScriptMgr.GetVarObject(L, 1);
			System.Boolean arg1 = LuaScriptMgr.GetBoolean(L, 2);
			System.String o = UnityEngine.JsonUtility.ToJson(arg0, arg1);
			LuaScriptMgr.Push(L, o);
			return 1;
		}	
		
		LuaDLL.luaL_error(L, "invalid arguments to method: JsonUtility.ToJson");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int FromJson(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		System.String arg0 = LuaScriptMgr.GetLuaString(L, 1);
		// The second argument must be a Type object. The decoded result is pushed with
		// PushVarObject because its type is known only at run time.
		System.Type arg1 = LuaScriptMgr.GetTypeObject(L, 2);
		System.Object o = UnityEngine.JsonUtility.FromJson(arg0, arg1);
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int FromJsonOverwrite(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		System.String arg0 = LuaScriptMgr.GetLuaString(L, 1);
		System.Object arg1 = LuaScriptMgr.GetVarObject(L, 2);
		// The JSON is written into the existing object from slot 2 and nothing is pushed, so
		// scripts keep using the object they passed in.
		UnityEngine.JsonUtility.FromJsonOverwrite(arg0, arg1);
		return 0;
	}
}
