/*
 * Exposes Unity's RenderTargetSetup struct to Lua under the name UnityEngine.RenderTargetSetup,
 * with a New function, a type query and eight property accessors. When a script calls New with 0,
 * 2, 3, 4 or 8 arguments, _CreateRenderTargetSetup picks the matching constructor from the
 * argument count and types, then pushes the built value back. Each get_ function reads the wrapped
 * value from stack slot 1 and pushes one of its members. Each set_ function reads the new value
 * from slot 3, changes an unboxed copy and stores that copy back into slot 1. Every accessor first
 * checks that slot 1 holds an object and raises a Lua error if it does not.
 */
using System;
using LuaInterface;

public class RenderTargetSetupWrap
{
	/// <summary>
	/// Static functions reachable on the Lua class table: New maps to the overload dispatcher and
	/// GetClassType to the type query. Register hands this array to RegisterLib together with the
	/// property table.
	/// </summary>
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("New", _CreateRenderTargetSetup),
		new LuaMethod("GetClassType", GetClassType),
	};

	/// <summary>
	/// Each entry pairs a Lua-visible member name with its getter and setter, so reading
	/// obj.mipLevel from Lua runs get_mipLevel and assigning it runs set_mipLevel. The same name
	/// appears in that accessor's error messages.
	/// </summary>
	static LuaField[] fields = new LuaField[]
	{
		new LuaField("color", get_color, set_color),
		new LuaField("depth", get_depth, set_depth),
		new LuaField("mipLevel", get_mipLevel, set_mipLevel),
		new LuaField("cubemapFace", get_cubemapFace, set_cubemapFace),
		new LuaField("colorLoad", get_colorLoad, set_colorLoad),
		new LuaField("colorStore", get_colorStore, set_colorStore),
		new LuaField("depthLoad", get_depthLoad, set_depthLoad),
		new LuaField("depthStore", get_depthStore, set_depthStore),
	};

	/// <summary>
	/// Returns the number of values pushed, which is 1 whenever an overload matches. Overloads with
	/// the same argument count are told apart by CheckTypes starting at slot 1, and the first
	/// matching branch wins. The attribute marks the method as callable from native code, which
	/// Mono's ahead-of-time compilation needs for static methods handed to Lua.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateRenderTargetSetup(IntPtr L)
	{
		// The argument count alone rules out 1, 5, 6, 7 and anything above 8, because no branch
		// accepts those counts.
		int count = LuaDLL.lua_gettop(L);

		// Two single buffers, a color buffer and a depth buffer, as in New(colorBuf, depthBuf).
		// This branch is tested before the array form of the same count.
		if (count == 2 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.RenderBuffer), typeof(UnityEngine.RenderBuffer)))
		{
			UnityEngine.RenderBuffer arg0 = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 1);
			UnityEngine.RenderBuffer arg1 = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 2);
			UnityEngine.RenderTargetSetup obj = new UnityEngine.RenderTargetSetup(arg0, arg1);
			LuaScriptMgr.PushValue(L, obj);
			return 1;
		}
		else if (count == 2 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.RenderBuffer[]), typeof(UnityEngine.RenderBuffer)))
		{
			// Here slot 1 is a sequence of color buffers. GetArrayObject converts it to a
			// RenderBuffer[] so that one setup can target several color attachments.
			UnityEngine.RenderBuffer[] arg0 = LuaScriptMgr.GetArrayObject<UnityEngine.RenderBuffer>(L, 1);
			UnityEngine.RenderBuffer arg1 = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 2);
			UnityEngine.RenderTargetSetup obj = new UnityEngine.RenderTargetSetup(arg0, arg1);
			LuaScriptMgr.PushValue(L, obj);
			return 1;
		}
		else if (count == 3 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.RenderBuffer[]), typeof(UnityEngine.RenderBuffer), typeof(Int32)))
		{
			UnityEngine.RenderBuffer[] arg0 = LuaScriptMgr.GetArrayObject<UnityEngine.RenderBuffer>(L, 1);
			UnityEngine.RenderBuffer arg1 = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 2);
			// GetNumber yields a Lua number as a double, and the cast truncates toward zero, so
			// 2.7 becomes mip level 2 and -0.5 becomes 0.
			int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
			UnityEngine.RenderTargetSetup obj = new UnityEngine.RenderTargetSetup(arg0, arg1, arg2);
			LuaScriptMgr.PushValue(L, obj);
			return 1;
		}
		else if (count == 3 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.RenderBuffer), typeof(UnityEngine.RenderBuffer), typeof(Int32)))
		{
			// Single color buffer plus a mip level, as in New(colorBuf, depthBuf, 0). For this
			// count the array form is checked first, the reverse of the two-argument order.
			UnityEngine.RenderBuffer arg0 = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 1);
			UnityEngine.RenderBuffer arg1 = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 2);
			int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
			UnityEngine.RenderTargetSetup obj = new UnityEngine.RenderTargetSetup(arg0, arg1, arg2);
			LuaScriptMgr.PushValue(L, obj);
			return 1;
		}
		else if (count == 4 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.RenderBuffer[]), typeof(UnityEngine.RenderBuffer), typeof(Int32), typeof(UnityEngine.CubemapFace)))
		{
			// Array color buffers, depth, mip level and a cubemap face read from slot 4 as a
			// CubemapFace value.
			UnityEngine.RenderBuffer[] arg0 = LuaScriptMgr.GetArrayObject<UnityEngine.RenderBuffer>(L, 1);
			UnityEngine.RenderBuffer arg1 = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 2);
			int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
			UnityEngine.CubemapFace arg3 = LuaScriptMgr.GetNetObject<UnityEngine.CubemapFace>(L, 4);
			UnityEngine.RenderTargetSetup obj = new UnityEngine.RenderTargetSetup(arg0, arg1, arg2, arg3);
			LuaScriptMgr.PushValue(L, obj);
			return 1;
		}
		else if (count == 4 && LuaScriptMgr.CheckTypes(L, 1, typeof(UnityEngine.RenderBuffer), typeof(UnityEngine.RenderBuffer), typeof(Int32), typeof(UnityEngine.CubemapFace)))
		{
			// Same four arguments as above, but with a single color buffer in slot 1.
			UnityEngine.RenderBuffer arg0 = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 1);
			UnityEngine.RenderBuffer arg1 = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 2);
			int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
			UnityEngine.CubemapFace arg3 = LuaScriptMgr.GetNetObject<UnityEngine.CubemapFace>(L, 4);
			UnityEngine.RenderTargetSetup obj = new UnityEngine.RenderTargetSetup(arg0, arg1, arg2, arg3);
			LuaScriptMgr.PushValue(L, obj);
			return 1;
		}
		else if (count == 8)
		{
			// Eight arguments skip CheckTypes, and each slot is read by position with no type test
			// in this method. The order is: color array, depth, mip level, face, per-color load
			// and store action arrays, then the depth load and store actions. As a result this
			// branch never produces the invalid-arguments message below.
			UnityEngine.RenderBuffer[] arg0 = LuaScriptMgr.GetArrayObject<UnityEngine.RenderBuffer>(L, 1);
			UnityEngine.RenderBuffer arg1 = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 2);
			int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
			UnityEngine.CubemapFace arg3 = LuaScriptMgr.GetNetObject<UnityEngine.CubemapFace>(L, 4);
			// The color load and store actions are arrays, one action per color buffer, while the
			// depth actions in slots 7 and 8 are single values.
			UnityEngine.Rendering.RenderBufferLoadAction[] arg4 = LuaScriptMgr.GetArrayObject<UnityEngine.Rendering.RenderBufferLoadAction>(L, 5);
			UnityEngine.Rendering.RenderBufferStoreAction[] arg5 = LuaScriptMgr.GetArrayObject<UnityEngine.Rendering.RenderBufferStoreAction>(L, 6);
			UnityEngine.Rendering.RenderBufferLoadAction arg6 = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.RenderBufferLoadAction>(L, 7);
			UnityEngine.Rendering.RenderBufferStoreAction arg7 = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.RenderBufferStoreAction>(L, 8);
			UnityEngine.RenderTargetSetup obj = new UnityEngine.RenderTargetSetup(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7);
			LuaScriptMgr.PushValue(L, obj);
			return 1;
		}
		else if (count == 0)
		{
			// With no arguments, pushes the struct's default value, in which every member is zero
			// or null.
			LuaScriptMgr.PushValue(L,new UnityEngine.RenderTargetSetup());
			return 1;
		}
		// Reached for any count or type combination that no branch accepted. luaL_error raises a
		// Lua error and does not return, so the return below never runs.
		LuaDLL.luaL_error(L, "invalid arguments to method: RenderTargetSetup.New");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// Pushes the System.Type object itself, so scripts can get the class type without an
		// instance. It takes no arguments and returns one value.
		LuaScriptMgr.Push(L, typeof(UnityEngine.RenderTargetSetup));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		// Must run on a Lua state before scripts use UnityEngine.RenderTargetSetup. It installs
		// regs as functions and fields as property accessors.
		LuaScriptMgr.RegisterLib(L, "UnityEngine.RenderTargetSetup", typeof(UnityEngine.RenderTargetSetup), regs, fields, null);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_color(IntPtr L)
	{
		// Slot 1 holds the value being indexed. GetLuaObject yields null when that slot is not a
		// wrapped C# object.
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		// The type of slot 1 only chooses the message: a plain Lua table gets the unknown-member
		// text, and anything else gets the nil-index text. luaL_error does not return, so a null
		// never reaches the cast below.
		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name color");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index color on a nil value");
			}
		}

		// Unboxing copies the struct, but reading from the copy is enough because nothing is
		// written back.
		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// color is a RenderBuffer[], so it goes out through PushArray rather than as a single
		// value.
		LuaScriptMgr.PushArray(L, obj.color);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_depth(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name depth");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index depth on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// depth is a single RenderBuffer, pushed with PushValue just like the constructor results.
		LuaScriptMgr.PushValue(L, obj.depth);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_mipLevel(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name mipLevel");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index mipLevel on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// mipLevel is an int and goes out through Push as a Lua number.
		LuaScriptMgr.Push(L, obj.mipLevel);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_cubemapFace(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name cubemapFace");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index cubemapFace on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// cubemapFace is an enum, pushed through Push like mipLevel rather than through PushValue.
		LuaScriptMgr.Push(L, obj.cubemapFace);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_colorLoad(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name colorLoad");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index colorLoad on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// colorLoad is an array like color, so it uses PushArray as well.
		LuaScriptMgr.PushArray(L, obj.colorLoad);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_colorStore(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name colorStore");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index colorStore on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// colorStore is also an array, one store action per color buffer.
		LuaScriptMgr.PushArray(L, obj.colorStore);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_depthLoad(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name depthLoad");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index depthLoad on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// depthLoad and depthStore are single enum values, unlike the color action arrays.
		LuaScriptMgr.Push(L, obj.depthLoad);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_depthStore(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name depthStore");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index depthStore on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		LuaScriptMgr.Push(L, obj.depthStore);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_color(IntPtr L)
	{
		// For an assignment, slot 1 is the object, slot 2 the member name and slot 3 the new
		// value. Every setter therefore reads from slot 3.
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name color");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index color on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// The new value must convert to a RenderBuffer[], and the whole array is replaced in one
		// step rather than merged element by element.
		obj.color = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer[]>(L, 3);
		// RenderTargetSetup is a struct, so obj is an unboxed copy. Without this write-back into
		// slot 1, the assignment would be lost and the Lua value would keep its old color.
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_depth(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name depth");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index depth on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// A single RenderBuffer read from slot 3, followed by the same write-back as in set_color.
		obj.depth = LuaScriptMgr.GetNetObject<UnityEngine.RenderBuffer>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_mipLevel(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name mipLevel");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index mipLevel on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// Truncated like the constructor's mip argument, so assigning 3.9 stores 3.
		obj.mipLevel = (int)LuaScriptMgr.GetNumber(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_cubemapFace(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name cubemapFace");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index cubemapFace on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// Slot 3 is read as a CubemapFace enum value.
		obj.cubemapFace = LuaScriptMgr.GetNetObject<UnityEngine.CubemapFace>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_colorLoad(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name colorLoad");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index colorLoad on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// Replaces the whole per-color load-action array in one assignment.
		obj.colorLoad = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.RenderBufferLoadAction[]>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_colorStore(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name colorStore");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index colorStore on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// Replaces the whole per-color store-action array in the same way.
		obj.colorStore = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.RenderBufferStoreAction[]>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_depthLoad(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name depthLoad");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index depthLoad on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		// A single load action for the depth buffer, not an array.
		obj.depthLoad = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.RenderBufferLoadAction>(L, 3);
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_depthStore(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);

		if (o == null)
		{
			LuaTypes t = LuaDLL.lua_type(L, 1);

			if (t == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name depthStore");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index depthStore on a nil value");
			}
		}

		UnityEngine.RenderTargetSetup obj = (UnityEngine.RenderTargetSetup)o;
		obj.depthStore = LuaScriptMgr.GetNetObject<UnityEngine.Rendering.RenderBufferStoreAction>(L, 3);
		// The copy must be stored back here too, or the Lua value would keep its previous depth
		// store action.
		LuaScriptMgr.SetValueObject(L, 1, obj);
		return 0;
	}
}
