/// <summary>
/// Exposes the ParticleSystemCollisionQuality enum to Lua as a registered library. Register builds
/// the table from the enums array, so High, Medium and Low each push their constant, and IntToEnum
/// turns a number into the enum; each callback returns 1, the count of values pushed.
/// </summary>
public class ParticleSystemCollisionQualityWrap
{
	public ParticleSystemCollisionQualityWrap()
	{
	}

	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("High", GetHigh), 
		new LuaMethod("Medium", GetMedium), 
		new LuaMethod("Low", GetLow), 
		new LuaMethod("IntToEnum", IntToEnum)
	};

	public static void Register(System.IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystemCollisionQuality", typeof(UnityEngine.ParticleSystemCollisionQuality), enums);
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetHigh(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemCollisionQuality.High);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetMedium(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemCollisionQuality.Medium);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetLow(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemCollisionQuality.Low);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int IntToEnum(System.IntPtr L)
	{
		// A non-number argument reads as 0, and the int cast truncates toward zero, so 2.7 becomes
		// 2. The enum cast does not range-check, so an undefined value such as 9 is pushed
		// unchanged.
		int arg0 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 1);
		UnityEngine.ParticleSystemCollisionQuality o = (UnityEngine.ParticleSystemCollisionQuality)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
