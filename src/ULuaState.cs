/*
 * Backs the wrapper with uLua's LuaScriptMgr: the constructor creates and starts the manager and
 * binds every wrap to it, and each member passes straight to it, with script globals read and
 * written through its lua table. Only CallFunction guards its call, logging any exception and
 * returning null. If construction fails, the error is logged and mState stays null, so every later
 * member throws a NullReferenceException.
 */
using System;
using UnityEngine;
using LuaInterfaceWrapper;
using LuaInterface;

public class ULuaState : ILuaState
{
    private LuaScriptMgr mState;

    public ULuaState()
    {
        try
        {
            mState = new LuaScriptMgr();
            mState.Start();
            LuaBinder.Bind(mState.lua.L);
        }
        catch (Exception ex)
        {
            Debug.LogError("Lua state initialization is fail" + ex.Message + "\n" + ex.StackTrace);
        }
    }

    public void DoString(string script)
    {
        mState.DoString(script);
    }

    public object[] DoFile(string fileName)
    {
        return mState.DoFile(fileName);
    }

    /// <summary>
    /// Wraps the result even when GetLuaFunction finds no function, so callers get a non-null
    /// wrapper whose calls return null.
    /// </summary>
    public LuaInterfaceWrapper.LuaFunction GetFunction(string funcName)
    {
        return new LuaInterfaceWrapper.LuaFunction(mState.GetLuaFunction(funcName));
    }

    public object[] CallFunction(string func, params object[] args)
    {
        try
        {
            return mState.CallLuaFunction(func, args);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
            return null;
        }
    }

    public object this[string fieldName]
    {
        get
        {
            return mState.lua[fieldName];
        }
        set
        {
            mState.lua[fieldName] = value;
        }
    }

    public void RegisterLuaDelegateType(Type delegateType, Type luaDelegateType)
    {
        mState.RegisterLuaDelegateType(delegateType, luaDelegateType);
    }

    /// <summary>
    /// Same lookup as LuaState.RegisterLuaDelegateTypeByName: both names must resolve through
    /// Type.GetType, or nothing is registered and each missing name is logged.
    /// </summary>
    public void RegisterLuaDelegateTypeByName(string delegateTypeName, string luaDelegateTypeName)
    {
        Type delegateType = Type.GetType(delegateTypeName);
        Type luaDelegateType = Type.GetType(luaDelegateTypeName);
        if (delegateType != null && luaDelegateType != null)
        {
            RegisterLuaDelegateType(delegateType, luaDelegateType);
        }
        else
        {
            if (delegateType == null)
            {
                Debug.LogError("No type named: " + delegateTypeName);
            }
            if (luaDelegateType == null)
            {
                Debug.LogError("No type named: " + luaDelegateTypeName);
            }
        }
    }
}
