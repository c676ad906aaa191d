/*
 * Exposes the animation playable to Lua, with constructors and editing of a playable's inputs:
 * adding, setting, replacing, removing and clearing other playables as inputs. Register installs
 * the regs table as a library with Playable as its base, and Lua then invokes the static handlers
 * by name. Every handler takes the target object from stack index 1 and its arguments from the
 * following indices. It then calls the engine method and pushes a single result.
 */
using System;
using LuaInterface;

public class AnimationPlayableWrap
{
	public AnimationPlayableWrap()
	{

	}

	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("AddInput", AddInput),
		new LuaMethod("SetInput", SetInput),
		new LuaMethod("SetInputs", SetInputs),
		new LuaMethod("RemoveInput", RemoveInput),
		new LuaMethod("RemoveAllInputs", RemoveAllInputs),
		new LuaMethod("New", _CreateAnimationPlayable),
		new LuaMethod("GetClassType", GetClassType),
		new LuaMethod("__eq", Lua_Eq),
	};

	static LuaField[] fields = new LuaField[]
	{
	};

	/// <summary>
	/// This attribute lets native Lua code call this static method under ahead-of-time compilation.
	/// Every handler here carries the same attribute.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateAnimationPlayable(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// Zero arguments builds a default playable and one argument builds it from a boolean. Any
		// other count falls through to the Lua error.
		if (count == 0)
		{
			UnityEngine.Experimental.Director.AnimationPlayable obj = new UnityEngine.Experimental.Director.AnimationPlayable();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else if (count == 1)
		{
			Boolean arg0 = LuaScriptMgr.GetBoolean(L, 1);
			UnityEngine.Experimental.Director.AnimationPlayable obj = new UnityEngine.Experimental.Director.AnimationPlayable(arg0);
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}

		LuaDLL.luaL_error(L, "invalid arguments to method: AnimationPlayable.New");
		return 0;
	}

	/// <summary>
	/// Get type itself
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(UnityEngine.Experimental.Director.AnimationPlayable));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Experimental.Director.AnimationPlayable", typeof(UnityEngine.Experimental.Director.AnimationPlayable), regs, fields, typeof(UnityEngine.Experimental.Director.Playable));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddInput(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		UnityEngine.Experimental.Director.AnimationPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 1);
		UnityEngine.Experimental.Director.AnimationPlayable arg0 = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 2);
		// The integer that AddInput returns goes straight back to Lua as a number.
		int o = obj.AddInput(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetInput(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 3);
		UnityEngine.Experimental.Director.AnimationPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 1);
		UnityEngine.Experimental.Director.AnimationPlayable arg0 = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 2);
		// Lua numbers are doubles, and the int cast truncates toward zero. An index of 2.7 becomes
		// 2, and -0.5 becomes 0.
		Int32 arg1 = (int)LuaScriptMgr.GetNumber(L, 3);
		bool o = obj.SetInput(arg0, arg1);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetInputs(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		UnityEngine.Experimental.Director.AnimationPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 1);
		// The mixer's SetInputs reads a clip array. This one instead expects a .NET enumerable of
		// playables as its second argument.
		System.Collections.Generic.IEnumerable<UnityEngine.Experimental.Director.AnimationPlayable> arg0 = LuaScriptMgr.GetNetObject<System.Collections.Generic.IEnumerable<UnityEngine.Experimental.Director.AnimationPlayable>>(L, 2);
		bool o = obj.SetInputs(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveInput(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// Overloads are told apart by the types of both arguments, starting at index 1. The
		// playable overload is tried first and the int index second. Two arguments that match
		// neither, or any other count, raise a Lua error.
		if (count == 2 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.Experimental.Director.AnimationPlayable), typeof(UnityEngine.Experimental.Director.AnimationPlayable)))
		{
			UnityEngine.Experimental.Director.AnimationPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 1);
			UnityEngine.Experimental.Director.AnimationPlayable arg0 = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 2);
			bool o = obj.RemoveInput(arg0);
			LuaScriptMgr.Push(L, o);
			return 1;
		}
		else if (count == 2 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.Experimental.Director.AnimationPlayable), typeof(int)))
		{
			UnityEngine.Experimental.Director.AnimationPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 1);
			// This uses the same truncating conversion as SetInput, so an index of 3.9 removes
			// input 3.
			Int32 arg0 = (int)LuaScriptMgr.GetNumber(L, 2);
			bool o = obj.RemoveInput(arg0);
			LuaScriptMgr.Push(L, o);
			return 1;
		}

		LuaDLL.luaL_error(L, "invalid arguments to method: AnimationPlayable.RemoveInput");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveAllInputs(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		UnityEngine.Experimental.Director.AnimationPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 1);
		bool o = obj.RemoveAllInputs();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Lua_Eq(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		// The as cast gives null instead of throwing when an argument is not a Playable. A
		// mismatched value therefore reaches the comparison as null rather than failing.
		UnityEngine.Experimental.Director.Playable left = LuaScriptMgr.GetVarObject(L, 1) as UnityEngine.Experimental.Director.Playable;
		UnityEngine.Experimental.Director.Playable right = LuaScriptMgr.GetVarObject(L, 2) as UnityEngine.Experimental.Director.Playable;
		bool o = left == right;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
