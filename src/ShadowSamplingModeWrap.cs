/*
 * Exposes the two shadow sampling modes to Lua as named getter functions plus an integer
 * converter, installed through Register.
 */
using UnityEngine;
using System;
using UnityEngine.Rendering;
using LuaInterface;
public class ShadowSamplingModeWrap
{
    /// <summary>
    /// Each entry binds a Lua-visible name to its callback.
    /// </summary>
    static LuaMethod[] enums = new LuaMethod[]
    {
		new LuaMethod("CompareDepths", GetCompareDepths),
		new LuaMethod("RawDepth", GetRawDepth),
		new LuaMethod("IntToEnum", IntToEnum),
	};

    public static void Register(IntPtr L)
    {
        LuaScriptMgr.RegisterLib(L, "UnityEngine.Rendering.ShadowSamplingMode", typeof(ShadowSamplingMode), enums);
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetCompareDepths(IntPtr L)
    {
        LuaScriptMgr.Push(L, ShadowSamplingMode.CompareDepths);
        // Returning 1 tells Lua that one result was pushed onto its stack.
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetRawDepth(IntPtr L)
    {
        LuaScriptMgr.Push(L, ShadowSamplingMode.RawDepth);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int IntToEnum(IntPtr L)
    {
        // The int cast drops any fraction toward zero, so 1.9 becomes 1.
        int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
        ShadowSamplingMode o = (ShadowSamplingMode)arg0;
        LuaScriptMgr.Push(L, o);
        return 1;
    }
}
