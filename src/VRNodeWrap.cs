/*
 * Publishes the VRNode enumeration of eyes and head to Lua as a library of member-pushing
 * functions plus IntToEnum, registered under its full namespace name by Register.
 */
using UnityEngine;
using System;
using LuaInterface;
using UnityEngine.VR;

public class VRNodeWrap {
	/// <summary>
	/// These are the lookup names Lua scripts use.
	/// </summary>
	private static LuaMethod[] enums = new LuaMethod[] {
		new LuaMethod("LeftEye", GetLeftEye),
		new LuaMethod("RightEye", GetRightEye),
		new LuaMethod("CenterEye", GetCenterEye),
		new LuaMethod("Head", GetHead),
		new LuaMethod("IntToEnum", IntToEnum),
	};

	public static void Register(IntPtr L) {
        LuaScriptMgr.RegisterLib(L, "UnityEngine.VR.VRNode", typeof(VRNode), enums);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetLeftEye(IntPtr L) {
		LuaScriptMgr.Push(L, VRNode.LeftEye);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetRightEye(IntPtr L) {
		LuaScriptMgr.Push(L, VRNode.RightEye);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetCenterEye(IntPtr L) {
		LuaScriptMgr.Push(L, VRNode.CenterEye);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetHead(IntPtr L) {
		LuaScriptMgr.Push(L, VRNode.Head);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int IntToEnum(IntPtr L) {
        // Argument 1 is read as a double and truncated, so 1.5 gives 1, and a number that names no
        // member is still cast without a check.
        int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
        VRNode o = (VRNode)arg0;
        LuaScriptMgr.Push(L, o);
        return 1;
	}
}
