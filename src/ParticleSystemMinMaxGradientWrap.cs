/*
 * Gives Lua scripts access to Unity's ParticleSystem.MinMaxGradient struct through a New
 * constructor, GetClassType, and a getter/setter pair for mode, both gradients and both colours.
 * Colours cross the boundary as Lua tables read with GetColor, while gradients travel as wrapped
 * Gradient objects. Each setter edits an unboxed copy of the struct and stores it back into stack
 * slot 1. Register must be called on the Lua state before scripts use the library.
 */
using System;
using UnityEngine;
using LuaInterface;

public class ParticleSystemMinMaxGradientWrap
{
	public ParticleSystemMinMaxGradientWrap() { }
    /// <summary>
    /// Static functions exposed on the library table: New and GetClassType.
    /// </summary>
    public static LuaMethod[] regs = new LuaMethod[]{
		new LuaMethod("New", _CreateParticleSystemMinMaxGradient),
		new LuaMethod("GetClassType", GetClassType),
	};
	
	/// <summary>
	/// Field names scripts can read and assign, each routed to the matching get_ and set_ method
	/// below.
	/// </summary>
	static LuaField[] fields = new LuaField[]{
		new LuaField("mode", get_mode, set_mode),
		new LuaField("gradientMax", get_gradientMax, set_gradientMax),
		new LuaField("gradientMin", get_gradientMin, set_gradientMin),
		new LuaField("colorMax", get_colorMax, set_colorMax),
		new LuaField("colorMin", get_colorMin, set_colorMin),
		
	};

