/*
 * Gives Lua scripts the four AudioSourceCurveType values by name, plus an IntToEnum converter.
 * Register installs the table of callbacks on a Lua state, after which each name resolves through
 * its own callback.
 */
using System;
using LuaInterface;
using UnityEngine;

public class AudioSourceCurveTypeWrap
{
	public AudioSourceCurveTypeWrap()
	{
	}

	/// <summary>
	/// Each entry pairs a name with the callback that answers it; every name except IntToEnum
	/// matches an enum member.
	/// </summary>
	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("CustomRolloff", new LuaCSFunction(AudioSourceCurveTypeWrap.GetCustomRolloff)),
		new LuaMethod("SpatialBlend", new LuaCSFunction(AudioSourceCurveTypeWrap.GetSpatialBlend)),
		new LuaMethod("ReverbZoneMix", new LuaCSFunction(AudioSourceCurveTypeWrap.GetReverbZoneMix)),
		new LuaMethod("Spread", new LuaCSFunction(AudioSourceCurveTypeWrap.GetSpread)),
		new LuaMethod("IntToEnum", new LuaCSFunction(AudioSourceCurveTypeWrap.IntToEnum))
	};

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.AudioSourceCurveType", typeof(AudioSourceCurveType), AudioSourceCurveTypeWrap.enums);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetCustomRolloff(IntPtr L)
	{
		LuaScriptMgr.Push(L, AudioSourceCurveType.CustomRolloff);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetSpatialBlend(IntPtr L)
	{
		LuaScriptMgr.Push(L, AudioSourceCurveType.SpatialBlend);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetReverbZoneMix(IntPtr L)
	{
		LuaScriptMgr.Push(L, AudioSourceCurveType.ReverbZoneMix);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetSpread(IntPtr L)
	{
		LuaScriptMgr.Push(L, AudioSourceCurveType.Spread);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int IntToEnum(IntPtr L)
	{
		// Argument 1 is read as a number and truncated, so 2.7 gives 2; a non-numeric argument
		// reads as 0 in standard Lua.
		int arg = (int)LuaDLL.lua_tonumber(L, 1);
		AudioSourceCurveType obj = (AudioSourceCurveType)arg;
		LuaScriptMgr.Push(L, obj);
		// One result, the enum value, is left on the Lua stack.
		return 1;
	}
}
