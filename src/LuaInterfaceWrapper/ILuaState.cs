/*
 * Declares the Lua state operations: run a string or file, fetch or call a named function, read
 * and write values by name, and register delegate types.
 */
using System;

namespace LuaInterfaceWrapper
{
    public interface ILuaState
    {
        void DoString(string script);
        object[] DoFile(string fileName);
        LuaFunction GetFunction(string funcName);
        object[] CallFunction(string funcName, params object[] args);
        object this[string fieldName]
        {
            get;
            set;
        }
        void RegisterLuaDelegateType(Type delegateType, Type luaDelegateType);
        void RegisterLuaDelegateTypeByName(string delegateTypeName, string luaDelegateTypeName);
    }
}
