/*
 * Exposes UnityEngine.VR.InputTracking to Lua under UnityEngine.VR.InputTracking. Apart from New,
 * the registered functions forward to static InputTracking methods. They check the argument count,
 * read a VRNode where one is needed, and push the returned Vector3 or Quaternion. Recenter takes
 * no arguments and returns nothing.
 */
using System;
using LuaInterface;

public class InputTrackingWrap
{
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("GetLocalPosition", GetLocalPosition),
		new LuaMethod("GetLocalRotation", GetLocalRotation),
		new LuaMethod("Recenter", Recenter),
		new LuaMethod("New", _CreateInputTracking),
		new LuaMethod("GetClassType", GetClassType),
	};

	static LuaField[] fields = new LuaField[]
	{
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateInputTracking(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// New accepts only a call with no arguments; any argument makes it raise a Lua error.
		if (count == 0)
		{
			UnityEngine.VR.InputTracking obj = new UnityEngine.VR.InputTracking();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}	
		
		LuaDLL.luaL_error(L, "invalid arguments to method: InputTracking.New");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(UnityEngine.VR.InputTracking));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.VR.InputTracking", typeof(UnityEngine.VR.InputTracking), regs, fields, typeof(object));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetLocalPosition(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// The node to query is the only argument and is read from slot 1 as a VRNode;
		// GetLocalRotation reads it the same way.
		UnityEngine.VR.VRNode arg0 = LuaScriptMgr.GetNetObject<UnityEngine.VR.VRNode>(L, 1);
		UnityEngine.Vector3 o = UnityEngine.VR.InputTracking.GetLocalPosition(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetLocalRotation(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		UnityEngine.VR.VRNode arg0 = LuaScriptMgr.GetNetObject<UnityEngine.VR.VRNode>(L, 1);
		UnityEngine.Quaternion o = UnityEngine.VR.InputTracking.GetLocalRotation(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Recenter(IntPtr L)
	{
		// Passing any argument to Recenter fails the count check before tracking is touched.
		LuaScriptMgr.CheckArgsCount(L, 0);
		UnityEngine.VR.InputTracking.Recenter();
		return 0;
	}
}
