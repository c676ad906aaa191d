/*
 * Publishes the particle animation enum to Lua as a library table of native callbacks; Register
 * must run on a Lua state before scripts can read WholeSheet or SingleRow or call IntToEnum.
 */
using System;
using LuaInterface;

public class ParticleSystemAnimationTypeWrap
{
	public ParticleSystemAnimationTypeWrap() 
	{
	}
	
	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("WholeSheet", GetWholeSheet),
		new LuaMethod("SingleRow", GetSingleRow),
		new LuaMethod("IntToEnum", IntToEnum),
	};

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystemAnimationType", typeof(UnityEngine.ParticleSystemAnimationType), enums);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetWholeSheet(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemAnimationType.WholeSheet);
		// Returning 1 tells Lua that one value was pushed as the result.
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetSingleRow(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.ParticleSystemAnimationType.SingleRow);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IntToEnum(IntPtr L)
	{
		// The Lua number is a double, so the cast truncates (1.9 becomes 1), and no range check
		// follows, so integers without a named mode still become enum values.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		UnityEngine.ParticleSystemAnimationType o = (UnityEngine.ParticleSystemAnimationType)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
