/*
 * Exposes an animation-clip playable to Lua. Register installs a library under the full type name,
 * with the method table regs, the property table fields and AnimationPlayable as the base type.
 * Each callback reads its arguments from the Lua stack by position, where index 1 is the receiver,
 * calls the engine object, pushes any result and returns how many values it pushed. The property
 * accessors fetch the receiver with GetLuaObject and raise a Lua error when it is null. The
 * methods first check the argument count and then fetch objects with GetNetObject.
 */
using System;
using LuaInterface;

public class AnimationClipPlayableWrap
{
    /// <summary>
    /// Maps Lua-visible names to callbacks. "New" is the constructor name scripts call, and "__eq"
    /// is the Lua metamethod that == uses when comparing two of these objects.
    /// </summary>
    public static LuaMethod[] regs = new LuaMethod[]
    {
        new LuaMethod("AddInput", AddInput),
        new LuaMethod("SetInput", SetInput),
        new LuaMethod("SetInputs", SetInputs),
        new LuaMethod("RemoveInput", RemoveInput),
        new LuaMethod("RemoveAllInputs", RemoveAllInputs),
        new LuaMethod("New", _CreateAnimationClipPlayable),
        new LuaMethod("GetClassType", GetClassType),
        new LuaMethod("__eq", Lua_Eq),
    };
	
	/// <summary>
	/// Each entry pairs a getter with a setter, so clip, whose setter is null, can only be read
	/// from Lua.
	/// </summary>
	private static LuaField[] fields = new LuaField[]
	{
		new LuaField("clip", get_clip, null),
		new LuaField("speed", get_speed, set_speed),
	};
	
