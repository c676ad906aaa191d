/*
 * Publishes the VRDeviceType enumeration to Lua as a library of functions, each pushing one
 * member, plus IntToEnum for turning a number back into that enum. Register must run on a Lua
 * state before scripts can use these names.
 */
using UnityEngine;
using System;
using LuaInterface;
using UnityEngine.VR;

public class VRDeviceTypeWrap {
	private static LuaMethod[] enums = new LuaMethod[] {
		new LuaMethod("None", GetNone),
		new LuaMethod("Stereo", GetStereo),
		new LuaMethod("Split", GetSplit),
		new LuaMethod("Oculus", GetOculus),
		new LuaMethod("PlayStationVR", GetPlayStationVR),
		new LuaMethod("IntToEnum", IntToEnum),
	};

	public static void Register(IntPtr L) {
        LuaScriptMgr.RegisterLib(L, "UnityEngine.VR.VRDeviceType", typeof(VRDeviceType), enums);
	}

	/// <summary>
	/// Every getter pushes one value and returns 1, the number of results handed back to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetNone(IntPtr L) {
		LuaScriptMgr.Push(L, VRDeviceType.None);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetStereo(IntPtr L) {
		LuaScriptMgr.Push(L, VRDeviceType.Stereo);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetSplit(IntPtr L) {
		LuaScriptMgr.Push(L, VRDeviceType.Split);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetOculus(IntPtr L) {
		LuaScriptMgr.Push(L, VRDeviceType.Oculus);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetPlayStationVR(IntPtr L) {
		LuaScriptMgr.Push(L, VRDeviceType.PlayStationVR);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int IntToEnum(IntPtr L) {
        // The double read from argument 1 is truncated, so 2.9 becomes 2, and the enum cast checks
        // no range.
        int arg0 = (int)LuaDLL.lua_tonumber(L, 1);
        VRDeviceType o = (VRDeviceType)arg0;
        LuaScriptMgr.Push(L, o);
        return 1;
	}
}
