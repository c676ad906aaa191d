/// <summary>
/// Binds ParticleSystem.ColorOverLifetimeModule to Lua with read-write enabled and color members.
/// Getters unbox the struct from slot 1 and push one value. Setters change an unboxed copy with the
/// value from slot 3 and store it back into slot 1 through SetValueObject. Without that step, the
/// update would be lost because the module is a value type.
/// </summary>
public class ParticleSystemColorOverLifetimeModuleWrap
{
	public ParticleSystemColorOverLifetimeModuleWrap()
	{
	}

	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("New", _CreateParticleSystemColorOverLifetimeModule), 
		new LuaMethod("GetClassType", GetClassType)
	};

	/// <summary>
	/// Each entry has both a getter and a setter, so both members are writable from Lua.
	/// </summary>
	private static LuaField[] fields = new LuaField[]
	{
		new LuaField("enabled", get_enabled, set_enabled), 
		new LuaField("color", get_color, set_color)
	};

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateParticleSystemColorOverLifetimeModule(System.IntPtr L)
	{
		// Zero arguments are required; the result is a default-initialized module pushed as a
		// value.
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaScriptMgr.PushValue(L, default(UnityEngine.ParticleSystem.ColorOverLifetimeModule));
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetClassType(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(UnityEngine.ParticleSystem.ColorOverLifetimeModule));
		return 1;
	}

	public static void Register(System.IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystem.ColorOverLifetimeModule", typeof(UnityEngine.ParticleSystem.ColorOverLifetimeModule), regs, fields, null);
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_enabled(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		// When slot 1 yields no object, the Lua type picks the message: a table means an unknown
		// member, and other types report indexing nil. The raised error stops the callback before
		// the cast.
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

		UnityEngine.ParticleSystem.ColorOverLifetimeModule obj = (UnityEngine.ParticleSystem.ColorOverLifetimeModule)o;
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

		UnityEngine.ParticleSystem.ColorOverLifetimeModule obj = (UnityEngine.ParticleSystem.ColorOverLifetimeModule)o;
		// The MinMaxGradient is pushed through PushValue, as in the color-by-speed binding.
		LuaScriptMgr.PushValue(L, obj.color);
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

		UnityEngine.ParticleSystem.ColorOverLifetimeModule obj = (UnityEngine.ParticleSystem.ColorOverLifetimeModule)o;
		// The boolean comes from slot 3, the assigned value; slot 2 is skipped.
		obj.enabled = LuaScriptMgr.GetBoolean(L, 3);
		// Writing the modified copy back is required, because the local obj is detached from the
		// struct stored in Lua.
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

		UnityEngine.ParticleSystem.ColorOverLifetimeModule obj = (UnityEngine.ParticleSystem.ColorOverLifetimeModule)o;
		// The new gradient is read as a MinMaxGradient from slot 3, then saved with the same
		// write-back.
		obj.color = LuaScriptMgr.GetNetObject<UnityEngine.ParticleSystem.MinMaxGradient>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}
}
