/// <summary>
/// Exposes the ParticleSystemEmissionType enum to Lua. Register installs the Time and Distance
/// constants and an IntToEnum converter, and each callback pushes one value.
/// </summary>
public class ParticleSystemEmissionTypeWrap
{
	public ParticleSystemEmissionTypeWrap()
	{
	}

	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("Time", GetTime), 
		new LuaMethod("Distance", GetDistance), 
		new LuaMethod("IntToEnum", IntToEnum)
	};

	public static void Register(System.IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystemEmissionType", typeof(UnityEngine.ParticleSystemEmissionType), enums);
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetTime(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemEmissionType.Time);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetDistance(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemEmissionType.Distance);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int IntToEnum(System.IntPtr L)
	{
		// Truncates toward zero, so 1.2 gives 1, and a non-number yields 0. The cast accepts ints
		// outside the defined constants.
		int arg0 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 1);
		UnityEngine.ParticleSystemEmissionType o = (UnityEngine.ParticleSystemEmissionType)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
