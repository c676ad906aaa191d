/*
 * Registers EllipsoidParticleEmitter as the Lua library UnityEngine.EllipsoidParticleEmitter, with
 * ParticleEmitter passed as its base type. The library has a New entry that raises a Lua error,
 * GetClassType, which pushes the System.Type, and an __eq metamethod. Each callback returns how
 * many values it left on the Lua stack.
 */
using System;
using LuaInterface;
using UnityEngine;

public class EllipsoidParticleEmitterWrap
{
	public EllipsoidParticleEmitterWrap()
	{
	}

	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("New", new LuaCSFunction(EllipsoidParticleEmitterWrap._CreateEllipsoidParticleEmitter)),
		new LuaMethod("GetClassType", new LuaCSFunction(EllipsoidParticleEmitterWrap.GetClassType)),
		new LuaMethod("__eq", new LuaCSFunction(EllipsoidParticleEmitterWrap.Lua_Eq))
	};

	private static LuaField[] fields = new LuaField[0];

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateEllipsoidParticleEmitter(IntPtr L)
	{
		LuaDLL.luaL_error(L, "EllipsoidParticleEmitter class does not have a constructor function");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(EllipsoidParticleEmitter));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.EllipsoidParticleEmitter", typeof(EllipsoidParticleEmitter), EllipsoidParticleEmitterWrap.regs, EllipsoidParticleEmitterWrap.fields, typeof(ParticleEmitter));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Lua_Eq(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		// Both arguments are cast with as, so an argument that is not a UnityEngine.Object becomes
		// null. The comparison uses Unity's overloaded ==, which also counts a destroyed object as
		// equal to null.
		UnityEngine.Object obj = LuaScriptMgr.GetVarObject(L, 1) as UnityEngine.Object;
		UnityEngine.Object obj2 = LuaScriptMgr.GetVarObject(L, 2) as UnityEngine.Object;
		bool flag = obj == obj2;
		LuaScriptMgr.Push(L, flag);
		return 1;
	}
}
