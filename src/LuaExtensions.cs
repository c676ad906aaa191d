/*
 * Gives LuaDelegate a CallFunction extension that casts to LuaInterface.LuaDelegate and returns
 * its result; the LuaScriptMgr extension has an empty body.
 */
using System;
using UnityEngine;
using LuaInterface;

public static class LuaExtensions
{
    public static void RegisterLuaDelegateType(this LuaScriptMgr luaState, Type delegateType, Type luaDelegateType)
    {
    }

    public static object CallFunction(this LuaDelegate luaDelegate, object[] args, object[] inArgs, int[] outArgs)
    {
        return ((LuaInterface.LuaDelegate)luaDelegate).CallFunction(args, inArgs, outArgs);
    }
}
