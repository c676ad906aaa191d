/*
 * Stand-in for the Lua plug-in's script manager (LuaScriptMgr, LuaMethod, LuaField): owns the Lua
 * state and moves values between C# and Lua for the generated *Wrap classes. A C# object lives in Lua
 * as a userdata holding its index in one object list; its metatable is the one RegisterLib made for
 * its type or nearest base type, whose fields, methods and base chain the __index and __newindex
 * functions walk, falling back to reflection for members no wrap names. Every C# function runs
 * behind a trampoline: an exception becomes a Lua error raised on the Lua side, never a longjmp
 * across managed frames. A script's print goes to Debug.Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using LuaInterface;
using UnityEngine;

public class LuaMethod
{
    public string name;
    public LuaCSFunction func;

    public LuaMethod(string name, LuaCSFunction func)
    {
        this.name = name;
        this.func = func;
    }
}

public class LuaField
{
    public string name;
    public LuaCSFunction getter;
    public LuaCSFunction setter;

    public LuaField(string name, LuaCSFunction getter, LuaCSFunction setter)
    {
        this.name = name;
        this.getter = getter;
        this.setter = setter;
    }
}

public class LuaScriptMgr
{
    public LuaState lua;

    static List<object> sObjects = new List<object>();
    static Stack<int> sFreeSlots = new Stack<int>();
    static Dictionary<LuaCSFunction, IntPtr> sFunctions = new Dictionary<LuaCSFunction, IntPtr>();
    static List<LuaCSFunction> sTrampolines = new List<LuaCSFunction>();

    // Sets up the bridge: the error marker, the checking wrapper for C# functions, the
    // __index/__newindex walk over a type's metatable chain, and print to the engine's log.
    const string Bridge = @"
local reg, rget, rset, rcall, log = ...
local rawget, rawset, rawequal, getmetatable, type, error, select = rawget, rawset, rawequal, getmetatable, type, error, select
local mark = {}
local function check(...)
if rawequal((...), mark) then error(select(2, ...), 0) end
return ...
end
local function wrap(f)
return function(...) return check(f(...)) end
end
rget, rset, rcall, log = wrap(rget), wrap(rset), wrap(rcall), wrap(log)
print = function(...)
    local line = {}
    for i = 1, select('#', ...) do line[i] = tostring((select(i, ...))) end
    log(table.concat(line, '\t'))
end
reg['luanet.mark'] = mark
reg['luanet.wrap'] = wrap
reg['luanet.index'] = function(o, k)
local mt = getmetatable(o)
while mt do
    local lib = rawget(mt, '.lib')
    local v = lib and rawget(lib, k)
    if v ~= nil then return v end
    local get = rawget(mt, '.get')
    get = get and rawget(get, k)
    if get then return get(o, k) end
    mt = reg[rawget(mt, '.base')]
end
if type(o) == 'userdata' then
    local method, v = rget(o, k)
    if method then return function(self, ...) return rcall(self, k, ...) end end
    return v
end
end
reg['luanet.newindex'] = function(o, k, v)
local mt = getmetatable(o)
while mt do
    local set = rawget(mt, '.set')
    set = set and rawget(set, k)
    if set then return set(o, k, v) end
    mt = reg[rawget(mt, '.base')]
end
if type(o) == 'userdata' then rset(o, k, v) else rawset(o, k, v) end
end";

    public LuaScriptMgr()
    {
        lua = new LuaState();
    }

    public void Start()
    {
        IntPtr L = lua.L;
        LuaDLL.luaL_loadbuffer(L, Bridge, "bridge");
        LuaDLL.lua_pushvalue(L, LuaDLL.LUA_REGISTRYINDEX);
        LuaDLL.lua_pushcfunction(L, FunctionPointer(ReflectGet));
        LuaDLL.lua_pushcfunction(L, FunctionPointer(ReflectSet));
        LuaDLL.lua_pushcfunction(L, FunctionPointer(ReflectCall));
        LuaDLL.lua_pushcfunction(L, FunctionPointer(Log));
        LuaDLL.lua_call(L, 5, 0);
        NewMetatable(L, "luanet.object");
        LuaDLL.lua_pop(L, 1);
    }

    public object[] DoString(string chunk)
    {
        return lua.DoString(chunk);
    }

    public object[] DoFile(string fileName)
    {
        return lua.DoFile(fileName);
    }

    public LuaFunction GetLuaFunction(string name)
    {
        return lua.GetFunction(name);
    }

    /// <summary>
    /// Returns null when no function has that name.
    /// </summary>
    public object[] CallLuaFunction(string name, params object[] args)
    {
        LuaFunction func = GetLuaFunction(name);
        return func == null ? null : func.Call(args);
    }

    static IntPtr FunctionPointer(LuaCSFunction func)
    {
        IntPtr pointer;
        if (!sFunctions.TryGetValue(func, out pointer))
        {
            LuaCSFunction trampoline = delegate(IntPtr L)
            {
                try
                {
                    return func(L);
                }
                catch (Exception ex)
                {
                    if (ex is TargetInvocationException && ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                    }
                    LuaDLL.lua_settop(L, 0);
                    LuaDLL.luaL_getmetatable(L, "luanet.mark");
                    LuaDLL.lua_pushstring(L, ex.Message);
                    return 2;
                }
            };
            sTrampolines.Add(trampoline);
            pointer = Marshal.GetFunctionPointerForDelegate(trampoline);
            sFunctions[func] = pointer;
        }
        return pointer;
    }

    /// <summary>
    /// Pushes a Lua function that calls func and raises the error it reports.
    /// </summary>
    static void PushFunction(IntPtr L, LuaCSFunction func)
    {
        LuaDLL.luaL_getmetatable(L, "luanet.wrap");
        LuaDLL.lua_pushcfunction(L, FunctionPointer(func));
        LuaDLL.lua_call(L, 1, 1);
    }

    static void RawSet(IntPtr L, string key, LuaCSFunction func)
    {
        LuaDLL.lua_pushstring(L, key);
        PushFunction(L, func);
        LuaDLL.lua_rawset(L, -3);
    }

    /// <summary>
    /// Pushes the table at a dotted global path, creating the missing ones.
    /// </summary>
    static void CreateTable(IntPtr L, string fullPath)
    {
        LuaDLL.lua_pushvalue(L, LuaDLL.LUA_GLOBALSINDEX);
        foreach (string name in fullPath.Split('.'))
        {
            LuaDLL.lua_pushstring(L, name);
            LuaDLL.lua_rawget(L, -2);
            if (LuaDLL.lua_type(L, -1) != LuaTypes.LUA_TTABLE)
            {
                LuaDLL.lua_pop(L, 1);
                LuaDLL.lua_newtable(L);
                LuaDLL.lua_pushstring(L, name);
                LuaDLL.lua_pushvalue(L, -2);
                LuaDLL.lua_rawset(L, -4);
            }
            LuaDLL.lua_insert(L, -2);
            LuaDLL.lua_pop(L, 1);
        }
    }

    /// <summary>
    /// Pushes the registry's metatable of that name, making it an object metatable if new.
    /// </summary>
    static void NewMetatable(IntPtr L, string name)
    {
        if (LuaDLL.luaL_newmetatable(L, name) == 0)
        {
            return;
        }
        LuaDLL.lua_getfield(L, LuaDLL.LUA_REGISTRYINDEX, "luanet.index");
        LuaDLL.lua_setfield(L, -2, "__index");
        LuaDLL.lua_getfield(L, LuaDLL.LUA_REGISTRYINDEX, "luanet.newindex");
        LuaDLL.lua_setfield(L, -2, "__newindex");
        LuaDLL.lua_pushcfunction(L, FunctionPointer(Collect));
        LuaDLL.lua_setfield(L, -2, "__gc");
        RawSet(L, "__tostring", ObjectToString);
        RawSet(L, "__eq", ObjectEquals);
        LuaDLL.lua_pushboolean(L, 1);
        LuaDLL.lua_setfield(L, -2, "luanet");
    }

    public static void RegisterLib(IntPtr L, string libName, LuaMethod[] regs)
    {
        CreateTable(L, libName);
        foreach (LuaMethod reg in regs)
        {
            RawSet(L, reg.name, reg.func);
        }
        LuaDLL.lua_pop(L, 1);
    }

    /// <summary>
    /// An enum's library: each name holds the value its function pushes; IntToEnum stays a
    /// function.
    /// </summary>
    public static void RegisterLib(IntPtr L, string libName, Type t, LuaMethod[] regs)
    {
        CreateTable(L, libName);
        foreach (LuaMethod reg in regs)
        {
            LuaDLL.lua_pushstring(L, reg.name);
            PushFunction(L, reg.func);
            if (reg.name != "IntToEnum")
            {
                LuaDLL.lua_pcall(L, 0, 1, 0);
            }
            LuaDLL.lua_rawset(L, -3);
        }
        LuaDLL.lua_pop(L, 1);
    }

    /// <summary>
    /// A class's library: the methods in the table at libName, which is also the metatable of the
    /// type's objects' lookups; field getters and setters serve both the objects and the table.
    /// </summary>
    public static void RegisterLib(IntPtr L, string libName, Type t, LuaMethod[] regs, LuaField[] fields, Type baseType)
    {
        CreateTable(L, libName);
        foreach (LuaMethod reg in regs)
        {
            RawSet(L, reg.name, reg.func);
        }
        NewMetatable(L, t.AssemblyQualifiedName);
        LuaDLL.lua_pushvalue(L, -2);
        LuaDLL.lua_setfield(L, -2, ".lib");
        LuaDLL.lua_newtable(L);
        LuaDLL.lua_newtable(L);
        foreach (LuaField field in fields)
        {
            if (field.getter != null)
            {
                LuaDLL.lua_pushvalue(L, -2);
                RawSet(L, field.name, field.getter);
                LuaDLL.lua_pop(L, 1);
            }
            if (field.setter != null)
            {
                RawSet(L, field.name, field.setter);
            }
        }
        LuaDLL.lua_setfield(L, -3, ".set");
        LuaDLL.lua_setfield(L, -2, ".get");
        if (baseType != null)
        {
            LuaDLL.lua_pushstring(L, baseType.AssemblyQualifiedName);
            LuaDLL.lua_setfield(L, -2, ".base");
        }
        LuaDLL.lua_setmetatable(L, -2);
        LuaDLL.lua_pop(L, 1);
    }

    /// <summary>
    /// Runs the function and its arguments pushed above oldTop; returns its results, or throws
    /// the Lua error.
    /// </summary>
    internal static object[] PCall(IntPtr L, int oldTop, int nArgs)
    {
        if (LuaDLL.lua_pcall(L, nArgs, LuaDLL.LUA_MULTRET, 0) != 0)
        {
            string error = LuaDLL.lua_tostring(L, -1);
            LuaDLL.lua_settop(L, oldTop);
            throw new LuaException(error);
        }
        int top = LuaDLL.lua_gettop(L);
        object[] results = new object[top - oldTop];
        for (int i = 0; i < results.Length; i++)
        {
            results[i] = GetVarObject(L, oldTop + 1 + i);
        }
        LuaDLL.lua_settop(L, oldTop);
        return results;
    }

    public static void Push(IntPtr L, object o)
    {
        if (o == null)
        {
            LuaDLL.lua_pushnil(L);
        }
        else if (o is bool)
        {
            LuaDLL.lua_pushboolean(L, (bool)o ? 1 : 0);
        }
        else if (o is string)
        {
            LuaDLL.lua_pushstring(L, (string)o);
        }
        else if (o is LuaBase)
        {
            ((LuaBase)o).Push(L);
        }
        else if (!(o is Enum) && Type.GetTypeCode(o.GetType()) >= TypeCode.SByte && Type.GetTypeCode(o.GetType()) <= TypeCode.Decimal)
        {
            LuaDLL.lua_pushnumber(L, Convert.ToDouble(o));
        }
        else
        {
            PushUserdata(L, o);
        }
    }

    static unsafe void PushUserdata(IntPtr L, object o)
    {
        int index;
        if (sFreeSlots.Count > 0)
        {
            index = sFreeSlots.Pop();
            sObjects[index] = o;
        }
        else
        {
            index = sObjects.Count;
            sObjects.Add(o);
        }
        *(int*)LuaDLL.lua_newuserdata(L, (UIntPtr)sizeof(int)) = index;
        for (Type t = o.GetType(); ; t = t.BaseType)
        {
            if (t == null)
            {
                LuaDLL.luaL_getmetatable(L, "luanet.object");
                break;
            }
            LuaDLL.luaL_getmetatable(L, t.AssemblyQualifiedName);
            if (!LuaDLL.lua_isnil(L, -1))
            {
                break;
            }
            LuaDLL.lua_pop(L, 1);
        }
        LuaDLL.lua_setmetatable(L, -2);
    }

    public static void PushValue(IntPtr L, object o)
    {
        Push(L, o);
    }

    public static void PushObject(IntPtr L, object o)
    {
        Push(L, o);
    }

    public static void PushVarObject(IntPtr L, object o)
    {
        Push(L, o);
    }

    /// <summary>
    /// Pushes a new table holding the elements from index 1.
    /// </summary>
    public static void PushArray(IntPtr L, Array array)
    {
        if (array == null)
        {
            LuaDLL.lua_pushnil(L);
            return;
        }
        LuaDLL.lua_createtable(L, array.Length, 0);
        for (int i = 0; i < array.Length; i++)
        {
            Push(L, array.GetValue(i));
            LuaDLL.lua_rawseti(L, -2, i + 1);
        }
    }

    /// <summary>
    /// The object list index in a userdata of this runtime, or -1.
    /// </summary>
    static unsafe int ObjectIndex(IntPtr L, int stackPos)
    {
        if (LuaDLL.lua_type(L, stackPos) != LuaTypes.LUA_TUSERDATA || LuaDLL.lua_getmetatable(L, stackPos) == 0)
        {
            return -1;
        }
        LuaDLL.lua_pushstring(L, "luanet");
        LuaDLL.lua_rawget(L, -2);
        bool ours = LuaDLL.lua_toboolean(L, -1) != 0;
        LuaDLL.lua_pop(L, 2);
        return ours ? *(int*)LuaDLL.lua_touserdata(L, stackPos) : -1;
    }

    /// <summary>
    /// The C# object of a userdata, or null for any other value.
    /// </summary>
    public static object GetLuaObject(IntPtr L, int stackPos)
    {
        int index = ObjectIndex(L, stackPos);
        return index < 0 ? null : sObjects[index];
    }

    public static object GetVarObject(IntPtr L, int stackPos)
    {
        switch (LuaDLL.lua_type(L, stackPos))
        {
            case LuaTypes.LUA_TBOOLEAN:
                return LuaDLL.lua_toboolean(L, stackPos) != 0;
            case LuaTypes.LUA_TNUMBER:
                return LuaDLL.lua_tonumber(L, stackPos);
            case LuaTypes.LUA_TSTRING:
                return LuaDLL.lua_tostring(L, stackPos);
            case LuaTypes.LUA_TTABLE:
                return new LuaTable(L, stackPos);
            case LuaTypes.LUA_TFUNCTION:
                return new LuaFunction(L, stackPos);
            case LuaTypes.LUA_TUSERDATA:
                return GetLuaObject(L, stackPos);
        }
        return null;
    }

    public static void SetValueObject(IntPtr L, int stackPos, object o)
    {
        int index = ObjectIndex(L, stackPos);
        if (index >= 0)
        {
            sObjects[index] = o;
        }
    }

    public static T GetNetObject<T>(IntPtr L, int stackPos)
    {
        return (T)ChangeType(GetVarObject(L, stackPos), typeof(T));
    }

    public static T GetUnityObject<T>(IntPtr L, int stackPos)
    {
        return GetNetObject<T>(L, stackPos);
    }

    public static Type GetTypeObject(IntPtr L, int stackPos)
    {
        return (Type)GetLuaObject(L, stackPos);
    }

    public static double GetNumber(IntPtr L, int stackPos)
    {
        if (LuaDLL.lua_type(L, stackPos) != LuaTypes.LUA_TNUMBER)
        {
            LuaDLL.luaL_error(L, string.Format("number expected at argument {0}, got {1}", stackPos, LuaDLL.lua_type(L, stackPos)));
        }
        return LuaDLL.lua_tonumber(L, stackPos);
    }

    public static bool GetBoolean(IntPtr L, int stackPos)
    {
        return LuaDLL.lua_toboolean(L, stackPos) != 0;
    }

    /// <summary>
    /// A string or number as text, an object's ToString, null for nil.
    /// </summary>
    public static string GetLuaString(IntPtr L, int stackPos)
    {
        LuaTypes type = LuaDLL.lua_type(L, stackPos);
        if (type == LuaTypes.LUA_TSTRING || type == LuaTypes.LUA_TNUMBER)
        {
            return LuaDLL.lua_tostring(L, stackPos);
        }
        object o = GetLuaObject(L, stackPos);
        return o == null ? null : o.ToString();
    }

    public static string GetString(IntPtr L, int stackPos)
    {
        return GetLuaString(L, stackPos);
    }

    public static object[] GetParamsObject(IntPtr L, int stackPos, int count)
    {
        object[] objs = new object[count];
        for (int i = 0; i < count; i++)
        {
            objs[i] = GetVarObject(L, stackPos + i);
        }
        return objs;
    }

    /// <summary>
    /// An array from a table's elements 1..n, or the array a userdata holds.
    /// </summary>
    public static T[] GetArrayObject<T>(IntPtr L, int stackPos)
    {
        if (LuaDLL.lua_type(L, stackPos) != LuaTypes.LUA_TTABLE)
        {
            return GetNetObject<T[]>(L, stackPos);
        }
        T[] array = new T[(int)LuaDLL.lua_objlen(L, stackPos)];
        for (int i = 0; i < array.Length; i++)
        {
            LuaDLL.lua_rawgeti(L, stackPos, i + 1);
            array[i] = GetNetObject<T>(L, -1);
            LuaDLL.lua_pop(L, 1);
        }
        return array;
    }

    static float TableField(IntPtr L, int stackPos, string key, float missing)
    {
        LuaDLL.lua_pushstring(L, key);
        LuaDLL.lua_rawget(L, stackPos);
        float value = LuaDLL.lua_isnil(L, -1) ? missing : (float)LuaDLL.lua_tonumber(L, -1);
        LuaDLL.lua_pop(L, 1);
        return value;
    }

    static bool IsTable(IntPtr L, int stackPos)
    {
        return LuaDLL.lua_type(L, stackPos) == LuaTypes.LUA_TTABLE;
    }

    public static Vector2 GetVector2(IntPtr L, int stackPos)
    {
        if (IsTable(L, stackPos))
        {
            return new Vector2(TableField(L, stackPos, "x", 0), TableField(L, stackPos, "y", 0));
        }
        return GetNetObject<Vector2>(L, stackPos);
    }

    public static Vector3 GetVector3(IntPtr L, int stackPos)
    {
        if (IsTable(L, stackPos))
        {
            return new Vector3(TableField(L, stackPos, "x", 0), TableField(L, stackPos, "y", 0), TableField(L, stackPos, "z", 0));
        }
        return GetNetObject<Vector3>(L, stackPos);
    }

    public static Quaternion GetQuaternion(IntPtr L, int stackPos)
    {
        if (IsTable(L, stackPos))
        {
            return new Quaternion(TableField(L, stackPos, "x", 0), TableField(L, stackPos, "y", 0), TableField(L, stackPos, "z", 0), TableField(L, stackPos, "w", 1));
        }
        return GetNetObject<Quaternion>(L, stackPos);
    }

    public static Color GetColor(IntPtr L, int stackPos)
    {
        if (IsTable(L, stackPos))
        {
            return new Color(TableField(L, stackPos, "r", 0), TableField(L, stackPos, "g", 0), TableField(L, stackPos, "b", 0), TableField(L, stackPos, "a", 1));
        }
        return GetNetObject<Color>(L, stackPos);
    }

    public static void CheckArgsCount(IntPtr L, int count)
    {
        int top = LuaDLL.lua_gettop(L);
        if (top != count)
        {
            LuaDLL.luaL_error(L, string.Format("no overload for method takes '{0}' arguments", top));
        }
    }

    public static bool CheckTypes(IntPtr L, int begin, params Type[] types)
    {
        for (int i = 0; i < types.Length; i++)
        {
            if (!CheckType(L, types[i], begin + i))
            {
                return false;
            }
        }
        return true;
    }

    public static bool CheckParamsType(IntPtr L, Type t, int begin, int count)
    {
        for (int i = 0; i < count; i++)
        {
            if (!CheckType(L, t, begin + i))
            {
                return false;
            }
        }
        return true;
    }

    static bool CheckType(IntPtr L, Type t, int stackPos)
    {
        if (t == typeof(object))
        {
            return true;
        }
        switch (LuaDLL.lua_type(L, stackPos))
        {
            case LuaTypes.LUA_TNIL:
            case LuaTypes.LUA_TNONE:
                return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
            case LuaTypes.LUA_TBOOLEAN:
                return t == typeof(bool);
            case LuaTypes.LUA_TNUMBER:
                return t.IsEnum || (t.IsPrimitive && t != typeof(bool)) || t == typeof(decimal);
            case LuaTypes.LUA_TSTRING:
                return t == typeof(string);
            case LuaTypes.LUA_TTABLE:
                return t == typeof(LuaTable) || t.IsArray;
            case LuaTypes.LUA_TFUNCTION:
                return t == typeof(LuaFunction) || typeof(Delegate).IsAssignableFrom(t);
            case LuaTypes.LUA_TUSERDATA:
                return t.IsInstanceOfType(GetLuaObject(L, stackPos));
        }
        return false;
    }

    internal static object ChangeType(object o, Type t)
    {
        if (o == null)
        {
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }
        if (t.IsInstanceOfType(o))
        {
            return o;
        }
        if (o is LuaFunction && typeof(Delegate).IsAssignableFrom(t))
        {
            return CreateDelegate(t, (LuaFunction)o);
        }
        if (t.IsEnum)
        {
            return Enum.ToObject(t, Convert.ToInt64(o));
        }
        return Convert.ChangeType(o, Nullable.GetUnderlyingType(t) ?? t);
    }

    /// <summary>
    /// A delegate of type t whose calls go to the script function through a LuaDelegate.
    /// </summary>
    static Delegate CreateDelegate(Type t, LuaFunction func)
    {
        MethodInfo invoke = t.GetMethod("Invoke");
        ParameterExpression[] parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
        LuaDelegate luaDelegate = new LuaDelegate();
        luaDelegate.function = func;
        luaDelegate.returnTypes = new Type[] { invoke.ReturnType };
        Expression args = Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object))));
        Expression call = Expression.Call(Expression.Constant(luaDelegate), typeof(LuaDelegate).GetMethod("CallFunction"), args, args, Expression.Constant(new int[0]));
        Expression body = invoke.ReturnType == typeof(void) ? call : Expression.Convert(call, invoke.ReturnType);
        return Expression.Lambda(t, body, parameters).Compile();
    }

    static int Collect(IntPtr L)
    {
        int index = ObjectIndex(L, 1);
        if (index >= 0)
        {
            sObjects[index] = null;
            sFreeSlots.Push(index);
        }
        return 0;
    }

    static int Log(IntPtr L)
    {
        Debug.Log(GetLuaString(L, 1));
        return 0;
    }

    static int ObjectToString(IntPtr L)
    {
        object o = GetLuaObject(L, 1);
        LuaDLL.lua_pushstring(L, o == null ? "table" : o.ToString());
        return 1;
    }

    static int ObjectEquals(IntPtr L)
    {
        LuaDLL.lua_pushboolean(L, object.Equals(GetLuaObject(L, 1), GetLuaObject(L, 2)) ? 1 : 0);
        return 1;
    }

    /// <summary>
    /// A member no wrap names: returns true for a method, else false and the property's or
    /// field's value.
    /// </summary>
    static int ReflectGet(IntPtr L)
    {
        object o = GetLuaObject(L, 1);
        string name = GetLuaString(L, 2);
        Type t = o.GetType();
        if (t.GetMethods().Any(m => m.Name == name))
        {
            LuaDLL.lua_pushboolean(L, 1);
            return 1;
        }
        PropertyInfo property = t.GetProperty(name);
        FieldInfo field = t.GetField(name);
        if (property == null && field == null)
        {
            return 0;
        }
        LuaDLL.lua_pushboolean(L, 0);
        Push(L, property != null ? property.GetValue(o) : field.GetValue(o));
        return 2;
    }

    static int ReflectSet(IntPtr L)
    {
        object o = GetLuaObject(L, 1);
        string name = GetLuaString(L, 2);
        PropertyInfo property = o.GetType().GetProperty(name);
        FieldInfo field = o.GetType().GetField(name);
        if (property != null)
        {
            property.SetValue(o, ChangeType(GetVarObject(L, 3), property.PropertyType));
        }
        else if (field != null)
        {
            field.SetValue(o, ChangeType(GetVarObject(L, 3), field.FieldType));
        }
        else
        {
            LuaDLL.luaL_error(L, "unknown member name " + name);
        }
        return 0;
    }

    /// <summary>
    /// Calls the first method of that name whose parameters the arguments after self and the
    /// name match.
    /// </summary>
    static int ReflectCall(IntPtr L)
    {
        object o = GetLuaObject(L, 1);
        string name = GetLuaString(L, 2);
        int count = LuaDLL.lua_gettop(L) - 2;
        foreach (MethodInfo method in o.GetType().GetMethods())
        {
            ParameterInfo[] ps = method.GetParameters();
            if (method.Name != name || ps.Length != count || Enumerable.Range(0, count).Any(i => !CheckType(L, ps[i].ParameterType, i + 3)))
            {
                continue;
            }
            object[] args = new object[count];
            for (int i = 0; i < count; i++)
            {
                args[i] = ChangeType(GetVarObject(L, i + 3), ps[i].ParameterType);
            }
            object result = method.Invoke(o, args);
            if (method.ReturnType == typeof(void))
            {
                return 0;
            }
            Push(L, result);
            return 1;
        }
        LuaDLL.luaL_error(L, "invalid arguments to method: " + name);
        return 0;
    }
}
