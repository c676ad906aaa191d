/*
 * Shows live Lua values on screen. Awake publishes the last awakened component as Instance. Each
 * added key becomes a global Lua function, and every OnGUI pass calls each one and prints its
 * first return value next to the key.
 */
using LuaInterfaceWrapper;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lua变量监视器
/// </summary>
public class VariableInspector : MonoBehaviour
{
    static VariableInspector mInstance = null;

    Dictionary<string, LuaFunction> mInspectedVariables = new Dictionary<string, LuaFunction>();

    public static VariableInspector Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        mInstance = this;
    }
	
    void OnGUI()
    {
        if (mInspectedVariables.Count == 0)
            return;

        GUILayout.BeginVertical();
        foreach (var item in mInspectedVariables)
        {
            GUILayout.BeginHorizontal();

            GUILayout.Label(item.Key);

            if (item.Value != null)
            {
                var result = item.Value.Call();
                if (result.Length > 0)
                    GUILayout.Label(result[0] != null ? result[0].ToString() : "null");
            }
            else
                GUILayout.Label("null");
            
            GUILayout.EndHorizontal();
        }
        GUILayout.EndVertical();
    }

    public void AddVariable(string key, string variable)
    {
        // Example: key "hp" and variable "player.hp" define "function hp() return player.hp end",
        // overwriting any Lua global named hp.
        LuaEngine.Instance.Interpreter.DoString(string.Format("function {0}() return {1} end", key, variable));
        var func = LuaEngine.Instance.Interpreter.GetFunction(key);
        // Adding an existing key replaces its function.
        if (!mInspectedVariables.ContainsKey(key))
            mInspectedVariables.Add(key, func);
        else
            mInspectedVariables[key] = func;
    }

    public void AddFunction(string key, string script)
    {
        // The script is used as a function body, so without a return statement only the key label
        // is shown.
        LuaEngine.Instance.Interpreter.DoString(string.Format("function {0}() {1} end", key, script));
        var func = LuaEngine.Instance.Interpreter.GetFunction(key);
        if (!mInspectedVariables.ContainsKey(key))
            mInspectedVariables.Add(key, func);
        else
            mInspectedVariables[key] = func;
    }
}
