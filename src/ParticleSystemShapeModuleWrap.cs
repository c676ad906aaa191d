/*
 * Exposes Unity's ParticleSystem.ShapeModule to Lua scripts through LuaScriptMgr. Register
 * installs a library under the full dotted type name with two static functions and sixteen
 * properties, each property mapped to a getter and a setter callback. Every getter and setter
 * takes the module from Lua argument 1 and raises a Lua error when that argument resolves to null.
 * A plain table and any other value get different error messages. Getters push one value and
 * return 1. Setters read the new value from argument 3, change an unboxed copy of the module and
 * hand that copy back for argument 1, because the module is a struct.
 */
using System;
using LuaInterface;
using UnityEngine;

/// <summary>
/// Has only static members, so the arrays and callbacks below are shared by every Lua state that
/// Register is called with.
/// </summary>
public class ParticleSystemShapeModuleWrap
{
    /// <summary>
    /// The library's static functions: New builds a default module and GetClassType returns its
    /// System.Type. Register passes this array to RegisterLib together with fields.
    /// </summary>
    public static LuaMethod[] regs = new LuaMethod[]
    {
		new LuaMethod("New", _CreateParticleSystemShapeModule),
		new LuaMethod("GetClassType", GetClassType),
    };

    /// <summary>
    /// Maps each Lua-visible property name to its getter and setter. The same names are written
    /// again inside each callback's error messages, so renaming a property means editing both
    /// places.
    /// </summary>
    static LuaField[] fields = new LuaField[]
    {
		new LuaField("enabled", get_enabled, set_enabled),
		new LuaField("shapeType", get_shapeType, set_shapeType),
		new LuaField("randomDirection", get_randomDirection, set_randomDirection),
		new LuaField("radius", get_radius, set_radius),
		new LuaField("angle", get_angle, set_angle),
		new LuaField("length", get_length, set_length),
		new LuaField("box", get_box, set_box),
		new LuaField("meshShapeType", get_meshShapeType, set_meshShapeType),
		new LuaField("mesh", get_mesh, set_mesh),
		new LuaField("meshRenderer", get_meshRenderer, set_meshRenderer),
		new LuaField("skinnedMeshRenderer", get_skinnedMeshRenderer, set_skinnedMeshRenderer),
		new LuaField("useMeshMaterialIndex", get_useMeshMaterialIndex, set_useMeshMaterialIndex),
		new LuaField("meshMaterialIndex", get_meshMaterialIndex, set_meshMaterialIndex),
		new LuaField("useMeshColors", get_useMeshColors, set_useMeshColors),
		new LuaField("normalOffset", get_normalOffset, set_normalOffset),
		new LuaField("arc", get_arc, set_arc),
    };

