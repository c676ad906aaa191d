using System.Collections.Generic;
using UnityEngine;

public class LuaComponent : MonoBehaviour
{
    public TextAsset LuaScript;
    public bool UsingNewLuaInstance = false;
    private LuaInterfaceWrapper.LuaState _luaState;
    private Dictionary<string, LuaInterfaceWrapper.LuaFunction> _luaFunctions = new Dictionary<string, LuaInterfaceWrapper.LuaFunction>();

    public void SetAssetBundle()
    {
    }

    public void NewLuaInstance()
    {
        _luaState = new LuaInterfaceWrapper.LuaState();
        this.NewLuaState(LuaScript);
    }

    void NewLuaState(object obj)
    {
        this.PreloadScripts();
        TextAsset ta = obj as TextAsset;
        if (ta != null)
        {
            _luaState.DoString(ta.text);
        }
        this.SetLuaData(_luaState);
    }

    void CacheLuaState(object obj)
    {
        this.NewLuaState(obj);
        if (!LuaEngine.Instance.LuaStates.ContainsKey(LuaScript.name))
            LuaEngine.Instance.LuaStates.Add(LuaScript.name, null);

        LuaEngine.Instance.LuaStates[LuaScript.name] = _luaState;
    }

    void Awake()
    {
        if (UsingNewLuaInstance)
        {
            this.NewLuaInstance();
        }
        else
        {
#if UNITY_EDITOR
            this.NewLuaInstance();
#else
        this.FetchLuaInstance();
#endif
        }
    }

    public void FetchLuaInstance()
    {
        if (LuaEngine.Instance.LuaStates.ContainsKey(LuaScript.name) && (LuaEngine.Instance.LuaStates[LuaScript.name] != null))
        {
            _luaState = (LuaInterfaceWrapper.LuaState)(LuaEngine.Instance.LuaStates[LuaScript.name]);
            SetLuaData(_luaState);
        }
        else
        {
            _luaState = new LuaInterfaceWrapper.LuaState();
            CacheLuaState(LuaScript);
        }
    }

    private void SetLuaData(LuaInterfaceWrapper.LuaState lua)
    {
    }

    private void PreloadScripts()
    {
        _luaState.DoString(LuaEngine.Instance.DefaultScripts["Helper.lua"].text);
        _luaState.DoString(LuaEngine.Instance.DefaultScripts["json.lua"].text);
    }

    void Start()
    {
        this.CallMethod("Start");
    }

    void Update()
    {
        this.CallMethod("Update");
    }

    void OnClick()
    {
        this.CallMethod("OnClick");
    }

    void OnEnable()
    {
        this.CallMethod("OnEnable");
    }

    void OnDisable()
    {
        this.CallMethod("OnDisable");
    }

    void OnClickIndex(int index)
    {
        this.CallMethod("OnClickIndex", index);
    }

    protected object[] CallMethod(string func)
    {
        if (_luaState == null)
        {
            return null;
        }

        if (!_luaFunctions.ContainsKey(func))
        {
            _luaFunctions[func] = _luaState.GetFunction(func);
        }
        if (_luaFunctions[func] != null)
        {
            return _luaFunctions[func].Call();
        }
        return null;
    }

    protected object[] CallMethod(string func, int index)
    {
        if (_luaState == null)
        {
            return null;
        }

        if (!_luaFunctions.ContainsKey(func))
        {
            _luaFunctions[func] = _luaState.GetFunction(func);
        }
        if (_luaFunctions[func] != null)
        {
            return _luaFunctions[func].Call(new object[] { index });
        }
        return null;
    }

    public object[] CallLuaMethod(string func, object args)
    {
        return CallLuaMethodWithArgs(func, new object[] { args });
    }

    public object[] CallLuaMethod(string func, object arg0, object arg1)
    {
        return CallLuaMethodWithArgs(func, new object[] { arg0, arg1 });
    }

    public object[] CallLuaMethod(string func, object arg0, object arg1, object arg2)
    {
        return CallLuaMethodWithArgs(func, new object[] { arg0, arg1, arg2 });
    }

    public object[] CallLuaMethod(string func, object arg0, object arg1, object arg2, object arg3)
    {
        return CallLuaMethodWithArgs(func, new object[] { arg0, arg1, arg2, arg3 });
    }

    protected object[] CallLuaMethodWithArgs(string func, params object[] args)
    {
        if (_luaState == null)
        {
            return null;
        }

        if (!_luaFunctions.ContainsKey(func))
        {
            _luaFunctions[func] = _luaState.GetFunction(func);
        }
        if (_luaFunctions[func] != null)
        {
            return _luaFunctions[func].Call(args);
        }
        return null;
    }
}
