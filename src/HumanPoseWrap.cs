/*
 * Lets Lua scripts build and edit UnityEngine.HumanPose values. New pushes a default pose as a
 * value, and the fields table binds bodyPosition, bodyRotation and muscles to getter and setter
 * callbacks. Getters read the pose from slot 1 and push one member. Setters take the new value
 * from slot 3, change a local copy and write that copy back into slot 1, because HumanPose is a
 * struct and changing the unboxed copy alone would leave the script's value untouched.
 */
using System;
using LuaInterface;

public class HumanPoseWrap
{
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("New", _CreateHumanPose),
		new LuaMethod("GetClassType", GetClassType),
	};

	static LuaField[] fields = new LuaField[]
	{
		new LuaField("bodyPosition", get_bodyPosition, set_bodyPosition),
		new LuaField("bodyRotation", get_bodyRotation, set_bodyRotation),
		new LuaField("muscles", get_muscles, set_muscles),
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateHumanPose(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		UnityEngine.HumanPose obj = new UnityEngine.HumanPose();
		LuaScriptMgr.PushValue(L, obj);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(UnityEngine.HumanPose));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		// No base type is passed here, while the handler wrapper passes typeof(object).
		LuaScriptMgr.RegisterLib(L, "UnityEngine.HumanPose", typeof(UnityEngine.HumanPose), regs, fields, null);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bodyPosition(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		// A null object means slot 1 did not resolve to a pose. A Lua table there is reported as
		// an unknown member, and anything else, such as nil, is reported as indexing a nil value.
		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name bodyPosition");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index bodyPosition on a nil value");
			}
		}

		UnityEngine.HumanPose obj = (UnityEngine.HumanPose)o;
		LuaScriptMgr.Push(L, obj.bodyPosition);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_bodyRotation(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name bodyRotation");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index bodyRotation on a nil value");
			}
		}

		UnityEngine.HumanPose obj = (UnityEngine.HumanPose)o;
		LuaScriptMgr.Push(L, obj.bodyRotation);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_muscles(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name muscles");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index muscles on a nil value");
			}
		}

		UnityEngine.HumanPose obj = (UnityEngine.HumanPose)o;
		// muscles is a float array, so it goes through PushArray instead of Push.
		LuaScriptMgr.PushArray(L, obj.muscles);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bodyPosition(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name bodyPosition");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index bodyPosition on a nil value");
			}
		}

		UnityEngine.HumanPose obj = (UnityEngine.HumanPose)o;
		// Slot 3 holds the assigned value, following the table, key, value order of a Lua
		// assignment.
		obj.bodyPosition = LuaScriptMgr.GetVector3(L, 3);
		// Without this write-back the change lands only on the local copy of the struct and is
		// lost.
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_bodyRotation(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name bodyRotation");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index bodyRotation on a nil value");
			}
		}

		UnityEngine.HumanPose obj = (UnityEngine.HumanPose)o;
		obj.bodyRotation = LuaScriptMgr.GetQuaternion(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_muscles(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name muscles");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index muscles on a nil value");
			}
		}

		UnityEngine.HumanPose obj = (UnityEngine.HumanPose)o;
		// The new muscles array is read from slot 3 as a float[] and replaces the old one on the
		// copy, which the next line writes back.
		obj.muscles = LuaScriptMgr.GetNetObject<System.Single[]>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}
}
