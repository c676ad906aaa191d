/// <summary>
/// Binds ParticleSystem.EmissionModule to Lua. It provides member access for enabled, rate, type
/// and burstCount, plus the SetBursts, GetBursts, New and GetClassType methods. Property callbacks
/// read the struct from slot 1. Anything that changes the struct, whether a setter or SetBursts,
/// alters an unboxed copy and then writes it back into slot 1 with SetValueObject. Without that
/// write-back the change is lost, because the module is a value type.
/// </summary>
public class ParticleSystemEmissionModuleWrap
{
	public ParticleSystemEmissionModuleWrap()
	{
	}

	/// <summary>
	/// SetBursts and GetBursts take the module itself as their first argument, so Lua calls them
	/// with colon syntax or an explicit self.
	/// </summary>
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("SetBursts", SetBursts), 
		new LuaMethod("GetBursts", GetBursts), 
		new LuaMethod("New", _CreateParticleSystemEmissionModule), 
		new LuaMethod("GetClassType", GetClassType)
	};

	/// <summary>
	/// burstCount has a null setter, so Lua can read it but gets no assignment handler for it.
	/// </summary>
	private static LuaField[] fields = new LuaField[]
	{
		new LuaField("enabled", get_enabled, set_enabled), 
		new LuaField("rate", get_rate, set_rate), 
		new LuaField("type", get_type, set_type), 
		new LuaField("burstCount", get_burstCount, null)
	};

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateParticleSystemEmissionModule(System.IntPtr L)
	{
		// Takes no arguments and pushes a zeroed EmissionModule by value.
		LuaScriptMgr.CheckArgsCount(L, 0);
		LuaScriptMgr.PushValue(L, default(UnityEngine.ParticleSystem.EmissionModule));
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetClassType(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(UnityEngine.ParticleSystem.EmissionModule));
		return 1;
	}

	public static void Register(System.IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystem.EmissionModule", typeof(UnityEngine.ParticleSystem.EmissionModule), regs, fields, null);
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_enabled(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		// A missing object raises "unknown member name" when slot 1 is a table and "on a nil
		// value" otherwise. Since luaL_error does not return normally, the cast below never sees
		// null.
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

		UnityEngine.ParticleSystem.EmissionModule obj = (UnityEngine.ParticleSystem.EmissionModule)o;
		LuaScriptMgr.Push(L, obj.enabled);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_rate(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name rate");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index rate on a nil value");
			}
		}

		UnityEngine.ParticleSystem.EmissionModule obj = (UnityEngine.ParticleSystem.EmissionModule)o;
		// rate is a MinMaxCurve and is pushed through PushValue; enabled, type and burstCount go
		// through Push.
		LuaScriptMgr.PushValue(L, obj.rate);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_type(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name type");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index type on a nil value");
			}
		}

		UnityEngine.ParticleSystem.EmissionModule obj = (UnityEngine.ParticleSystem.EmissionModule)o;
		LuaScriptMgr.Push(L, obj.type);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_burstCount(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name burstCount");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index burstCount on a nil value");
			}
		}

		UnityEngine.ParticleSystem.EmissionModule obj = (UnityEngine.ParticleSystem.EmissionModule)o;
		LuaScriptMgr.Push(L, obj.burstCount);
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

		UnityEngine.ParticleSystem.EmissionModule obj = (UnityEngine.ParticleSystem.EmissionModule)o;
		// The new value sits in slot 3, and slot 2 is ignored.
		obj.enabled = LuaScriptMgr.GetBoolean(L, 3);
		// obj is a copy taken by unboxing, so this write-back is what makes the new enabled flag
		// visible on the Lua side.
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_rate(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name rate");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index rate on a nil value");
			}
		}

		UnityEngine.ParticleSystem.EmissionModule obj = (UnityEngine.ParticleSystem.EmissionModule)o;
		// The assigned value is fetched as a MinMaxCurve object from slot 3 before the copy is
		// stored back.
		obj.rate = LuaScriptMgr.GetNetObject<UnityEngine.ParticleSystem.MinMaxCurve>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_type(System.IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaInterface.LuaTypes types = LuaInterface.LuaDLL.lua_type(L, 1);

			if (types == LuaInterface.LuaTypes.LUA_TTABLE)
			{
				LuaInterface.LuaDLL.luaL_error(L, "unknown member name type");
			}
			else
			{
				LuaInterface.LuaDLL.luaL_error(L, "attempt to index type on a nil value");
			}
		}

		UnityEngine.ParticleSystem.EmissionModule obj = (UnityEngine.ParticleSystem.EmissionModule)o;
		// The emission type is read as a ParticleSystemEmissionType object from slot 3, not
		// through IntToEnum.
		obj.type = LuaScriptMgr.GetNetObject<UnityEngine.ParticleSystemEmissionType>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetBursts(System.IntPtr L)
	{
		// The overload is chosen by stack size. Two values mean self plus a burst array, three add
		// a count, and any other size raises an error.
		int count = LuaInterface.LuaDLL.lua_gettop(L);

		if (count == 2)
		{
			UnityEngine.ParticleSystem.EmissionModule obj = LuaScriptMgr.GetNetObject<UnityEngine.ParticleSystem.EmissionModule>(L, 1);
			// GetArrayObject converts the Lua value in slot 2 into a Burst array.
			UnityEngine.ParticleSystem.Burst[] arg0 = LuaScriptMgr.GetArrayObject<UnityEngine.ParticleSystem.Burst>(L, 2);
			obj.SetBursts(arg0);
			LuaScriptMgr.SetValueObject(L, 1, obj);
			return 0;
		}
		else if (count == 3)
		{
			UnityEngine.ParticleSystem.EmissionModule obj = LuaScriptMgr.GetNetObject<UnityEngine.ParticleSystem.EmissionModule>(L, 1);
			UnityEngine.ParticleSystem.Burst[] arg0 = LuaScriptMgr.GetArrayObject<UnityEngine.ParticleSystem.Burst>(L, 2);
			// A fractional count is truncated, so 2.9 passes 2 to SetBursts.
			int arg1 = (int)LuaScriptMgr.GetNumber(L, 3);
			obj.SetBursts(arg0, arg1);
			// The bursts were set on a copy of the module, so the copy must replace the value in
			// slot 1 for the change to persist.
			LuaScriptMgr.SetValueObject(L, 1, obj);
			return 0;
		}
		else
		{
			// luaL_error raises, so the return after it is not reached in practice.
			LuaInterface.LuaDLL.luaL_error(L, "invalid arguments to method: ParticleSystem.EmissionModule.SetBursts");
			return 0;
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetBursts(System.IntPtr L)
	{
		// Exactly two values are required: the module in slot 1 and the Burst array in slot 2.
		LuaScriptMgr.CheckArgsCount(L, 2);
		UnityEngine.ParticleSystem.EmissionModule obj = LuaScriptMgr.GetNetObject<UnityEngine.ParticleSystem.EmissionModule>(L, 1);
		UnityEngine.ParticleSystem.Burst[] arg0 = LuaScriptMgr.GetArrayObject<UnityEngine.ParticleSystem.Burst>(L, 2);
		// Only the int result is pushed to Lua. The module is not written back here, since
		// GetBursts is only read from.
		int o = obj.GetBursts(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
