/// <summary>
/// Binds the ParticleSystem.ColorBySpeedModule struct to Lua. Register publishes the regs methods
/// and the fields accessors under the module's full name. Each getter reads the struct from stack
/// slot 1 and pushes one member. Each setter takes the new value from slot 3, changes a local copy,
/// and must write that copy back into slot 1. Because the module is a value type, that write-back
/// is the only way a change reaches the object Lua holds.
/// </summary>
public class ParticleSystemColorBySpeedModuleWrap
{
	public ParticleSystemColorBySpeedModuleWrap()
	{
	}

	/// <summary>
	/// Lua sees these as the table's callable entries: New builds a default module, and
	/// GetClassType pushes the System.Type.
	/// </summary>
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("New", _CreateParticleSystemColorBySpeedModule), 
		new LuaMethod("GetClassType", GetClassType)
	};

	/// <summary>
	/// Each field pairs a getter with a setter, so all three members are readable and writable from
	/// Lua.
	/// </summary>
	private static LuaField[] fields = new LuaField[]
	{
		new LuaField("enabled", get_enabled, set_enabled), 
		new LuaField("color", get_color, set_color), 
		new LuaField("range", get_range, set_range)
	};

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateParticleSystemColorBySpeedModule(System.IntPtr L)
	{
		// New accepts no arguments; a call with any argument fails the count check before the
		// default struct is pushed.
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaScriptMgr.PushValue(L, default(UnityEngine.ParticleSystem.ColorBySpeedModule));
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetClassType(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(UnityEngine.ParticleSystem.ColorBySpeedModule));
		return 1;
	}

	public static void Register(System.IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystem.ColorBySpeedModule", typeof(UnityEngine.ParticleSystem.ColorBySpeedModule), regs, fields, null);
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_enabled(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		// A null object gets one of two errors. A table in slot 1 reports an unknown member, and
		// anything else, such as nil, reports indexing a nil value. luaL_error raises a Lua error
		// instead of returning, so the unboxing cast below only runs on a real object.
		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name enabled");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index enabled on a nil value");
			}
		}

		// Unboxing copies the struct, so obj is a local snapshot; reading from it is enough for a
		// getter.
		UnityEngine.ParticleSystem.ColorBySpeedModule obj = (UnityEngine.ParticleSystem.ColorBySpeedModule)o;
		LuaScriptMgr.Push(L, obj.enabled);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_color(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name color");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index color on a nil value");
			}
		}

		UnityEngine.ParticleSystem.ColorBySpeedModule obj = (UnityEngine.ParticleSystem.ColorBySpeedModule)o;
		// The MinMaxGradient value goes out through PushValue, while the bool and Vector2 members
		// use Push.
		LuaScriptMgr.PushValue(L, obj.color);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_range(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name range");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index range on a nil value");
			}
		}

		UnityEngine.ParticleSystem.ColorBySpeedModule obj = (UnityEngine.ParticleSystem.ColorBySpeedModule)o;
		LuaScriptMgr.Push(L, obj.range);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_enabled(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name enabled");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index enabled on a nil value");
			}
		}

		UnityEngine.ParticleSystem.ColorBySpeedModule obj = (UnityEngine.ParticleSystem.ColorBySpeedModule)o;
		// Slot 3 holds the assigned value; slot 2 is not read.
		obj.enabled = LuaScriptMgr.GetBoolean(L, 3);
		// obj is an unboxed copy, so without this write-back the new enabled flag would be
		// discarded when the method returns.
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_color(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name color");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index color on a nil value");
			}
		}

		UnityEngine.ParticleSystem.ColorBySpeedModule obj = (UnityEngine.ParticleSystem.ColorBySpeedModule)o;
		// The gradient is fetched as a MinMaxGradient object from slot 3 and stored into the copy
		// before it is written back.
		obj.color = LuaScriptMgr.GetNetObject<UnityEngine.ParticleSystem.MinMaxGradient>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_range(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name range");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index range on a nil value");
			}
		}

		UnityEngine.ParticleSystem.ColorBySpeedModule obj = (UnityEngine.ParticleSystem.ColorBySpeedModule)o;
		// The Vector2 is read from slot 3; the copy is then stored back into slot 1 as in the
		// other setters.
		obj.range = LuaScriptMgr.GetVector2(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}
}
