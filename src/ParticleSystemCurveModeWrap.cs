/// <summary>
/// Exposes the ParticleSystemCurveMode enum to Lua. Register installs a table in which Constant,
/// Curve, TwoCurves and TwoConstants each push their enum constant. IntToEnum maps a Lua number to
/// the enum. Every callback pushes exactly one value and returns 1.
/// </summary>
public class ParticleSystemCurveModeWrap
{
	public ParticleSystemCurveModeWrap()
	{
	}

	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("Constant", GetConstant), 
		new LuaMethod("Curve", GetCurve), 
		new LuaMethod("TwoCurves", GetTwoCurves), 
		new LuaMethod("TwoConstants", GetTwoConstants), 
		new LuaMethod("IntToEnum", IntToEnum)
	};

	public static void Register(System.IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystemCurveMode", typeof(UnityEngine.ParticleSystemCurveMode), enums);
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetConstant(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemCurveMode.Constant);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetCurve(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemCurveMode.Curve);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetTwoCurves(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemCurveMode.TwoCurves);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetTwoConstants(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemCurveMode.TwoConstants);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int IntToEnum(System.IntPtr L)
	{
		// The number is truncated toward zero, so 3.5 gives 3, and a non-number reads as 0. The
		// unchecked enum cast lets out-of-range ints through as raw values.
		int arg0 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 1);
		UnityEngine.ParticleSystemCurveMode o = (UnityEngine.ParticleSystemCurveMode)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