	/// <summary>
	/// Chooses a constructor from the argument count, then from the argument types. A Lua table
	/// argument is treated as a colour and a wrapped Gradient as a gradient.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateParticleSystemMinMaxGradient(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// The Gradient test runs first, so a single wrapped Gradient becomes a gradient-based
		// value.
		if (count == 1 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.Gradient)))
		{
			Gradient arg0 = LuaScriptMgr.GetNetObject<Gradient>(L, 1);
			ParticleSystem.MinMaxGradient o = new ParticleSystem.MinMaxGradient(arg0);
			LuaScriptMgr.PushValue(L, o);
			return 1;
		}
		else if (count == 1 && LuaScriptMgr.CheckTypes(L, 1, typeof(LuaInterface.LuaTable)))
		{
			Color arg0 = LuaScriptMgr.GetColor(L, 1);
			ParticleSystem.MinMaxGradient o = new ParticleSystem.MinMaxGradient(arg0);
			LuaScriptMgr.PushValue(L, o);
			return 1;
		}
		else if (count == 2 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.Gradient), typeof(UnityEngine.Gradient)))
		{
			Gradient arg0 = LuaScriptMgr.GetNetObject<Gradient>(L, 1);
			Gradient arg1 = LuaScriptMgr.GetNetObject<Gradient>(L, 2);
			ParticleSystem.MinMaxGradient o = new ParticleSystem.MinMaxGradient(arg0,arg1);
			LuaScriptMgr.PushValue(L, o);
			return 1;
		}
		else if (count == 2 && LuaScriptMgr.CheckTypes(L, 1, typeof(LuaInterface.LuaTable), typeof(LuaInterface.LuaTable)))
		{
			Color arg0 = LuaScriptMgr.GetColor(L, 1);
			Color arg1 = LuaScriptMgr.GetColor(L, 2);
			ParticleSystem.MinMaxGradient o = new ParticleSystem.MinMaxGradient(arg0,arg1);
			LuaScriptMgr.PushValue(L, o);
			return 1;
		}
		else if (count == 0)
		{
			ParticleSystem.MinMaxGradient o = new ParticleSystem.MinMaxGradient();
			LuaScriptMgr.PushValue(L, o);
			return 1;
		}
		// Any other count or type combination ends here, such as one Gradient plus one table.
		LuaDLL.luaL_error(L, "invalid arguments to method: ParticleSystem.MinMaxGradient.New");
		return 0;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// Returns the wrapped struct's System.Type as the single result.
		LuaScriptMgr.Push(L, typeof(ParticleSystem.MinMaxGradient));
		return 1;
	}

	public static void Register(IntPtr L) 
	{
		// Binds regs and fields to the MinMaxGradient type under the dotted name given here.
		LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystem.MinMaxGradient", typeof(ParticleSystem.MinMaxGradient), regs, fields, null);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_mode(IntPtr L)
	{
		// Slot 1 is the value being indexed; null means it is not a wrapped MinMaxGradient.
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			// A plain Lua table in slot 1 gets an unknown member message, and anything else gets a
			// nil-index message. The same check opens every accessor in this class.
			LuaTypes type = LuaDLL.lua_type(L, 1);
			
			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name mode");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index mode on a nil value");
			}
		}

		// Unboxing makes a copy; getters only read from it.
		ParticleSystem.MinMaxGradient obj = (ParticleSystem.MinMaxGradient)o;
		// mode is a ParticleSystemGradientMode enum value.
		LuaScriptMgr.Push(L, obj.mode);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_gradientMax(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);
			
			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name gradientMax");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index gradientMax on a nil value");
			}
		}

		ParticleSystem.MinMaxGradient obj = (ParticleSystem.MinMaxGradient)o;
		// Gradients are class instances, so they go out through PushObject, while mode and colours
		// use Push.
		LuaScriptMgr.PushObject(L, obj.gradientMax);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_gradientMin(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);
			
			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name gradientMin");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index gradientMin on a nil value");
			}
		}

		ParticleSystem.MinMaxGradient obj = (ParticleSystem.MinMaxGradient)o;
		LuaScriptMgr.PushObject(L, obj.gradientMin);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_colorMax(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);
			
			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name colorMax");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index colorMax on a nil value");
			}
		}

		ParticleSystem.MinMaxGradient obj = (ParticleSystem.MinMaxGradient)o;
		// colorMax is a Color struct, pushed with Push like mode.
		LuaScriptMgr.Push(L, obj.colorMax);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_colorMin(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);
			
			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name colorMin");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index colorMin on a nil value");
			}
		}

		ParticleSystem.MinMaxGradient obj = (ParticleSystem.MinMaxGradient)o;
		LuaScriptMgr.Push(L, obj.colorMin);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_mode(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
        
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);

			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name mode");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index mode on a nil value");
			}
		}
        
        ParticleSystem.MinMaxGradient obj = (ParticleSystem.MinMaxGradient)o;
		// A Lua field assignment passes object, key, value, so the new enum value is in slot 3.
		obj.mode = LuaScriptMgr.GetNetObject<UnityEngine.ParticleSystemGradientMode>(L, 3);
		// Writes the modified copy back into slot 1; without this, the script's value would stay
		// unchanged.
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_gradientMax(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
        
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);

			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name gradientMax");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index gradientMax on a nil value");
			}
		}
        
        ParticleSystem.MinMaxGradient obj = (ParticleSystem.MinMaxGradient)o;
		// Stores the Gradient from slot 3 into the copy before the write-back.
		obj.gradientMax = LuaScriptMgr.GetNetObject<UnityEngine.Gradient>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_gradientMin(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
        
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);

			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name gradientMin");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index gradientMin on a nil value");
			}
		}
        
        ParticleSystem.MinMaxGradient obj = (ParticleSystem.MinMaxGradient)o;
		// Same as set_gradientMax, applied to gradientMin.
		obj.gradientMin = LuaScriptMgr.GetNetObject<UnityEngine.Gradient>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_colorMax(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
        
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);

			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name colorMax");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index colorMax on a nil value");
			}
		}
        
        ParticleSystem.MinMaxGradient obj = (ParticleSystem.MinMaxGradient)o;
		// GetColor converts the Lua table in slot 3 into a Color before it is stored in the copy.
		obj.colorMax = LuaScriptMgr.GetColor(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_colorMin(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
        
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);

			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name colorMin");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index colorMin on a nil value");
			}
		}
        
        ParticleSystem.MinMaxGradient obj = (ParticleSystem.MinMaxGradient)o;
		// Same conversion and write-back as set_colorMax, applied to colorMin.
		obj.colorMin = LuaScriptMgr.GetColor(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}
}
