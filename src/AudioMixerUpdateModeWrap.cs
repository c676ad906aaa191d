/*
 * Exposes the AudioMixerUpdateMode values to Lua. Register hands a table of name-to-callback pairs
 * to LuaScriptMgr.RegisterLib. Each callback then pushes one value when Lua uses that name.
 */
using System;
using LuaInterface;
using UnityEngine;
using UnityEngine.Audio;

public class AudioMixerUpdateModeWrap
{
	public AudioMixerUpdateModeWrap()
	{
	}

	private static LuaMethod[] enums = new LuaMethod[]
	{
		new LuaMethod("Normal", new LuaCSFunction(AudioMixerUpdateModeWrap.GetNormal)),
		new LuaMethod("UnscaledTime", new LuaCSFunction(AudioMixerUpdateModeWrap.GetUnscaledTime)),
		new LuaMethod("IntToEnum", new LuaCSFunction(AudioMixerUpdateModeWrap.IntToEnum))
	};

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Audio.AudioMixerUpdateMode", typeof(AudioMixerUpdateMode), AudioMixerUpdateModeWrap.enums);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetNormal(IntPtr L)
	{
		LuaScriptMgr.Push(L, AudioMixerUpdateMode.Normal);
		// Returns 1 to tell Lua that one result was pushed.
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetUnscaledTime(IntPtr L)
	{
		LuaScriptMgr.Push(L, AudioMixerUpdateMode.UnscaledTime);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int IntToEnum(IntPtr L)
	{
		// lua_tonumber yields a double, and the cast truncates toward zero, so 1.9 becomes 1.
		int arg = (int)LuaDLL.lua_tonumber(L, 1);
		// Any integer is cast as it is, so one with no named member still comes through.
		AudioMixerUpdateMode obj = (AudioMixerUpdateMode)arg;
		LuaScriptMgr.Push(L, obj);
		return 1;
	}
}
