/*
 * Keeps one lazily created Lua interpreter for the whole client. The private constructor loads the
 * Helper and JSON script assets from Resources, maps engine, network, timer and process delegate
 * types to the LuaDelegate handler classes that call script functions for them, and then runs each
 * preloaded script, so helper code is in the shared state before any LuaView runs its own file.
 */
using LuaInterfaceWrapper;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LuaEngine
{
    private LuaState _interpreter;
    /// <summary>
    /// Cache of per-script states keyed by script name; LuaComponent stores its
    /// LuaInterfaceWrapper.LuaState here and casts it back when fetching.
    /// </summary>
    public Dictionary<string, object> LuaStates = new Dictionary<string, object>();
    public Dictionary<string, TextAsset> DefaultScripts = new Dictionary<string, TextAsset>();

    private LuaEngine()
    {
        // LuaComponent.PreloadScripts reads these texts by the exact keys "Helper.lua" and
        // "json.lua".
        DefaultScripts.Add("Helper.lua", Resources.Load<TextAsset>("Lua/Helper.lua"));
        DefaultScripts.Add("json.lua", Resources.Load<TextAsset>("Lua/JSON.lua"));

        _interpreter = new LuaState();
        _interpreter.RegisterLuaDelegateType(typeof(GameCore.GameObjectCallBack), typeof(VoidGameObjectCallbackEventArgsHandler));
        _interpreter.RegisterLuaDelegateType(typeof(GameCore.StringCallBack), typeof(VoidStringCallbackEventArgsHandler));
        _interpreter.RegisterLuaDelegateType(typeof(NetworkFrame.NetworkCallback), typeof(VoidUIntObjectCallbackEventArgsHandler));
        _interpreter.RegisterLuaDelegateType(typeof(NetworkFrame.NetworkErrorCallback), typeof(VoidUIntObjectCallbackEventArgsHandler));
        _interpreter.RegisterLuaDelegateType(typeof(GameCore.TimerCallback), typeof(VoidCallbackEventArgsHandler));
        _interpreter.RegisterLuaDelegateType(typeof(System.Action), typeof(VoidCallbackEventArgsHandler));

        _interpreter.RegisterLuaDelegateType(typeof(Process.OnFinished), typeof(VoidObjectCallbackEventArgsHandler));

        foreach (TextAsset script in DefaultScripts.Values)
        {
            _interpreter.DoString(script.text);
        }
    }

    private static LuaEngine _instance = null;
    public static LuaEngine Instance
    {
        get
        {
			if (_instance == null)
            {
                // If the constructor throws, for example because an asset is missing, _instance
                // stays null and the next access tries again.
                _instance = new LuaEngine();
            }
            return _instance;
        }
    }

    public bool IsAvalible
    {
        get
        {
            return _interpreter.IsAvalible;
        }
    }

    public LuaState Interpreter
    {
        get { return _interpreter; }
    }

    public void Interpret(string script)
    {
        try
        {
            if (_interpreter != null)
            {
                _interpreter.DoString(script);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(string.Format("Message:{0}\nStackTrace:{1}", ex.Message, ex.StackTrace));
        }
    }

    public string GetScriptPath(string scriptName)
    {
        return scriptName;
    }
}
