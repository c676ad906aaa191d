/*
 * Stand-in for the Lua plug-in's state and reference types (LuaState, LuaTable, LuaFunction,
 * LuaDelegate): one native Lua 5.1 state with its standard libraries, script globals read and
 * written by dotted name, chunks and functions run in protected mode (a Lua error is thrown as a
 * LuaException), and tables and functions held through the registry.
 */
using System;
using UnityEngine;

namespace LuaInterface
{
    public class LuaState
    {
        public IntPtr L;

        public LuaState()
        {
            L = LuaDLL.luaL_newstate();
            LuaDLL.luaL_openlibs(L);
            LuaDLL.lua_pushlightuserdata(L, L);
            LuaDLL.lua_setfield(L, LuaDLL.LUA_REGISTRYINDEX, "luanet.main");
        }

        public object this[string fullPath]
        {
            get
            {
                int top = LuaDLL.lua_gettop(L);
                PushPath(L, fullPath.Split('.'), 0);
                object o = LuaScriptMgr.GetVarObject(L, -1);
                LuaDLL.lua_settop(L, top);
                return o;
            }
            set
            {
                int top = LuaDLL.lua_gettop(L);
                string[] path = fullPath.Split('.');
                PushPath(L, path, 1);
                if (LuaDLL.lua_type(L, -1) == LuaTypes.LUA_TTABLE)
                {
                    LuaDLL.lua_pushstring(L, path[path.Length - 1]);
                    LuaScriptMgr.Push(L, value);
                    LuaDLL.lua_rawset(L, -3);
                }
                LuaDLL.lua_settop(L, top);
            }
        }

        /// <summary>
        /// Pushes the global at the path less its last `skip` names, or nil where a name is missing.
        /// </summary>
        static void PushPath(IntPtr L, string[] path, int skip)
        {
            LuaDLL.lua_pushvalue(L, LuaDLL.LUA_GLOBALSINDEX);
            for (int i = 0; i < path.Length - skip; i++)
            {
                if (LuaDLL.lua_type(L, -1) != LuaTypes.LUA_TTABLE)
                {
                    LuaDLL.lua_pop(L, 1);
                    LuaDLL.lua_pushnil(L);
                    return;
                }
                LuaDLL.lua_pushstring(L, path[i]);
                LuaDLL.lua_rawget(L, -2);
                LuaDLL.lua_insert(L, -2);
                LuaDLL.lua_pop(L, 1);
            }
        }

        public object[] DoString(string chunk)
        {
            return DoBuffer(chunk, "chunk");
        }

        /// <summary>
        /// Runs a script asset from the Lua folder of Resources, named as LuaView names it.
        /// </summary>
        public object[] DoFile(string fileName)
        {
            return DoBuffer(Resources.Load<TextAsset>("Lua/" + fileName).text, fileName);
        }

        object[] DoBuffer(string chunk, string name)
        {
            int top = LuaDLL.lua_gettop(L);
            if (LuaDLL.luaL_loadbuffer(L, chunk, name) != 0)
            {
                string error = LuaDLL.lua_tostring(L, -1);
                LuaDLL.lua_settop(L, top);
                throw new LuaException(error);
            }
            return LuaScriptMgr.PCall(L, top, 0);
        }

        public LuaFunction GetFunction(string fullPath)
        {
            return this[fullPath] as LuaFunction;
        }
    }

    /// <summary>
    /// A Lua value kept alive by a registry reference on the state's main thread.
    /// </summary>
    public abstract class LuaBase
    {
        protected IntPtr L;
        int mReference;

        protected LuaBase(IntPtr l, int index)
        {
            LuaDLL.lua_getfield(l, LuaDLL.LUA_REGISTRYINDEX, "luanet.main");
            L = LuaDLL.lua_touserdata(l, -1);
            LuaDLL.lua_pop(l, 1);
            LuaDLL.lua_pushvalue(l, index);
            mReference = LuaDLL.luaL_ref(l, LuaDLL.LUA_REGISTRYINDEX);
        }

        internal void Push(IntPtr l)
        {
            LuaDLL.lua_rawgeti(l, LuaDLL.LUA_REGISTRYINDEX, mReference);
        }
    }

    public class LuaTable : LuaBase
    {
        internal LuaTable(IntPtr l, int index) : base(l, index)
        {
        }
    }

    public class LuaFunction : LuaBase
    {
        internal LuaFunction(IntPtr l, int index) : base(l, index)
        {
        }

        public object[] Call(params object[] args)
        {
            int top = LuaDLL.lua_gettop(L);
            Push(L);
            args = args ?? new object[0];
            foreach (object arg in args)
            {
                LuaScriptMgr.Push(L, arg);
            }
            return LuaScriptMgr.PCall(L, top, args.Length);
        }
    }

    /// <summary>
    /// Calls a script function for a delegate: the first result converts to returnTypes[0] (unless
    /// void), the next ones go to the out arguments at the positions outArgs names.
    /// </summary>
    public class LuaDelegate
    {
        public LuaFunction function;
        public Type[] returnTypes;

        public object CallFunction(object[] args, object[] inArgs, int[] outArgs)
        {
            object[] results = function.Call(inArgs);
            int next = 0;
            object ret = null;
            if (returnTypes != null && returnTypes[0] != typeof(void))
            {
                ret = LuaScriptMgr.ChangeType(next < results.Length ? results[next] : null, returnTypes[0]);
                next++;
            }
            foreach (int outArg in outArgs)
            {
                args[outArg] = next < results.Length ? results[next] : null;
                next++;
            }
            return ret;
        }
    }
}