    /// <summary>
    /// MonoPInvokeCallback marks the method as one that native Lua code calls back into, which
    /// ahead-of-time compiled targets need. Each callback returns how many values it left on the
    /// Lua stack.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int _CreateParticleSystemShapeModule(IntPtr L)
    {
        // Requires exactly zero arguments, so a call such as New(5) fails the count check and the
        // module can only be built in its default state.
        LuaScriptMgr.CheckArgsCount(L, 0);
		// Pushes a freshly default-constructed module as the single result; it is not read from
		// any existing particle system.
		LuaScriptMgr.PushValue(L, new ParticleSystem.ShapeModule());
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetClassType(IntPtr L)
    {
        // Pushes the System.Type object itself, not an instance, as the one result.
        LuaScriptMgr.Push(L, typeof(ParticleSystem.ShapeModule));
        return 1;
    }

    /// <summary>
    /// Must run against a Lua state before scripts can refer to the type; it hands regs and fields
    /// to RegisterLib under one dotted name.
    /// </summary>
    public static void Register(IntPtr L)
    {
        // The nested type is spelled with dots, UnityEngine.ParticleSystem.ShapeModule, which is
        // the path Lua code uses. The last argument is passed as null.
        LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystem.ShapeModule", typeof(ParticleSystem.ShapeModule), regs, fields, null);
    }

    /// <summary>
    /// Every getter below follows this pattern: resolve argument 1, raise a Lua error if it is
    /// null, unbox the module, push one property value and return 1.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_enabled(IntPtr L)
    {
        // Argument 1 is the receiver, the Lua value on which the property was read.
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        // luaL_error raises a Lua error and does not return to this method, so the cast below runs
        // only with a non-null object.
        if(o == null)
        {
            // A plain Lua table gets the unknown-member message. Any other value that resolves to
            // null, nil included, gets the nil-index message.
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name enabled");
            else
                LuaDLL.luaL_error(L, "attempt to index enabled on a nil value");
        }

        // Unboxing yields a copy of the struct, which is enough for reading. If argument 1
        // resolves to an object of another type, this cast throws InvalidCastException.
        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.enabled);
        // A return count of 1 tells Lua that one result sits on the stack.
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_shapeType(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name shapeType");
            else
                LuaDLL.luaL_error(L, "attempt to index shapeType on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // The cast to Enum boxes the ParticleSystemShapeType value and selects the Push overload
        // that takes Enum.
        LuaScriptMgr.Push(L, (Enum)obj.shapeType);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_randomDirection(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name randomDirection");
            else
                LuaDLL.luaL_error(L, "attempt to index randomDirection on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.randomDirection);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_radius(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name radius");
            else
                LuaDLL.luaL_error(L, "attempt to index radius on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.radius);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_angle(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name angle");
            else
                LuaDLL.luaL_error(L, "attempt to index angle on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.angle);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_length(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name length");
            else
                LuaDLL.luaL_error(L, "attempt to index length on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.length);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_box(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name box");
            else
                LuaDLL.luaL_error(L, "attempt to index box on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // box is a Vector3, a struct, so Lua gets a copy. Changing a component of the returned
        // vector in Lua leaves the module unchanged until the vector is assigned back through
        // set_box.
        LuaScriptMgr.Push(L, obj.box);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_meshShapeType(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name meshShapeType");
            else
                LuaDLL.luaL_error(L, "attempt to index meshShapeType on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // Same Enum cast as in get_shapeType, here for ParticleSystemMeshShapeType.
        LuaScriptMgr.Push(L, (Enum)obj.meshShapeType);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_mesh(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name mesh");
            else
                LuaDLL.luaL_error(L, "attempt to index mesh on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // Mesh is a class, so this pushes the Mesh reference held by the module, not a copy of the
        // mesh data.
        LuaScriptMgr.Push(L, obj.mesh);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_meshRenderer(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name meshRenderer");
            else
                LuaDLL.luaL_error(L, "attempt to index meshRenderer on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.meshRenderer);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_skinnedMeshRenderer(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name skinnedMeshRenderer");
            else
                LuaDLL.luaL_error(L, "attempt to index skinnedMeshRenderer on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.skinnedMeshRenderer);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_useMeshMaterialIndex(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name useMeshMaterialIndex");
            else
                LuaDLL.luaL_error(L, "attempt to index useMeshMaterialIndex on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.useMeshMaterialIndex);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_meshMaterialIndex(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name meshMaterialIndex");
            else
                LuaDLL.luaL_error(L, "attempt to index meshMaterialIndex on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // meshMaterialIndex is an int. set_meshMaterialIndex truncates the Lua number it receives,
        // so the value read back can differ from the one a script assigned.
        LuaScriptMgr.Push(L, obj.meshMaterialIndex);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_useMeshColors(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name useMeshColors");
            else
                LuaDLL.luaL_error(L, "attempt to index useMeshColors on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.useMeshColors);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_normalOffset(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name normalOffset");
            else
                LuaDLL.luaL_error(L, "attempt to index normalOffset on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.normalOffset);
        return 1;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int get_arc(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name arc");
            else
                LuaDLL.luaL_error(L, "attempt to index arc on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        LuaScriptMgr.Push(L, obj.arc);
        return 1;
    }

    /// <summary>
    /// Every setter below follows this pattern: check argument 1 as the getters do, unbox a copy,
    /// assign the property from argument 3, write the copy back and return 0.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_enabled(IntPtr L)
    {
        // Same receiver lookup and error handling as the getters, so a bad receiver fails before
        // argument 3 is read.
        object o = LuaScriptMgr.GetLuaObject(L, 1);
        
        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name enabled");
            else
                LuaDLL.luaL_error(L, "attempt to index enabled on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // Argument 3 holds the assigned value. Argument 2 is never read, because each setter
        // serves only one property.
        obj.enabled = LuaScriptMgr.GetBoolean(L, 3);
        // Needed because obj is an unboxed copy. Without handing it back for argument 1, the
        // assignment would change only this local variable and the module held in Lua would keep
        // its old value.
        LuaScriptMgr.SetValueObject(L, 1, obj);
        // Zero results, because an assignment in Lua takes no return values.
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_shapeType(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name shapeType");
            else
                LuaDLL.luaL_error(L, "attempt to index shapeType on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // Reads argument 3 through GetNetObject typed as ParticleSystemShapeType, the same enum
        // that get_shapeType pushes, so a value read from one module can be assigned straight to
        // another.
        obj.shapeType = LuaScriptMgr.GetNetObject<ParticleSystemShapeType>(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_randomDirection(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name randomDirection");
            else
                LuaDLL.luaL_error(L, "attempt to index randomDirection on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        obj.randomDirection = LuaScriptMgr.GetBoolean(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_radius(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name radius");
            else
                LuaDLL.luaL_error(L, "attempt to index radius on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // GetNumber yields a double that the cast narrows to float. For example, 0.1 becomes the
        // nearest float, about 0.100000001, so comparing the radius read back with the Lua literal
        // 0.1 gives false.
        obj.radius = (float)LuaScriptMgr.GetNumber(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_angle(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name angle");
            else
                LuaDLL.luaL_error(L, "attempt to index angle on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // Same double-to-float narrowing as radius, so a fractional angle may read back slightly
        // different.
        obj.angle = (float)LuaScriptMgr.GetNumber(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_length(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name length");
            else
                LuaDLL.luaL_error(L, "attempt to index length on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        obj.length = (float)LuaScriptMgr.GetNumber(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_box(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name box");
            else
                LuaDLL.luaL_error(L, "attempt to index box on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // GetVector3 converts argument 3 into a whole Vector3. To change one axis, a script reads
        // box, edits the copy and assigns the full vector back.
        obj.box = LuaScriptMgr.GetVector3(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_meshShapeType(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name meshShapeType");
            else
                LuaDLL.luaL_error(L, "attempt to index meshShapeType on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // As with shapeType, the enum is read through GetNetObject, here typed as
        // ParticleSystemMeshShapeType.
        obj.meshShapeType = LuaScriptMgr.GetNetObject<ParticleSystemMeshShapeType>(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_mesh(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name mesh");
            else
                LuaDLL.luaL_error(L, "attempt to index mesh on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // GetUnityObject reads argument 3 as a Mesh reference and assigns it to the copy, which
        // the next line hands back.
        obj.mesh = LuaScriptMgr.GetUnityObject<Mesh>(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_meshRenderer(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name meshRenderer");
            else
                LuaDLL.luaL_error(L, "attempt to index meshRenderer on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // Same flow as set_mesh, with argument 3 read as a MeshRenderer.
        obj.meshRenderer = LuaScriptMgr.GetUnityObject<MeshRenderer>(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_skinnedMeshRenderer(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name skinnedMeshRenderer");
            else
                LuaDLL.luaL_error(L, "attempt to index skinnedMeshRenderer on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // Same flow as set_mesh, with argument 3 read as a SkinnedMeshRenderer.
        obj.skinnedMeshRenderer = LuaScriptMgr.GetUnityObject<SkinnedMeshRenderer>(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_useMeshMaterialIndex(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name useMeshMaterialIndex");
            else
                LuaDLL.luaL_error(L, "attempt to index useMeshMaterialIndex on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        obj.useMeshMaterialIndex = LuaScriptMgr.GetBoolean(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_meshMaterialIndex(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name meshMaterialIndex");
            else
                LuaDLL.luaL_error(L, "attempt to index meshMaterialIndex on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // The double-to-int cast truncates toward zero: 2.9 sets index 2 and -0.5 sets 0. A value
        // outside the int range gives an unspecified result in an unchecked conversion.
        obj.meshMaterialIndex = (int)LuaScriptMgr.GetNumber(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_useMeshColors(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name useMeshColors");
            else
                LuaDLL.luaL_error(L, "attempt to index useMeshColors on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        obj.useMeshColors = LuaScriptMgr.GetBoolean(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_normalOffset(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name normalOffset");
            else
                LuaDLL.luaL_error(L, "attempt to index normalOffset on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // Same narrowing from double to float as the other float setters, done before the copy is
        // written back.
        obj.normalOffset = (float)LuaScriptMgr.GetNumber(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int set_arc(IntPtr L)
    {
        object o = LuaScriptMgr.GetLuaObject(L, 1);

        if(o == null)
        {
            if (LuaDLL.lua_type(L, 1) == LuaTypes.LUA_TTABLE)
                LuaDLL.luaL_error(L, "unknown member name arc");
            else
                LuaDLL.luaL_error(L, "attempt to index arc on a nil value");
        }

        ParticleSystem.ShapeModule obj = (ParticleSystem.ShapeModule)o;
        // arc also narrows from double to float. Then, as in every setter, the changed copy is
        // handed back for argument 1 before returning 0.
        obj.arc = (float)LuaScriptMgr.GetNumber(L, 3);
        LuaScriptMgr.SetValueObject(L, 1, obj);
        return 0;
    }
}
