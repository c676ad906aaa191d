/*
 * Exposes the engine's Logger to Lua scripts: Register installs a library named
 * "UnityEngine.Logger" built from the regs method table and the fields accessor table. Each
 * callback gets the Lua state, reads its arguments from the Lua stack, calls the matching Logger
 * member, pushes any result and returns how many values it pushed. Member callbacks expect the
 * Logger instance at stack slot 1. Overloads are chosen by argument count and, where counts
 * collide, by CheckTypes tried in branch order. Argument shapes that match no branch raise a Lua
 * error through luaL_error.
 */
using System;
using UnityEngine;
using LuaInterface;

public class LoggerWrap
{
	/// <summary>
	/// Binds each Lua-visible name to a static callback; "New" is the constructor entry, so scripts
	/// create loggers with Logger.New(handler).
	/// </summary>
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("IsLogTypeAllowed", IsLogTypeAllowed),
		new LuaMethod("Log", Log),
		new LuaMethod("LogWarning", LogWarning),
		new LuaMethod("LogError", LogError),
		new LuaMethod("LogFormat", LogFormat),
		new LuaMethod("LogException", LogException),
		new LuaMethod("New", _CreateLogger),
		new LuaMethod("GetClassType", GetClassType),
	};

	/// <summary>
	/// Getter and setter pairs for the three Logger properties; every setter reads the new value
	/// from stack slot 3.
	/// </summary>
	static LuaField[] fields = new LuaField[]
	{
		new LuaField("logHandler", get_logHandler, set_logHandler),
		new LuaField("logEnabled", get_logEnabled, set_logEnabled),
		new LuaField("filterLogType", get_filterLogType, set_filterLogType),
	};

	/// <summary>
	/// MonoPInvokeCallback marks the method as a native callback so the Lua runtime can call it
	/// under ahead-of-time compilation.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateLogger(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// Only the one-argument form is accepted: Logger.New(handler) gives a count of 1 and a
		// handler at slot 1.
		if (count == 1)
		{
			ILogHandler arg0 = LuaScriptMgr.GetNetObject<ILogHandler>(L, 1);
			Logger obj = new Logger(arg0);
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else
		{
			// luaL_error raises a Lua error and does not return normally, so the return below is
			// only reached formally.
			LuaDLL.luaL_error(L, "invalid arguments to method: Logger.New");
		}

		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// Pushes the Logger System.Type itself, not an instance.
		LuaScriptMgr.Push(L, typeof(Logger));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		// Registers System.Object as the base type, together with both tables.
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Logger", typeof(Logger), regs, fields, typeof(System.Object));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_logHandler(IntPtr L)
	{
		// Slot 1 holds the value the field is read on; a null result means it is not a Logger
		// instance.
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Logger obj = (Logger)o;

		if (obj == null)
		{
			// A table at slot 1 gets the "unknown member" message, and any other value gets the
			// nil-index message.
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name logHandler");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index logHandler on a nil value");
			}
		}

		// Reached only with a non-null obj, because luaL_error above does not return.
		LuaScriptMgr.PushObject(L, obj.logHandler);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_logEnabled(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Logger obj = (Logger)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name logEnabled");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index logEnabled on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.logEnabled);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_filterLogType(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Logger obj = (Logger)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name filterLogType");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index filterLogType on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.filterLogType);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_logHandler(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Logger obj = (Logger)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name logHandler");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index logHandler on a nil value");
			}
		}

		// The value comes from slot 3, and slot 2 is not read here.
		obj.logHandler = LuaScriptMgr.GetNetObject<ILogHandler>(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_logEnabled(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Logger obj = (Logger)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name logEnabled");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index logEnabled on a nil value");
			}
		}

		// GetBoolean turns the Lua value at slot 3 into the flag.
		obj.logEnabled = LuaScriptMgr.GetBoolean(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_filterLogType(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Logger obj = (Logger)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name filterLogType");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index filterLogType on a nil value");
			}
		}

		// The enum arrives as a pushed .NET object and is read back with GetNetObject rather than
		// as a number.
		obj.filterLogType = LuaScriptMgr.GetNetObject<UnityEngine.LogType>(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsLogTypeAllowed(IntPtr L)
	{
		// Requires exactly two arguments: the logger at slot 1 and the LogType to test at slot 2.
		LuaScriptMgr.CheckArgsCount(L, 2);
		Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
		UnityEngine.LogType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.LogType>(L, 2);
		bool o = obj.IsLogTypeAllowed(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Log(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// Two arguments map to the single-message overload, and the message can be any Lua value.
		if (count == 2)
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			object arg0 = LuaScriptMgr.GetVarObject(L, 2);
			obj.Log(arg0);
			return 0;
		}
		else if (count == 3 && LuaScriptMgr.CheckTypes(L, 1, typeof(Logger), typeof(string), typeof(object)))
		{
			// With three arguments, the string-tag shape is tried before the LogType shape, and
			// the first CheckTypes that passes decides the overload.
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			string arg0 = LuaScriptMgr.GetString(L, 2);
			object arg1 = LuaScriptMgr.GetVarObject(L, 3);
			obj.Log(arg0, arg1);
			return 0;
		}
		else if (count == 3 && LuaScriptMgr.CheckTypes(L, 1, typeof(Logger), typeof(UnityEngine.LogType), typeof(object)))
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			UnityEngine.LogType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.LogType>(L, 2);
			object arg1 = LuaScriptMgr.GetVarObject(L, 3);
			obj.Log(arg0, arg1);
			return 0;
		}
		else if (count == 4 && LuaScriptMgr.CheckTypes(L, 1, typeof(Logger), typeof(UnityEngine.LogType), typeof(string), typeof(object)))
		{
			// Three four-argument shapes share this count, so the order of these branches decides
			// which overload a call whose types fit more than one shape reaches.
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			UnityEngine.LogType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.LogType>(L, 2);
			string arg1 = LuaScriptMgr.GetString(L, 3);
			object arg2 = LuaScriptMgr.GetVarObject(L, 4);
			obj.Log(arg0, arg1, arg2);
			return 0;
		}
		else if (count == 4 && LuaScriptMgr.CheckTypes(L, 1, typeof(Logger), typeof(UnityEngine.LogType), typeof(object), typeof(UnityEngine.Object)))
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			UnityEngine.LogType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.LogType>(L, 2);
			object arg1 = LuaScriptMgr.GetVarObject(L, 3);
			UnityEngine.Object arg2 = LuaScriptMgr.GetUnityObject<UnityEngine.Object>(L, 4);
			obj.Log(arg0, arg1, arg2);
			return 0;
		}
		else if (count == 4 && LuaScriptMgr.CheckTypes(L, 1, typeof(Logger), typeof(string), typeof(object), typeof(UnityEngine.Object)))
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			string arg0 = LuaScriptMgr.GetString(L, 2);
			object arg1 = LuaScriptMgr.GetVarObject(L, 3);
			UnityEngine.Object arg2 = LuaScriptMgr.GetUnityObject<UnityEngine.Object>(L, 4);
			obj.Log(arg0, arg1, arg2);
			return 0;
		}
		else if (count == 5)
		{
			// Five arguments have only one overload, so this branch runs without a type check:
			// LogType, tag, message, context.
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			UnityEngine.LogType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.LogType>(L, 2);
			string arg1 = LuaScriptMgr.GetLuaString(L, 3);
			object arg2 = LuaScriptMgr.GetVarObject(L, 4);
			UnityEngine.Object arg3 = LuaScriptMgr.GetUnityObject<UnityEngine.Object>(L, 5);
			obj.Log(arg0, arg1, arg2, arg3);
			return 0;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: Logger.Log");
		}

		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LogWarning(IntPtr L)
	{
		// For warnings the overload depends only on the count: 3 means tag and message, and 4 adds
		// a Unity context object at slot 4.
		int count = LuaDLL.lua_gettop(L);

		if (count == 3)
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			string arg0 = LuaScriptMgr.GetLuaString(L, 2);
			object arg1 = LuaScriptMgr.GetVarObject(L, 3);
			obj.LogWarning(arg0, arg1);
			return 0;
		}
		else if (count == 4)
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			string arg0 = LuaScriptMgr.GetLuaString(L, 2);
			object arg1 = LuaScriptMgr.GetVarObject(L, 3);
			UnityEngine.Object arg2 = LuaScriptMgr.GetUnityObject<UnityEngine.Object>(L, 4);
			obj.LogWarning(arg0, arg1, arg2);
			return 0;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: Logger.LogWarning");
		}

		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LogError(IntPtr L)
	{
		// Same count-based split as LogWarning: 3 means tag and message, and 4 adds a context
		// object.
		int count = LuaDLL.lua_gettop(L);

		if (count == 3)
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			string arg0 = LuaScriptMgr.GetLuaString(L, 2);
			object arg1 = LuaScriptMgr.GetVarObject(L, 3);
			obj.LogError(arg0, arg1);
			return 0;
		}
		else if (count == 4)
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			string arg0 = LuaScriptMgr.GetLuaString(L, 2);
			object arg1 = LuaScriptMgr.GetVarObject(L, 3);
			UnityEngine.Object arg2 = LuaScriptMgr.GetUnityObject<UnityEngine.Object>(L, 4);
			obj.LogError(arg0, arg1, arg2);
			return 0;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: Logger.LogError");
		}

		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LogFormat(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// Format variant without a context object: the fixed arguments fill slots 1 to 3, and the
		// count-3 values from slot 4 onward become the format arguments. For example,
		// logger:LogFormat(LogType.Log, "{0}/{1}", 3, 7) gives count 5, so two values are read
		// into {3, 7}.
		if (LuaScriptMgr.CheckTypes(L, 1, typeof(Logger), typeof(UnityEngine.LogType), typeof(string)) && LuaScriptMgr.CheckParamsType(L, typeof(object), 4, count - 3))
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			UnityEngine.LogType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.LogType>(L, 2);
			string arg1 = LuaScriptMgr.GetString(L, 3);
			object[] objs2 = LuaScriptMgr.GetParamsObject(L, 4, count - 3);
			obj.LogFormat(arg0, arg1, objs2);
			return 0;
		}
		else if (LuaScriptMgr.CheckTypes(L, 1, typeof(Logger), typeof(UnityEngine.LogType), typeof(UnityEngine.Object), typeof(string)) && LuaScriptMgr.CheckParamsType(L, typeof(object), 5, count - 4))
		{
			// Context variant: the Unity object sits at slot 3 and the format string at slot 4, so
			// the params start at slot 5 and number count-4.
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			UnityEngine.LogType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.LogType>(L, 2);
			UnityEngine.Object arg1 = LuaScriptMgr.GetUnityObject<UnityEngine.Object>(L, 3);
			string arg2 = LuaScriptMgr.GetString(L, 4);
			object[] objs3 = LuaScriptMgr.GetParamsObject(L, 5, count - 4);
			obj.LogFormat(arg0, arg1, arg2, objs3);
			return 0;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: Logger.LogFormat");
		}

		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LogException(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// Two arguments log just the exception, and three add a Unity context object at slot 3.
		if (count == 2)
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			System.Exception arg0 = LuaScriptMgr.GetNetObject<System.Exception>(L, 2);
			obj.LogException(arg0);
			return 0;
		}
		else if (count == 3)
		{
			Logger obj = LuaScriptMgr.GetNetObject<Logger>(L, 1);
			System.Exception arg0 = LuaScriptMgr.GetNetObject<System.Exception>(L, 2);
			UnityEngine.Object arg1 = LuaScriptMgr.GetUnityObject<UnityEngine.Object>(L, 3);
			obj.LogException(arg0, arg1);
			return 0;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: Logger.LogException");
		}

		return 0;
	}
}
