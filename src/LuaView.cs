/*
 * Ties a UI object to a script module on the shared interpreter: Awake runs the script file, then
 * each lifecycle, click and destroy event calls the module's function of the same name, passing
 * the GameObject to Awake, Start and OnDestroy only.
 */
using UnityEngine;
using System.IO;
using GameCore;

public class LuaView : View
{
    public LuaInterfaceWrapper.ILuaState LuaState;
    public string ScriptName = string.Empty;
    private string mScriptModuleName = string.Empty;

    void Awake()
    {
        LuaState = LuaEngine.Instance.Interpreter;
        // Prefix for every call: a ScriptName of "ui/Bag.lua" gives "Bag.", so Start calls
        // Bag.Start.
        mScriptModuleName = Path.GetFileNameWithoutExtension(ScriptName) + ".";

        string scriptName = LuaEngine.Instance.GetScriptPath(ScriptName);
        LuaState.DoFile(scriptName);
        LuaState.CallFunction(mScriptModuleName + "Awake", gameObject);
    }

    void Start()
    {
        LuaState.CallFunction(mScriptModuleName + "Start", gameObject);
    }

    public object[] CallFunction(string funcName, params object[] args)
    {
        return LuaState.CallFunction(mScriptModuleName + funcName, args);
    }

    void OnClick()
    {
        LuaState.CallFunction(mScriptModuleName + "OnClick");
    }

    void OnEnable()
    {
        LuaState.CallFunction(mScriptModuleName + "OnEnable");
    }

    void OnDisable()
    {
        LuaState.CallFunction(mScriptModuleName + "OnDisable");
    }

    void OnClickIndex(int index)
    {
        LuaState.CallFunction(mScriptModuleName + "OnClickIndex", index);
    }

    void OnDestroy()
    {
        LuaState.CallFunction(mScriptModuleName + "OnDestroy", gameObject);
    }
}
