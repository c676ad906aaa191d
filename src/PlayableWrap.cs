/*
 * Exposes the Playable type to Lua scripts. regs maps Lua method names to static callbacks, fields
 * maps property names to getter and setter callbacks, and Register passes both tables to
 * LuaScriptMgr.RegisterLib. Each callback reads its arguments from the Lua stack by position, with
 * index 1 holding the receiver for instance members. It then calls the matching Playable member,
 * pushes any result, and returns the number of values it pushed. Overloads are told apart by the
 * argument count from lua_gettop, while fixed-arity methods check their count up front with
 * CheckArgsCount.
 */
using System;
using LuaInterface;
using UnityEngine.Experimental.Director;

public class PlayableWrap
{
	/// <summary>
	/// Each entry binds a Lua-visible name to a callback. "New" goes to _CreatePlayable and "__eq"
	/// to Lua_Eq, so the Lua == operator on wrapped Playables runs Lua_Eq.
	/// </summary>
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("Connect", Connect),
		new LuaMethod("Disconnect", Disconnect),
		new LuaMethod("GetInput", GetInput),
		new LuaMethod("GetInputs", GetInputs),
		new LuaMethod("ClearInputs", ClearInputs),
		new LuaMethod("GetOutput", GetOutput),
		new LuaMethod("GetOutputs", GetOutputs),
		new LuaMethod("Dispose", Dispose),
		new LuaMethod("Equals", Equals),
		new LuaMethod("GetHashCode", GetHashCode),
		new LuaMethod("GetInputWeight", GetInputWeight),
		new LuaMethod("SetInputWeight", SetInputWeight),
		new LuaMethod("PrepareFrame", PrepareFrame),
		new LuaMethod("ProcessFrame", ProcessFrame),
		new LuaMethod("OnSetTime", OnSetTime),
		new LuaMethod("OnSetPlayState", OnSetPlayState),
		new LuaMethod("New", _CreatePlayable),
		new LuaMethod("GetClassType", GetClassType),
		new LuaMethod("__eq", Lua_Eq),
	};

	/// <summary>
	/// Getter and setter pairs for the Lua properties; the null setter makes inputCount and
	/// outputCount read-only from Lua.
	/// </summary>
	static LuaField[] fields = new LuaField[]
	{
		new LuaField("time", get_time, set_time),
		new LuaField("state", get_state, set_state),
		new LuaField("inputCount", get_inputCount, null),
		new LuaField("outputCount", get_outputCount, null),
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreatePlayable(IntPtr L)
	{
		// Only the parameterless constructor is exposed. For example, Playable.New() pushes one
		// new object and returns 1, while Playable.New(1) has a count of 1 and takes the error
		// branch.
		int count = LuaDLL.lua_gettop(L);

		if (count == 0)
		{
			Playable obj = new Playable();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: Playable.New");
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// Pushes the System.Type object itself, not an instance, so Lua code can get at the CLR
		// type.
		LuaScriptMgr.Push(L, typeof(Playable));
		return 1;
	}
	public static void Register(IntPtr L)
	{
		// Lua scripts reach the type through this namespace-qualified name string, so renaming it
		// changes the name that scripts must use.
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Experimental.Director.Playable", typeof(Playable), regs, fields, typeof(object));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_time(IntPtr L)
	{
		// The receiver sits at stack index 1. A null result means it did not resolve to a
		// Playable, and the error text then separates a Lua table (unknown member) from any other
		// value (nil index).
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Playable obj = (Playable)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
				LuaDLL.luaL_error(L, "unknown member name time");
			else
				LuaDLL.luaL_error(L, "attempt to index time on a nil value");
		}
		// Pushes time as a double and returns 1, the single result Lua receives.
		LuaScriptMgr.Push(L, obj.time);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_state(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Playable obj = (Playable)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
				LuaDLL.luaL_error(L, "unknown member name state");
			else
				LuaDLL.luaL_error(L, "attempt to index state on a nil value");
		}
		LuaScriptMgr.Push(L, obj.state);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_inputCount(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Playable obj = (Playable)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
				LuaDLL.luaL_error(L, "unknown member name inputCount");
			else
				LuaDLL.luaL_error(L, "attempt to index inputCount on a nil value");
		}
		// inputCount has no setter in fields, so this getter is its only Lua access.
		LuaScriptMgr.Push(L, obj.inputCount);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_outputCount(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Playable obj = (Playable)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
				LuaDLL.luaL_error(L, "unknown member name outputCount");
			else
				LuaDLL.luaL_error(L, "attempt to index outputCount on a nil value");
		}
		LuaScriptMgr.Push(L, obj.outputCount);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_time(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Playable obj = (Playable)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
				LuaDLL.luaL_error(L, "unknown member name time");
			else
				LuaDLL.luaL_error(L, "attempt to index time on a nil value");
		}
		// Setters read the assigned value from stack index 3; index 2 is not read here. The Lua
		// number is stored as a double with no narrowing.
		obj.time = (System.Double)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_state(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		Playable obj = (Playable)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
				LuaDLL.luaL_error(L, "unknown member name state");
			else
				LuaDLL.luaL_error(L, "attempt to index state on a nil value");
		}
		// state is converted as a PlayState object through GetNetObject rather than read as a
		// number.
		obj.state = LuaScriptMgr.GetNetObject<PlayState>(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Connect(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// Overloads are chosen by argument count. Two arguments call Connect(a, b); four arguments
		// also pass the integers at indexes 3 and 4. Three arguments, or any other count, raise
		// the error.
		if (count == 2)
		{
			Playable arg0 = LuaScriptMgr.GetNetObject<Playable>(L, 1);
			Playable arg1 = LuaScriptMgr.GetNetObject<Playable>(L, 2);
			System.Boolean o = Playable.Connect(arg0, arg1);
			LuaScriptMgr.Push(L, o);
			return 1;
		}
		else if (count == 4)
		{
			Playable arg0 = LuaScriptMgr.GetNetObject<Playable>(L, 1);
			Playable arg1 = LuaScriptMgr.GetNetObject<Playable>(L, 2);
			// Lua numbers arrive as doubles, and the int cast truncates toward zero, so 1.9
			// becomes 1 and -1.9 becomes -1.
			System.Int32 arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
			System.Int32 arg3 = (int)LuaScriptMgr.GetNumber(L, 4);
			System.Boolean o = Playable.Connect(arg0, arg1, arg2, arg3);
			LuaScriptMgr.Push(L, o);
			return 1;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: Playable.Connect");
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Disconnect(IntPtr L)
	{
		// Disconnect is static, so the Playable is passed as an ordinary first argument, with the
		// integer index second; it pushes nothing and returns 0.
		LuaScriptMgr.CheckArgsCount(L, 2);
		Playable arg0 = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		System.Int32 arg1 = (int)LuaScriptMgr.GetNumber(L, 2);
		Playable.Disconnect(arg0, arg1);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetInput(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		System.Int32 arg0 = (int)LuaScriptMgr.GetNumber(L, 2);
		// The Playable found at the given input index is pushed as a wrapped object. The index
		// comes from a truncated Lua number, as in Connect.
		Playable o = obj.GetInput(arg0);
		LuaScriptMgr.PushObject(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetInputs(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// With one argument, a new array is returned and pushed through PushArray. With two, the
		// caller's List at index 2 is filled in place and nothing is returned to Lua.
		if (count == 1)
		{
			Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
			Playable[] o = obj.GetInputs();
			LuaScriptMgr.PushArray(L, o);
			return 1;
		}
		else if (count == 2)
		{
			Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
			System.Collections.Generic.List<Playable> arg0 = LuaScriptMgr.GetNetObject<System.Collections.Generic.List<Playable>>(L, 2);
			obj.GetInputs(arg0);
			return 0;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: Playable.GetInputs");
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ClearInputs(IntPtr L)
	{
		// Exactly one argument, the receiver, is required; the call pushes nothing.
		LuaScriptMgr.CheckArgsCount(L, 1);
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		obj.ClearInputs();
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetOutput(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		System.Int32 arg0 = (int)LuaScriptMgr.GetNumber(L, 2);
		Playable o = obj.GetOutput(arg0);
		LuaScriptMgr.PushObject(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetOutputs(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// Mirrors GetInputs: one argument pushes an array, and two arguments fill the given List
		// and return 0 values.
		if (count == 1)
		{
			Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
			Playable[] o = obj.GetOutputs();
			LuaScriptMgr.PushArray(L, o);
			return 1;
		}
		else if (count == 2)
		{
			Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
			System.Collections.Generic.List<Playable> arg0 = LuaScriptMgr.GetNetObject<System.Collections.Generic.List<Playable>>(L, 2);
			obj.GetOutputs(arg0);
			return 0;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: Playable.GetOutputs");
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Dispose(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// Dispose is called on the object resolved from index 1, and the call pushes nothing.
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		obj.Dispose();
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Equals(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		// Both operands are read with GetVarObject, so arg0 can be any Lua value converted to an
		// object, not only a Playable.
		Playable obj = LuaScriptMgr.GetVarObject(L, 1) as Playable;
		System.Object arg0 = LuaScriptMgr.GetVarObject(L, 2);
		System.Boolean o = obj.Equals(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetHashCode(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		// The int hash is pushed to Lua as a number.
		System.Int32 o = obj.GetHashCode();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetInputWeight(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		System.Int32 arg0 = (int)LuaScriptMgr.GetNumber(L, 2);
		System.Single o = obj.GetInputWeight(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetInputWeight(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 3);
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		System.Int32 arg0 = (int)LuaScriptMgr.GetNumber(L, 2);
		// The weight is narrowed from double to float before the call, and the boolean returned by
		// SetInputWeight is pushed as the single result.
		System.Single arg1 = (float)LuaScriptMgr.GetNumber(L, 3);
		System.Boolean o = obj.SetInputWeight(arg0, arg1);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int PrepareFrame(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		// FrameData is fetched as a wrapped CLR object, so Lua must pass an existing FrameData
		// value rather than a table.
		FrameData arg0 = LuaScriptMgr.GetNetObject<FrameData>(L, 2);
		obj.PrepareFrame(arg0);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ProcessFrame(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 3);
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		FrameData arg0 = LuaScriptMgr.GetNetObject<FrameData>(L, 2);
		// The third argument to ProcessFrame accepts any value through GetVarObject, with no type
		// check here.
		System.Object arg1 = LuaScriptMgr.GetVarObject(L, 3);
		obj.ProcessFrame(arg0, arg1);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnSetTime(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		// Time here is narrowed to float, unlike the time field setter, which keeps a double.
		System.Single arg0 = (float)LuaScriptMgr.GetNumber(L, 2);
		obj.OnSetTime(arg0);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnSetPlayState(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		Playable obj = LuaScriptMgr.GetNetObject<Playable>(L, 1);
		// The play state is read with GetNetObject, the same conversion set_state uses.
		PlayState arg0 = LuaScriptMgr.GetNetObject<PlayState>(L, 2);
		obj.OnSetPlayState(arg0);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Lua_Eq(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		// Both operands are converted with as, so a value that is not a Playable becomes null
		// instead of raising a cast error; the C# == result is pushed as a boolean.
		Playable a1 = LuaScriptMgr.GetVarObject(L, 1) as Playable;
		Playable a2 = LuaScriptMgr.GetVarObject(L, 2) as Playable;
		System.Boolean o = a1 == a2;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
