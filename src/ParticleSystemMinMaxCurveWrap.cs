/*
 * Bridges Unity's ParticleSystem.MinMaxCurve struct to Lua. Register publishes a library holding a
 * New constructor, GetClassType, and one getter/setter pair per field. Each accessor finds the
 * script-side value in stack slot 1 and unboxes it into a local copy. A getter then pushes one
 * member, while a setter overwrites one member and stores the copy back into slot 1. Because
 * unboxing a struct copies it, that write-back is what makes a Lua assignment stick. Register must
 * run on the Lua state before any script calls New or touches a field.
 */
using System;
using UnityEngine;
using LuaInterface;

public class ParticleSystemMinMaxCurveWrap
{
	public ParticleSystemMinMaxCurveWrap() { }
    /// <summary>
    /// Static functions placed on the library table, so scripts call them as New(...) and
    /// GetClassType().
    /// </summary>
    public static LuaMethod[] regs = new LuaMethod[]{
		new LuaMethod("New", _CreateParticleSystemMinMaxCurve),
		new LuaMethod("GetClassType", GetClassType),
	};
	
	/// <summary>
	/// Each entry pairs a Lua field name with the getter and setter below that handle reads and
	/// assignments of that name.
	/// </summary>
	static LuaField[] fields = new LuaField[]{
		new LuaField("mode", get_mode, set_mode),
		new LuaField("curveScalar", get_curveScalar, set_curveScalar),
		new LuaField("curveMax", get_curveMax, set_curveMax),
		new LuaField("curveMin", get_curveMin, set_curveMin),
		new LuaField("constantMax", get_constantMax, set_constantMax),
		new LuaField("constantMin", get_constantMin, set_constantMin),
		
	};

	/// <summary>
	/// Chooses a constructor from the Lua argument count, and by argument type where two overloads
	/// share a count. Every successful branch returns exactly one value.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateParticleSystemMinMaxCurve(IntPtr L)
	{
		// Number of arguments on the Lua stack; New(2, 5) gives 2.
		int count = LuaDLL.lua_gettop(L);

		// A single argument is read as a number without a type check, giving a constant curve.
		if (count == 1) 
		{
			float arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			ParticleSystem.MinMaxCurve o = new ParticleSystem.MinMaxCurve(arg0);
			LuaScriptMgr.PushValue(L, o);
			return 1;
		}
		else if (count == 2 && LuaScriptMgr.CheckTypes(L, 1, typeof(System.Single), typeof(System.Single)))
		{
			float arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			float arg1 = (float)LuaScriptMgr.GetNumber(L, 2);
			ParticleSystem.MinMaxCurve o = new ParticleSystem.MinMaxCurve(arg0,arg1);
			LuaScriptMgr.PushValue(L, o);
			return 1;
		}
		else if (count == 2 && LuaScriptMgr.CheckTypes(L, 1, typeof(System.Single), typeof(UnityEngine.AnimationCurve)))
		{
			float arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			AnimationCurve arg1 = LuaScriptMgr.GetNetObject<AnimationCurve>(L, 2);
			ParticleSystem.MinMaxCurve o = new ParticleSystem.MinMaxCurve(arg0,arg1);
			LuaScriptMgr.PushValue(L, o);
			return 1;
		}
		else if (count == 3)
		{
			float arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			AnimationCurve arg1 = LuaScriptMgr.GetNetObject<AnimationCurve>(L, 2);
			AnimationCurve arg2 = LuaScriptMgr.GetNetObject<AnimationCurve>(L, 3);
			ParticleSystem.MinMaxCurve o = new ParticleSystem.MinMaxCurve(arg0,arg1,arg2);
			LuaScriptMgr.PushValue(L, o);
			return 1;
		}
		else if (count == 0)
		{
			ParticleSystem.MinMaxCurve o = new ParticleSystem.MinMaxCurve();
			LuaScriptMgr.PushValue(L, o);
			return 1;
		}
		// Reached for any other count, such as four arguments, or for a two-argument call whose
		// types match neither pair.
		LuaDLL.luaL_error(L, "invalid arguments to method: ParticleSystem.MinMaxCurve.New");
		return 0;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// Returns the wrapped struct's System.Type as the single result.
		LuaScriptMgr.Push(L, typeof(ParticleSystem.MinMaxCurve));
		return 1;
	}

