/*
 * Declares delegate and struct shapes for the Lua bridge. Callable functions take the raw Lua
 * state pointer and return an int, as Lua C functions do. A chunk reader updates ReaderInfo and
 * the size by ref, and MethodArgs and LuaClassType carry per-argument and per-class reflection
 * data.
 */
using System;
using AOT;

namespace LuaInterface
{
    public delegate int LuaCSFunction(System.IntPtr luaState);

    public delegate int LuaFunctionCallback(System.IntPtr luaState);

    public delegate byte[] ReadLuaFile(string name);

    public interface ILuaGeneratedType
    {
        LuaTable __luaInterface_getLuaTable();
    }

    /// <summary>
    /// Takes data and size by ref so the reader can write back into them.
    /// </summary>
    public delegate string LuaChunkReader(IntPtr luaState, ref ReaderInfo data, ref uint size);

    public struct ReaderInfo
    {
        public string chunkData;
        public bool finished;
    }

    internal delegate object ExtractValue(System.IntPtr luaState, int stackPos);

    public enum LuaThreadStatus   /* thread status; 0 is OK */
    {
        /// <summary>
        /// No member is 0, so a success status casts to an unnamed value.
        /// </summary>
        LUA_YIELD = 1,
        LUA_ERRRUN = 2,
        LUA_ERRSYNTAX = 3,
        LUA_ERRMEM = 4,
        LUA_ERRERR = 5
    }

    struct MethodArgs
    {
        public bool isParamsArray;
        public Type paramsArrayType;
        public ExtractValue extractValue;
        public int index;
    }

    struct LuaClassType
    {
        public Type klass;
        public Type[][] returnTypes;
    }

}
