/*
 * Stand-in for the Lua plug-in's native bindings (LuaDLL, LuaTypes, MonoPInvokeCallback): calls into
 * Debian's Lua 5.1 library (liblua5.1.so.0). The C API's macros (lua_pop, lua_pushcfunction,
 * lua_tostring…) are written over the functions it exports. luaL_error does not longjmp across
 * managed frames: it throws, and the function's trampoline (LuaScriptMgr) raises the error in Lua.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}

namespace LuaInterface
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }

    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8
    }

    public class LuaException : Exception
    {
        public LuaException(string message) : base(message)
        {
        }
    }

    public static class LuaDLL
    {
        const string LUADLL = "liblua5.1.so.0";

        public const int LUA_REGISTRYINDEX = -10000;
        public const int LUA_GLOBALSINDEX = -10002;
        public const int LUA_MULTRET = -1;

        [DllImport(LUADLL)] public static extern IntPtr luaL_newstate();
        [DllImport(LUADLL)] public static extern void luaL_openlibs(IntPtr L);
        [DllImport(LUADLL)] static extern int luaL_loadbuffer(IntPtr L, byte[] buff, UIntPtr size, string name);
        [DllImport(LUADLL)] public static extern int lua_pcall(IntPtr L, int nArgs, int nResults, int errfunc);
        [DllImport(LUADLL)] public static extern void lua_call(IntPtr L, int nArgs, int nResults);
        [DllImport(LUADLL)] public static extern int lua_gettop(IntPtr L);
        [DllImport(LUADLL)] public static extern void lua_settop(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern void lua_pushvalue(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern void lua_insert(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern LuaTypes lua_type(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern double lua_tonumber(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern int lua_toboolean(IntPtr L, int index);
        [DllImport(LUADLL)] static extern IntPtr lua_tolstring(IntPtr L, int index, out UIntPtr len);
        [DllImport(LUADLL)] public static extern IntPtr lua_touserdata(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern UIntPtr lua_objlen(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern void lua_pushnil(IntPtr L);
        [DllImport(LUADLL)] public static extern void lua_pushnumber(IntPtr L, double n);
        [DllImport(LUADLL)] public static extern void lua_pushboolean(IntPtr L, int b);
        [DllImport(LUADLL)] static extern void lua_pushlstring(IntPtr L, byte[] s, UIntPtr len);
        [DllImport(LUADLL)] public static extern void lua_pushlightuserdata(IntPtr L, IntPtr p);
        [DllImport(LUADLL)] public static extern void lua_pushcclosure(IntPtr L, IntPtr fn, int n);
        [DllImport(LUADLL)] public static extern IntPtr lua_newuserdata(IntPtr L, UIntPtr size);
        [DllImport(LUADLL)] public static extern void lua_createtable(IntPtr L, int narr, int nrec);
        [DllImport(LUADLL)] public static extern void lua_getfield(IntPtr L, int index, string k);
        [DllImport(LUADLL)] public static extern void lua_setfield(IntPtr L, int index, string k);
        [DllImport(LUADLL)] public static extern void lua_rawget(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern void lua_rawset(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern void lua_rawgeti(IntPtr L, int index, int n);
        [DllImport(LUADLL)] public static extern void lua_rawseti(IntPtr L, int index, int n);
        [DllImport(LUADLL)] public static extern int lua_getmetatable(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern int lua_setmetatable(IntPtr L, int index);
        [DllImport(LUADLL)] public static extern int luaL_newmetatable(IntPtr L, string tname);
        [DllImport(LUADLL)] public static extern int luaL_ref(IntPtr L, int t);

        public static void lua_pop(IntPtr L, int n)
        {
            lua_settop(L, -n - 1);
        }

        public static void lua_newtable(IntPtr L)
        {
            lua_createtable(L, 0, 0);
        }

        public static void lua_pushcfunction(IntPtr L, IntPtr fn)
        {
            lua_pushcclosure(L, fn, 0);
        }

        public static bool lua_isnil(IntPtr L, int index)
        {
            return lua_type(L, index) == LuaTypes.LUA_TNIL;
        }

        public static void luaL_getmetatable(IntPtr L, string tname)
        {
            lua_getfield(L, LUA_REGISTRYINDEX, tname);
        }

        public static void lua_pushstring(IntPtr L, string s)
        {
            // The C API's lua_pushstring pushes nil for a NULL pointer and stops at the first zero
            // character. This version throws on a null string, because Encoding.GetBytes rejects
            // null. It also pushes the whole UTF-8 text by its length, so embedded zero characters
            // are kept.
            byte[] bytes = Encoding.UTF8.GetBytes(s);
            lua_pushlstring(L, bytes, (UIntPtr)bytes.Length);
        }

        public static string lua_tostring(IntPtr L, int index)
        {
            UIntPtr len;
            IntPtr str = lua_tolstring(L, index, out len);
            return str == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(str, (int)len);
        }

        public static int luaL_loadbuffer(IntPtr L, string chunk, string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(chunk);
            return luaL_loadbuffer(L, bytes, (UIntPtr)bytes.Length, name);
        }

        /// <summary>
        /// Throws; the trampoline that called the C# function turns it into a Lua error.
        /// </summary>
        public static void luaL_error(IntPtr L, string message)
        {
            throw new LuaException(message);
        }
    }
}
