/*
 * Exposes the mixer playable type to Lua. Register installs a library under the type's full name,
 * and Lua then calls the static handlers below by the names in regs. Each handler reads its
 * arguments from the Lua stack by position, calls the engine object, pushes one result and returns
 * how many values it pushed.
 */
using System;
using LuaInterface;

public class AnimationMixerPlayableWrap
{
	public AnimationMixerPlayableWrap()
	{

	}

	/// <summary>
	/// Maps Lua-visible names to handlers. "New" is what scripts call to construct an object, and
	/// "__eq" is the metamethod Lua runs when == compares two such objects.
	/// </summary>
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("SetInputs", SetInputs),
		new LuaMethod("New", _CreateAnimationMixerPlayable),
		new LuaMethod("GetClassType", GetClassType),
		new LuaMethod("__eq", Lua_Eq),
	};

	static LuaField[] fields = new LuaField[]
	{
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateAnimationMixerPlayable(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// The overload is chosen by argument count alone. No arguments uses the default
		// constructor, one argument is read as a boolean, and any other count raises a Lua error.
		if (count == 0)
		{
			UnityEngine.Experimental.Director.AnimationMixerPlayable obj = new UnityEngine.Experimental.Director.AnimationMixerPlayable();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else if (count == 1)
		{
			Boolean arg0 = LuaScriptMgr.GetBoolean(L, 1);
			UnityEngine.Experimental.Director.AnimationMixerPlayable obj = new UnityEngine.Experimental.Director.AnimationMixerPlayable(arg0);
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}

		// luaL_error unwinds into Lua and does not return, so the return below only gives C# its
		// required value.
		LuaDLL.luaL_error(L, "invalid arguments to method: AnimationMixerPlayable.New");
		return 0;
	}

	/// <summary>
	/// Get type itself
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(UnityEngine.Experimental.Director.AnimationMixerPlayable));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		// The final argument names AnimationPlayable as the base type, which is the class wrapped
		// in AnimationPlayableWrap.
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Experimental.Director.AnimationMixerPlayable", typeof(UnityEngine.Experimental.Director.AnimationMixerPlayable), regs, fields, typeof(UnityEngine.Experimental.Director.AnimationPlayable));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetInputs(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		UnityEngine.Experimental.Director.AnimationMixerPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationMixerPlayable>(L, 1);
		UnityEngine.AnimationClip[] arg0 = LuaScriptMgr.GetArrayObject<UnityEngine.AnimationClip>(L, 2);
		bool o = obj.SetInputs(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Lua_Eq(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		UnityEngine.Experimental.Director.Playable left = LuaScriptMgr.GetVarObject(L, 1) as UnityEngine.Experimental.Director.Playable;
		UnityEngine.Experimental.Director.Playable right = LuaScriptMgr.GetVarObject(L, 2) as UnityEngine.Experimental.Director.Playable;
		bool o = left == right;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
