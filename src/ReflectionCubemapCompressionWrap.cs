/*
 * Publishes Unity's ReflectionCubemapCompression values to Lua as a library table of getter
 * callbacks plus a number-to-enum converter, installed by Register.
 */
using System;
using LuaInterface;

public class ReflectionCubemapCompressionWrap
{
	public ReflectionCubemapCompressionWrap() { }
	/// <summary>
	/// Pairs each Lua-visible name with the callback that Register installs under it.
	/// </summary>
	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("Uncompressed", GetUncompressed),
		new LuaMethod("Compressed", GetCompressed),
		new LuaMethod("Auto", GetAuto),
		new LuaMethod("IntToEnum", IntToEnum),
	};

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Rendering.ReflectionCubemapCompression", typeof(UnityEngine.Rendering.ReflectionCubemapCompression), enums);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetUncompressed(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.Rendering.ReflectionCubemapCompression.Uncompressed);
		// Returning 1 tells Lua that one value was pushed; the other getters follow the same
		// pattern.
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetCompressed(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.Rendering.ReflectionCubemapCompression.Compressed);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetAuto(IntPtr L)
	{
		LuaScriptMgr.Push(L, UnityEngine.Rendering.ReflectionCubemapCompression.Auto);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IntToEnum(IntPtr L)
	{
		// The cast truncates fractions toward zero, so 2.7 becomes 2, and the enum cast applies no
		// range check.
		int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
		UnityEngine.Rendering.ReflectionCubemapCompression o = (UnityEngine.Rendering.ReflectionCubemapCompression)arg0;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
