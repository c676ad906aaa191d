/*
 * Exposes UnityEngine.HumanPoseHandler to Lua. Register installs the regs table under the name
 * UnityEngine.HumanPoseHandler. Each entry reads its arguments from the Lua stack, calls the
 * handler and pushes any result back. A script first calls New with an Avatar and a Transform,
 * then passes the returned handler as the first argument to GetHumanPose, SetHumanPose or Dispose.
 */
using System;
using LuaInterface;

public class HumanPoseHandlerWrap
{
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("Dispose", Dispose),
		new LuaMethod("GetHumanPose", GetHumanPose),
		new LuaMethod("SetHumanPose", SetHumanPose),
		new LuaMethod("New", _CreateHumanPoseHandler),
		new LuaMethod("GetClassType", GetClassType),
	};

	static LuaField[] fields = new LuaField[]
	{
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateHumanPoseHandler(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// New accepts only the two-argument form; any other count falls through to the Lua error
		// below.
		if (count == 2)
		{
			UnityEngine.Avatar arg0 = LuaScriptMgr.GetUnityObject<UnityEngine.Avatar>(L, 1);
			UnityEngine.Transform arg1 = LuaScriptMgr.GetUnityObject<UnityEngine.Transform>(L, 2);
			UnityEngine.HumanPoseHandler obj = new UnityEngine.HumanPoseHandler(arg0, arg1);
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}	
		
		LuaDLL.luaL_error(L, "invalid arguments to method: HumanPoseHandler.New");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(UnityEngine.HumanPoseHandler));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.HumanPoseHandler", typeof(UnityEngine.HumanPoseHandler), regs, fields, typeof(object));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Dispose(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		UnityEngine.HumanPoseHandler obj = LuaScriptMgr.GetNetObject<UnityEngine.HumanPoseHandler>(L, 1);
		obj.Dispose();
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetHumanPose(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		UnityEngine.HumanPoseHandler obj = LuaScriptMgr.GetNetObject<UnityEngine.HumanPoseHandler>(L, 1);
		UnityEngine.HumanPose arg0 = LuaScriptMgr.GetNetObject<UnityEngine.HumanPose>(L, 2);
		// HumanPose is a struct, so the pose read from slot 2 is a copy. Passing it by ref and
		// then pushing it is how the filled pose reaches the script, which must use the returned
		// value.
		obj.GetHumanPose(ref arg0);
		LuaScriptMgr.PushValue(L, arg0);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetHumanPose(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		UnityEngine.HumanPoseHandler obj = LuaScriptMgr.GetNetObject<UnityEngine.HumanPoseHandler>(L, 1);
		UnityEngine.HumanPose arg0 = LuaScriptMgr.GetNetObject<UnityEngine.HumanPose>(L, 2);
		// The pose is pushed back here too, so both pose calls return the struct after the ref
		// call.
		obj.SetHumanPose(ref arg0);
		LuaScriptMgr.PushValue(L, arg0);
		return 1;
	}
}
