/// <summary>
/// Exposes UnityEngine.CameraType to Lua: Register builds a library whose entries push one enum
/// value each, plus IntToEnum to convert a number. Each callback leaves its result on the Lua stack
/// and returns 1 so Lua takes one value.
/// </summary>
public class CameraTypeWrap
{
	public CameraTypeWrap()
	{
	}
	/// <summary>
	/// The name-to-callback table that Register hands over; each name becomes a key in the Lua
	/// library.
	/// </summary>
	private static LuaMethod[] enums = new LuaMethod[]{new LuaMethod("Game", new LuaInterface.LuaCSFunction(GetGame)), new LuaMethod("SceneView", new LuaInterface.LuaCSFunction(GetSceneView)), new LuaMethod("Preview", new LuaInterface.LuaCSFunction(GetPreview)), new LuaMethod("IntToEnum", new LuaInterface.LuaCSFunction(IntToEnum))};
	public static void Register(System.IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.CameraType", typeof(UnityEngine.CameraType), enums);
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetGame(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, (System.Enum)UnityEngine.CameraType.Game);
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetSceneView(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, (System.Enum)UnityEngine.CameraType.SceneView);
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GetPreview(System.IntPtr L)
	{
		LuaScriptMgr.Push(L, (System.Enum)UnityEngine.CameraType.Preview);
		return 1;
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int IntToEnum(System.IntPtr L)
	{
		// Reads the first Lua argument; the double is truncated, so 2.7 becomes 2.
		int arg0 = (int)LuaInterface.LuaDLL.lua_tonumber(L, 1);
		// The cast is unchecked, so a number with no named CameraType member still passes through
		// unchanged.
		UnityEngine.CameraType o = (UnityEngine.CameraType)arg0;
		LuaScriptMgr.Push(L, (System.Enum)(UnityEngine.CameraType)o);
		return 1;
	}
}
