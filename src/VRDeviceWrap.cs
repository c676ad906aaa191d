/*
 * Exposes VRDevice to Lua through read-only fields for presence, family and model, a
 * native-pointer call, a zero-argument constructor and the class type. Register binds the regs and
 * fields tables to the library name, and every callback reads static VRDevice state, so scripts
 * need no instance to use them.
 */
using UnityEngine;
using System;
using LuaInterface;
using UnityEngine.VR;

public class VRDeviceWrap {
	public static LuaMethod[] regs = new LuaMethod[] {
		new LuaMethod("GetNativePtr", GetNativePtr),
		new LuaMethod("New", _CreateVRDevice),
		new LuaMethod("GetClassType", GetClassType),
	};

	/// <summary>
	/// Each field has a getter and a null setter, so Lua can read these fields but not assign them.
	/// </summary>
	static LuaField[] fields = new LuaField[] {
		new LuaField("isPresent", get_isPresent, null),
		new LuaField("family", get_family, null),
		new LuaField("model", get_model, null),
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateVRDevice(IntPtr L) {
		int count = LuaDLL.lua_gettop(L);

		// Only a call with no arguments constructs an instance; any other argument count raises a
		// Lua error through luaL_error instead.
		if (count == 0) {
			VRDevice obj = new VRDevice();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else {
			LuaDLL.luaL_error(L, "invalid arguments to method: VRDevice.New");
		}

		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L) {
		LuaScriptMgr.Push(L, typeof(VRDevice));
        return 1;
	}

	public static void Register(IntPtr L) {
		LuaScriptMgr.RegisterLib(L, "UnityEngine.VR.VRDevice", typeof(VRDevice), regs, fields, typeof(object));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_isPresent(IntPtr L) {
		LuaScriptMgr.Push(L, VRDevice.isPresent);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_family(IntPtr L) {
		LuaScriptMgr.Push(L, VRDevice.family);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_model(IntPtr L) {
		LuaScriptMgr.Push(L, VRDevice.model);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetNativePtr(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 0);
		IntPtr o = VRDevice.GetNativePtr();
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