    /// <summary>
    /// Accepts exactly one argument, the clip. For example, New(clip) gives a count of 1, builds
    /// the playable, pushes it and returns 1. Any other count raises a Lua error, and return 0
    /// follows that error call.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int _CreateAnimationClipPlayable(IntPtr L)
    {
        int count = LuaDLL.lua_gettop(L);

        if (count == 1)
        {
            UnityEngine.AnimationClip arg0 = LuaScriptMgr.GetUnityObject<UnityEngine.AnimationClip>(L, 1);
            UnityEngine.Experimental.Director.AnimationClipPlayable obj = new UnityEngine.Experimental.Director.AnimationClipPlayable(arg0);
            LuaScriptMgr.PushObject(L, obj);
            return 1;
        }
        else
        {
            LuaDLL.luaL_error(L, "invalid arguments to method: AnimationClipPlayable.New");
        }

        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetClassType(IntPtr L)
    {
        LuaScriptMgr.Push(L, typeof(UnityEngine.Experimental.Director.AnimationClipPlayable));
        return 1;
    }

    /// <summary>
    /// Must run on the Lua state before scripts can reach the type by its full name.
    /// </summary>
    public static void Register(IntPtr L)
    {
        LuaScriptMgr.RegisterLib(L, "UnityEngine.Experimental.Director.AnimationClipPlayable", typeof(UnityEngine.Experimental.Director.AnimationClipPlayable), regs, fields, typeof(UnityEngine.Experimental.Director.AnimationPlayable));
    }

    /// <summary>
    /// The receiver is cast directly, so only a null receiver reaches the error branch. That branch
    /// reports a table receiver as an unknown member and any other receiver as a nil index.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_clip(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);
        UnityEngine.Experimental.Director.AnimationClipPlayable obj = (UnityEngine.Experimental.Director.AnimationClipPlayable)o;

        if (obj == null)
        {
            LuaTypes types = LuaDLL.lua_type(L, 1);

            if (types == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name clip");
            else
                LuaDLL.luaL_error(L, "attempt to index clip on a nil value");
        }

        LuaScriptMgr.Push(L, obj.clip);
        return 1;
    }

    /// <summary>
    /// Uses the same receiver check as get_clip and pushes the speed value onto the stack.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_speed(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);
        UnityEngine.Experimental.Director.AnimationClipPlayable obj = (UnityEngine.Experimental.Director.AnimationClipPlayable)o;

        if (obj == null)
        {
            LuaTypes types = LuaDLL.lua_type(L, 1);

            if (types == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name speed");
            else
                LuaDLL.luaL_error(L, "attempt to index speed on a nil value");
        }

        LuaScriptMgr.Push(L, obj.speed);
        return 1;
    }

    /// <summary>
    /// Property assignment arrives as receiver, key and value, so the new speed is read from index
    /// 3 and narrowed to float.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_speed(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);
        UnityEngine.Experimental.Director.AnimationClipPlayable obj = (UnityEngine.Experimental.Director.AnimationClipPlayable)o;

        if (obj == null)
        {
            LuaTypes types = LuaDLL.lua_type(L, 1);

            if (types == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name speed");
            else
                LuaDLL.luaL_error(L, "attempt to index speed on a nil value");
        }

        obj.speed = (float)LuaScriptMgr.GetNumber(L, 3);
        return 0;
    }

    /// <summary>
    /// Takes exactly two arguments, the receiver and the input playable, and pushes the integer
    /// that AddInput returns.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int AddInput(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 2);
        UnityEngine.Experimental.Director.AnimationClipPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationClipPlayable>(L, 1);
        UnityEngine.Experimental.Director.AnimationPlayable arg0 = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 2);
        int o = obj.AddInput(arg0);
        LuaScriptMgr.Push(L, o);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int SetInput(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 3);
        UnityEngine.Experimental.Director.AnimationClipPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationClipPlayable>(L, 1);
        UnityEngine.Experimental.Director.AnimationPlayable arg0 = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 2);
        // The Lua number is truncated by the int cast, so 2.7 becomes input index 2.
        int arg1 = (int)LuaScriptMgr.GetNumber(L, 3);
        bool o = obj.SetInput(arg0, arg1);
        LuaScriptMgr.Push(L, o);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int SetInputs(IntPtr L)
    {
        // The second argument must resolve to a .NET object that implements IEnumerable of
        // AnimationPlayable. The boolean result of SetInputs is pushed back to the script.
        LuaScriptMgr.CheckArgsCount(L, 2);
        UnityEngine.Experimental.Director.AnimationClipPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationClipPlayable>(L, 1);
        System.Collections.Generic.IEnumerable<UnityEngine.Experimental.Director.AnimationPlayable> arg0 = LuaScriptMgr.GetNetObject<System.Collections.Generic.IEnumerable<UnityEngine.Experimental.Director.AnimationPlayable>>(L, 2);
        bool o = obj.SetInputs(arg0);
        LuaScriptMgr.Push(L, o);
        return 1;
    }

    /// <summary>
    /// Picks an overload by the type of the second argument, trying AnimationPlayable before int.
    /// For example, RemoveInput(node, 0) fails the first check and removes the input at index 0.
    /// Any other shape raises a Lua error.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int RemoveInput(IntPtr L)
    {
        int count = LuaDLL.lua_gettop(L);

        if (count == 2 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.Experimental.Director.AnimationClipPlayable), typeof(UnityEngine.Experimental.Director.AnimationPlayable)))
        {
            UnityEngine.Experimental.Director.AnimationClipPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationClipPlayable>(L, 1);
            UnityEngine.Experimental.Director.AnimationPlayable arg0 = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationPlayable>(L, 2);
            bool o = obj.RemoveInput(arg0);
            LuaScriptMgr.Push(L, o);
            return 1;
        }
        else if (count == 2 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.Experimental.Director.AnimationClipPlayable), typeof(int)))
        {
            UnityEngine.Experimental.Director.AnimationClipPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationClipPlayable>(L, 1);
            int arg0 = (int)LuaScriptMgr.GetNumber(L, 2);
            bool o = obj.RemoveInput(arg0);
            LuaScriptMgr.Push(L, o);
            return 1;
        }

        LuaDLL.luaL_error(L, "invalid arguments to method: AnimationClipPlayable.RemoveInput");
        return 0;
    }

    /// <summary>
    /// Takes only the receiver and pushes the boolean that RemoveAllInputs returns.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int RemoveAllInputs(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 1);
        UnityEngine.Experimental.Director.AnimationClipPlayable obj = LuaScriptMgr.GetNetObject<UnityEngine.Experimental.Director.AnimationClipPlayable>(L, 1);
        bool o = obj.RemoveAllInputs();
        LuaScriptMgr.Push(L, o);
        return 1;
    }

    /// <summary>
    /// Both operands are read as Playable with as, so any value that is not a Playable becomes
    /// null. They are then compared with Playable's == rather than by the clip subclass.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int Lua_Eq(IntPtr L)
    {
        LuaScriptMgr.CheckArgsCount(L, 2);
        UnityEngine.Experimental.Director.Playable left = LuaScriptMgr.GetVarObject(L, 1) as UnityEngine.Experimental.Director.Playable;
        UnityEngine.Experimental.Director.Playable right = LuaScriptMgr.GetVarObject(L, 2) as UnityEngine.Experimental.Director.Playable;
        bool o = left == right;
        LuaScriptMgr.Push(L, o);
        return 1;
    }
}