	public static void Register(IntPtr L) 
	{
		// Publishes regs and fields under the dotted name given here, bound to the MinMaxCurve
		// type.
		LuaScriptMgr.RegisterLib(L, "UnityEngine.ParticleSystem.MinMaxCurve", typeof(ParticleSystem.MinMaxCurve), regs, fields, null);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_mode(IntPtr L)
	{
		// Slot 1 holds the value being indexed; a null result means it is not a wrapped
		// MinMaxCurve.
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			// The error text depends on slot 1. A plain Lua table gets an unknown member message,
			// and anything else, such as nil, gets a nil-index message. Every accessor below
			// repeats this check with its own member name.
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

		// Unboxing copies the struct; getters only read from that copy.
		ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		// mode is a ParticleSystemCurveMode enum value, pushed as the one result.
		LuaScriptMgr.Push(L, obj.mode);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_curveScalar(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);
			
			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name curveScalar");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index curveScalar on a nil value");
			}
		}

		ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		LuaScriptMgr.Push(L, obj.curveScalar);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_curveMax(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);
			
			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name curveMax");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index curveMax on a nil value");
			}
		}

		ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		// curveMax is an AnimationCurve, so it goes out through PushObject. Numeric and enum
		// members use Push instead.
		LuaScriptMgr.PushObject(L, obj.curveMax);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_curveMin(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);
			
			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name curveMin");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index curveMin on a nil value");
			}
		}

		ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		LuaScriptMgr.PushObject(L, obj.curveMin);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_constantMax(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);
			
			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name constantMax");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index constantMax on a nil value");
			}
		}

		ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		LuaScriptMgr.Push(L, obj.constantMax);
		return 1;
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_constantMin(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);
			
			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name constantMin");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index constantMin on a nil value");
			}
		}

		ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		LuaScriptMgr.Push(L, obj.constantMin);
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
        
        ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		// A Lua field assignment arrives as object, key, value, so the new value sits in slot 3.
		// The field name in slot 2 is not read.
		obj.mode = LuaScriptMgr.GetNetObject<UnityEngine.ParticleSystemCurveMode>(L, 3);
		// obj is an unboxed copy; without this write-back into slot 1, the change would be lost
		// when the method returns.
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_curveScalar(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
        
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);

			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name curveScalar");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index curveScalar on a nil value");
			}
		}
        
        ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		// Lua numbers are doubles, so the value is narrowed to float before it is stored.
		obj.curveScalar = (float)LuaScriptMgr.GetNumber(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_curveMax(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
        
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);

			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name curveMax");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index curveMax on a nil value");
			}
		}
        
        ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		// Stores the AnimationCurve fetched from slot 3 into the copy, which is then written back
		// like the other setters.
		obj.curveMax = LuaScriptMgr.GetNetObject<UnityEngine.AnimationCurve>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_curveMin(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
        
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);

			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name curveMin");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index curveMin on a nil value");
			}
		}
        
        ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		obj.curveMin = LuaScriptMgr.GetNetObject<UnityEngine.AnimationCurve>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_constantMax(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
        
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);

			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name constantMax");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index constantMax on a nil value");
			}
		}
        
        ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		// Same read, narrow and write-back sequence as curveScalar, applied to constantMax.
		obj.constantMax = (float)LuaScriptMgr.GetNumber(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_constantMin(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
        
		if (o == null)
		{
			LuaTypes type = LuaDLL.lua_type(L, 1);

			if (type == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name constantMin");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index constantMin on a nil value");
			}
		}
        
        ParticleSystem.MinMaxCurve obj = (ParticleSystem.MinMaxCurve)o;
		// Same sequence again, applied to constantMin; nothing here compares it with constantMax.
		obj.constantMin = (float)LuaScriptMgr.GetNumber(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}
}
