/*
 * Exposes Unity's static GraphicsSettings shader calls to Lua through LuaInterface. Each handler
 * reads its arguments from the Lua stack by position, calls the matching Unity method and returns
 * how many results it pushed back. Register must run against a Lua state before scripts can reach
 * these handlers by their Lua names from regs.
 */
using System;
using LuaInterface;

public class GraphicsSettingsWrap {
	public GraphicsSettingsWrap() { }
	/// <summary>
	/// Each entry maps a Lua-side name to a handler. "__eq" is installed as the equality
	/// metamethod, so Lua's == on these objects goes through Lua_Eq.
	/// </summary>
	public static LuaMethod[] regs = new LuaMethod[] {
		new LuaMethod("SetShaderMode", new LuaInterface.LuaCSFunction(SetShaderMode)),
		new LuaMethod("GetShaderMode", new LuaInterface.LuaCSFunction(GetShaderMode)),
		new LuaMethod("SetCustomShader", new LuaInterface.LuaCSFunction(SetCustomShader)),
		new LuaMethod("GetCustomShader", new LuaInterface.LuaCSFunction(GetCustomShader)),
		new LuaMethod("New", new LuaInterface.LuaCSFunction(_CreateGraphicsSettings)),
		new LuaMethod("GetClassType", new LuaInterface.LuaCSFunction(GetClassType)),
		new LuaMethod("__eq", new LuaInterface.LuaCSFunction(Lua_Eq)),
	};

	/// <summary>
	/// Empty because no properties or fields are exposed to Lua.
	/// </summary>
	static LuaField[] fields = new LuaField[0];
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateGraphicsSettings(IntPtr L) {
		int count = LuaDLL.lua_gettop(L);

		// New takes no arguments. Any other count raises a Lua error instead of building an
		// object.
		if (count == 0) {
			UnityEngine.Rendering.GraphicsSettings obj = new UnityEngine.Rendering.GraphicsSettings();
			LuaScriptMgr.Push(L, obj);
			return 1;
		}
		else {
			LuaDLL.luaL_error(L, "invalid arguments to method: GraphicsSettings.New");
			return 0;
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetClassType(IntPtr L) {
		LuaScriptMgr.Push(L, typeof(UnityEngine.Rendering.GraphicsSettings));
		return 1;
	}

	public static void Register(IntPtr L) {
		// UnityEngine.Object is passed as the parent type of the library.
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Rendering.GraphicsSettings", typeof(UnityEngine.Rendering.GraphicsSettings), regs, fields, typeof(UnityEngine.Object));
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetShaderMode(IntPtr L) {
		// Exactly two arguments are required: stack slot 1 is the shader type and slot 2 is the
		// mode.
		LuaScriptMgr.CheckArgsCount(L, 2);
		UnityEngine.Rendering.BuiltinShaderType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.BuiltinShaderType>(L, 1);
		UnityEngine.Rendering.BuiltinShaderMode arg1 = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.BuiltinShaderMode>(L, 2);
		UnityEngine.Rendering.GraphicsSettings.SetShaderMode(arg0, arg1);
		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetShaderMode(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		UnityEngine.Rendering.BuiltinShaderType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.BuiltinShaderType>(L, 1);
		UnityEngine.Rendering.BuiltinShaderMode o = UnityEngine.Rendering.GraphicsSettings.GetShaderMode(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int SetCustomShader(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 2);
		UnityEngine.Rendering.BuiltinShaderType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.BuiltinShaderType>(L, 1);
		// The shader is read with GetUnityObject rather than GetNetObject, because Shader is a
		// UnityEngine.Object.
		UnityEngine.Shader arg1 = LuaScriptMgr.GetUnityObject<UnityEngine.Shader>(L, 2);
		UnityEngine.Rendering.GraphicsSettings.SetCustomShader(arg0, arg1);
		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetCustomShader(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 1);
		UnityEngine.Rendering.BuiltinShaderType arg0 = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.BuiltinShaderType>(L, 1);
		UnityEngine.Shader o = UnityEngine.Rendering.GraphicsSettings.GetCustomShader(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Lua_Eq(IntPtr L) {
		LuaScriptMgr.CheckArgsCount(L, 2);
		// Values that are not UnityEngine.Object become null through "as", so two such values
		// compare equal. The comparison uses UnityEngine.Object's == operator, not plain reference
		// equality.
		UnityEngine.Object arg0 = LuaScriptMgr.GetVarObject(L, 1) as UnityEngine.Object;
		UnityEngine.Object arg1 = LuaScriptMgr.GetVarObject(L, 2) as UnityEngine.Object;
		bool o = arg0 == arg1;
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
