/*
 * Puts a Lua backend behind ILuaState and ILuaFunction. LuaState always builds a ULuaState and
 * forwards every member to it; DummyLuaState and DummyLuaFunction accept the same calls, do
 * nothing and return null. LuaFunction wraps the raw object in a ULuaFunction, so a name that
 * finds no function still yields a wrapper, and that wrapper's calls return null.
 */
using System;

namespace LuaInterfaceWrapper
{
    public class LuaState : ILuaState
    {
        private ILuaState mLuaState;

        public LuaState()
        {
            mLuaState = new ULuaState();
        }

        public bool IsAvalible
        {
            get
            {
                // False only for the no-op DummyLuaState backend.
                return !(mLuaState is DummyLuaState);
            }
        }

        public void DoString(string script)
        {
            mLuaState.DoString(script);
        }

        public object[] DoFile(string fileName)
        {
            return mLuaState.DoFile(fileName);
        }

        /// <summary>
        /// Never null: ULuaState always returns a new wrapper, even when no function was found.
        /// </summary>
        public LuaFunction GetFunction(string funcName)
        {
            return mLuaState.GetFunction(funcName);
        }

        /// <summary>
        /// Arguments pass through as one array; ULuaState catches and logs a script exception and
        /// returns null instead.
        /// </summary>
        public object[] CallFunction(string funcName, params object[] args)
        {
            return mLuaState.CallFunction(funcName, args);
        }

        /// <summary>
        /// Gets or sets a script global by name in the backend.
        /// </summary>
        public object this[string fieldName]
        {
            get
            {
                return mLuaState[fieldName];
            }
            set
            {
                mLuaState[fieldName] = value;
            }
        }

        public void RegisterLuaDelegateType(Type delegateType, Type luaDelegateType)
        {
            mLuaState.RegisterLuaDelegateType(delegateType, luaDelegateType);
        }

        /// <summary>
        /// Type.GetType needs assembly-qualified names for types outside the calling assembly and
        /// mscorlib; if either lookup fails, each missing name is logged and nothing is registered.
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
                    UnityEngine.Debug.LogError("No type named: " + delegateTypeName);
                }
                if (luaDelegateType == null)
                {
                    UnityEngine.Debug.LogError("No type named: " + luaDelegateTypeName);
                }
            }
        }
    }

    /// <summary>
    /// Any object that is not a LuaInterface.LuaFunction yields a wrapper whose Call overloads
    /// return null.
    /// </summary>
    public class LuaFunction : ILuaFunction
    {
        private ILuaFunction mLuaFunction;

        public LuaFunction(object luaFunction)
        {
            mLuaFunction = new ULuaFunction(luaFunction);
        }

        public object[] Call()
        {
            return mLuaFunction.Call();
        }

        public object[] Call(params object[] args)
        {
            return mLuaFunction.Call(args);
        }
    }

    /// <summary>
    /// Every member is a no-op, and those that return a value return null, so callers on this
    /// backend must expect null.
    /// </summary>
    public class DummyLuaState : ILuaState
    {
        public DummyLuaState()
        {
        }

        public void DoString(string script)
        {
        }

        public object[] DoFile(string fileName)
        {
            return null;
        }

        public LuaFunction GetFunction(string funcName)
        {
            return null;
        }

        public object[] CallFunction(string funcName, params object[] args)
        {
            return null;
        }

        public object this[string fieldName]
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public void RegisterLuaDelegateType(Type delegateType, Type luaDelegateType)
        {
        }

        public void RegisterLuaDelegateTypeByName(string delegateTypeName, string luaDelegateTypeName)
        {
        }
    }

    public class DummyLuaFunction : ILuaFunction
    {
        public DummyLuaFunction()
        {
        }

        public object[] Call()
        {
            return null;
        }

        public object[] Call(params object[] args)
        {
            return null;
        }

        public object CallFunction(object[] args, object[] inArgs, int[] outArgs)
        {
            return null;
        }
    }
}
