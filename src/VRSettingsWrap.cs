/*
 * Exposes VRSettings to Lua as a library whose fields read and write the static settings enabled,
 * showDeviceView, renderScale and loadedDevice. Getters push the current value and return 1, while
 * setters take the new value from stack slot 3 and return 0, pushing nothing. New builds an
 * instance only when called without arguments.
 */
using UnityEngine;
using System;
using LuaInterface;
using UnityEngine.VR;

public class VRSettingsWrap {
	public static LuaMethod[] regs = new LuaMethod[] {
		new LuaMethod("New", _CreateVRSettings),
		new LuaMethod("GetClassType", GetClassType),
	};

	static LuaField[] fields = new LuaField[] {
		new LuaField("enabled", get_enabled, set_enabled),
		new LuaField("showDeviceView", get_showDeviceView, set_showDeviceView),
		new LuaField("renderScale", get_renderScale, set_renderScale),
		new LuaField("loadedDevice", get_loadedDevice, set_loadedDevice),
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateVRSettings(IntPtr L) {
		int count = LuaDLL.lua_gettop(L);

		// Any argument count other than zero raises a Lua error through luaL_error.
		if (count == 0) {
			VRSettings obj = new VRSettings();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else {
			LuaDLL.luaL_error(L, "invalid arguments to method: VRSettings.New");
		}

		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L) {
		LuaScriptMgr.Push(L, typeof(VRSettings));
        return 1;
	}

	public static void Register(IntPtr L) {
		LuaScriptMgr.RegisterLib(L, "UnityEngine.VR.VRSettings", typeof(VRSettings), regs, fields, typeof(object));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_enabled(IntPtr L) {
		LuaScriptMgr.Push(L, VRSettings.enabled);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_showDeviceView(IntPtr L) {
		LuaScriptMgr.Push(L, VRSettings.showDeviceView);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_renderScale(IntPtr L) {
		LuaScriptMgr.Push(L, VRSettings.renderScale);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_loadedDevice(IntPtr L) {
		LuaScriptMgr.Push(L, VRSettings.loadedDevice);
        return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_enabled(IntPtr L) {
		// Slot 3 holds the assigned value, and slots 1 and 2 are left unread here.
		VRSettings.enabled = LuaScriptMgr.GetBoolean(L, 3);
        return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_showDeviceView(IntPtr L) {
		VRSettings.showDeviceView = LuaScriptMgr.GetBoolean(L, 3);
        return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_renderScale(IntPtr L) {
		// Lua numbers arrive as doubles and are narrowed to float, so very precise values lose
		// digits.
		VRSettings.renderScale = (float)LuaScriptMgr.GetNumber(L, 3);
        return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_loadedDevice(IntPtr L) {
		// Slot 3 is read through GetNetObject as a VRDeviceType, the same type that the
		// VRDeviceType library's getters and IntToEnum push.
		VRSettings.loadedDevice = LuaScriptMgr.GetNetObject<VRDeviceType>(L, 3);
        return 0;
	}
}
