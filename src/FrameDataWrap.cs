/*
 * Exposes the FrameData timing record to Lua as read-only members plus a constructor that takes no
 * arguments. Each getter takes the record from the first Lua argument. If that argument holds no
 * wrapped object, the getter reports a script error; otherwise it pushes one member. The plain and
 * d-prefixed members are registered side by side, so scripts see both sets under the exact names
 * listed in the fields table.
 */
using System;
using LuaInterface;
using UnityEngine.Experimental.Director;

public class FrameDataWrap
{
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("New", _CreateFrameData),
		new LuaMethod("GetClassType", GetClassType),
	};

	/// <summary>
	/// Every setter is null, so scripts can read these members but never assign them. The strings
	/// here are the names scripts must use, including the lowercase t in dtimeScale.
	/// </summary>
	static LuaField[] fields = new LuaField[]
	{
		new LuaField("updateId", get_updateId, null),
		new LuaField("time", get_time, null),
		new LuaField("lastTime", get_lastTime, null),
		new LuaField("deltaTime", get_deltaTime, null),
		new LuaField("timeScale", get_timeScale, null),
		new LuaField("dTime", get_dTime, null),
		new LuaField("dLastTime", get_dLastTime, null),
		new LuaField("dDeltaTime", get_dDeltaTime, null),
		new LuaField("dtimeScale", get_dtimeScale, null),
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateFrameData(IntPtr L)
	{
		// New accepts no arguments, so a script cannot seed any member. The record holds whatever
		// the parameterless FrameData constructor produces.
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaScriptMgr.PushValue(L, new FrameData());
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(FrameData));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		// The null base type registers FrameData with no parent library.
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Experimental.Director.FrameData", typeof(FrameData), regs, fields, null);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_updateId(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		// A null lookup means slot one did not hold a wrapped object. If slot one is a table, the
		// error reports an unknown member; anything else is reported as indexing nil.
		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name updateId");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index updateId on a nil value");
			}
		}

		// Only a FrameData in slot one passes this cast. The member is then pushed as the single
		// return value.
		FrameData obj = (FrameData)o;
		LuaScriptMgr.Push(L, obj.updateId);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_time(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		// This uses the same two-way error split as updateId, with time named in both messages so
		// the script error points at the member being read.
		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name time");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index time on a nil value");
			}
		}

		FrameData obj = (FrameData)o;
		LuaScriptMgr.Push(L, obj.time);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_lastTime(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		// The check is repeated in every getter because each message embeds its own member name.
		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name lastTime");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index lastTime on a nil value");
			}
		}

		FrameData obj = (FrameData)o;
		LuaScriptMgr.Push(L, obj.lastTime);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_deltaTime(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name deltaTime");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index deltaTime on a nil value");
			}
		}

		FrameData obj = (FrameData)o;
		LuaScriptMgr.Push(L, obj.deltaTime);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_timeScale(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name timeScale");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index timeScale on a nil value");
			}
		}

		FrameData obj = (FrameData)o;
		LuaScriptMgr.Push(L, obj.timeScale);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_dTime(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name dTime");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index dTime on a nil value");
			}
		}

		FrameData obj = (FrameData)o;
		// dTime is a separate member from time and is pushed on its own; reading one never touches
		// the other.
		LuaScriptMgr.Push(L, obj.dTime);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_dLastTime(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name dLastTime");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index dLastTime on a nil value");
			}
		}

		FrameData obj = (FrameData)o;
		LuaScriptMgr.Push(L, obj.dLastTime);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_dDeltaTime(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name dDeltaTime");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index dDeltaTime on a nil value");
			}
		}

		FrameData obj = (FrameData)o;
		LuaScriptMgr.Push(L, obj.dDeltaTime);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_dtimeScale(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name dtimeScale");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index dtimeScale on a nil value");
			}
		}

		FrameData obj = (FrameData)o;
		// dtimeScale is read only under this exact spelling, so a script asking for dTimeScale
		// finds no getter for that name in this table.
		LuaScriptMgr.Push(L, obj.dtimeScale);
		return 1;
	}
}
