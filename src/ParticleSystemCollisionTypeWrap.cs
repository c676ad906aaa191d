/// <summary>
/// Exposes the ParticleSystemCollisionType enum to Lua. Register installs the enums table, whose
/// Planes and World entries push their constant and whose IntToEnum converts a number; each returns
/// one pushed value.
/// </summary>
public class ParticleSystemCollisionTypeWrap
{
	public ParticleSystemCollisionTypeWrap()
	{
	}

	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("Planes", GetPlanes), 
		new LuaMethod("World", GetWorld), 
		new LuaMethod("IntToEnum", IntToEnum)
	};

	public static void Register(System.IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystemCollisionType", typeof(UnityEngine.ParticleSystemCollisionType), enums);
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetPlanes(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemCollisionType.Planes);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetWorld(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemCollisionType.World);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int IntToEnum(System.IntPtr L)
	{
		// The argument is truncated toward zero, so 1.9 gives 1, and a non-number gives 0; any int
		// passes the enum cast unchecked.
		int arg0 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 1);
		UnityEngine.ParticleSystemCollisionType o = (UnityEngine.ParticleSystemCollisionType)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
