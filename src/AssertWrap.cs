/*
 * Exposes UnityEngine.Assertions.Assert to Lua as a library table. Register hands the regs
 * function table and the fields accessor table to LuaScriptMgr.RegisterLib under the full type
 * name, and each Lua call then lands in one of the static callbacks below. Every callback gets the
 * raw Lua state, reads its arguments by stack index through LuaScriptMgr, and returns how many
 * values it pushed. Overloads are chosen by hand from the argument count and, where counts
 * collide, from the argument types; a call that matches nothing ends in luaL_error.
 */
using System;
using System.Text;
using LuaInterface;
using LuaInterface;
using UnityEngine.Assertions;
using Object = UnityEngine.Object;


public class AssertWrap
{
	public AssertWrap() { }
	/// <summary>
	/// Maps Lua function names to callbacks; "New" is listed so that scripts calling it get a clear
	/// error instead of a missing-member lookup.
	/// </summary>
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("IsTrue", IsTrue),
		new LuaMethod("IsFalse", IsFalse),
		new LuaMethod("AreApproximatelyEqual", AreApproximatelyEqual),
		new LuaMethod("AreNotApproximatelyEqual", AreNotApproximatelyEqual),
		new LuaMethod("AreEqual", AreEqual),
		new LuaMethod("AreNotEqual", AreNotEqual),
		new LuaMethod("IsNull", IsNull),
		new LuaMethod("IsNotNull", IsNotNull),
		new LuaMethod("New", _CreateAssert),
		new LuaMethod("GetClassType", GetClassType),
	};
	/// <summary>
	/// raiseExceptions has both a getter and a setter, so scripts can read and assign it as a plain
	/// field.
	/// </summary>
	private static LuaField[] fields = new LuaField[]
	{
		new LuaField("raiseExceptions", get_raiseExceptions, set_raiseExceptions),
	};
	/// <summary>
	/// MonoPInvokeCallback marks each static callback as one that native Lua code calls through a
	/// LuaCSFunction delegate.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateAssert(IntPtr L)
	{
		// Assert has no instances to build, so this always raises; luaL_error does not return
		// normally, so the return below is not reached.
		LuaDLL.luaL_error(L, "Assert class does not have a constructor function");
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// Pushes the System.Type itself as the single result.
		LuaScriptMgr.Push(L, typeof(Assert));
		return 1;
	}
	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Assertions.Assert", typeof(Assert), regs, fields, null);
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_raiseExceptions(IntPtr L)
	{
		LuaScriptMgr.Push(L, Assert.raiseExceptions);
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_raiseExceptions(IntPtr L)
	{
		// A field setter finds the assigned value at stack slot 3, not slot 1.
		Assert.raiseExceptions = LuaScriptMgr.GetBoolean(L, 3);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsTrue(IntPtr L)
	{
		// The count of values on the stack is the argument count: one means the condition only,
		// two adds a message string, and any other count reaches the error.
		int count = LuaDLL.lua_gettop(L);
		bool arg0;
		if (count == 1)
		{
			arg0 = LuaScriptMgr.GetBoolean(L, 1);
			return 0;
		}
		else if (count == 2)
		{
			arg0 = LuaScriptMgr.GetBoolean(L, 1);
			string arg1 = LuaScriptMgr.GetLuaString(L, 2);
			return 0;
		}
		LuaDLL.luaL_error(L, "invalid arguments to method: Assert.IsTrue");
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsFalse(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		bool arg0;
		if (count == 1)
		{
			arg0 = LuaScriptMgr.GetBoolean(L, 1);
			return 0;
		}
		else if (count == 2)
		{
			arg0 = LuaScriptMgr.GetBoolean(L, 1);
			string arg1 = LuaScriptMgr.GetLuaString(L, 2);
			return 0;
		}
		LuaDLL.luaL_error(L, "invalid arguments to method: Assert.IsFalse");
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AreApproximatelyEqual(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		float arg0, arg1;
		float arg2;
		// Three arguments are ambiguous, so the third one's type decides: (1.0, 1.05, 0.1) passes
		// the float check and takes the tolerance branch, while (1.0, 1.05, "msg") takes the
		// message branch. A third argument of neither kind falls through to the error. Counts of
		// two and four are read without any type check.
		if (count == 2)
		{
			arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			arg1 = (float)LuaScriptMgr.GetNumber(L, 2);
			return 0;
		}
		else if (count == 3 && LuaScriptMgr.CheckTypes(L, 1, typeof(float), typeof(float), typeof(float)))
		{
			arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			arg1 = (float)LuaScriptMgr.GetNumber(L, 2);
			arg2 = (float)LuaScriptMgr.GetNumber(L, 3);
			return 0;
		}
		else if (count == 3 && LuaScriptMgr.CheckTypes(L, 1, typeof(float), typeof(float), typeof(string)))
		{
			arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			arg1 = (float)LuaScriptMgr.GetNumber(L, 2);
			string message = LuaScriptMgr.GetString(L, 3);
			return 0;
		}
		else if (count == 4)
		{
			arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			arg1 = (float)LuaScriptMgr.GetNumber(L, 2);
			arg2 = (float)LuaScriptMgr.GetNumber(L, 3);
			string arg3 = LuaScriptMgr.GetLuaString(L, 4);
			return 0;
		}
		LuaDLL.luaL_error(L, "invalid arguments to method: Assert.AreApproximatelyEqual");
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AreNotApproximatelyEqual(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		float arg0, arg1;
		float arg2;
		// Same count and type dispatch as AreApproximatelyEqual, with the same order of branches.
		if (count == 2)
		{
			arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			arg1 = (float)LuaScriptMgr.GetNumber(L, 2);
			return 0;
		}
		else if (count == 3 && LuaScriptMgr.CheckTypes(L, 1, typeof(float), typeof(float), typeof(float)))
		{
			arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			arg1 = (float)LuaScriptMgr.GetNumber(L, 2);
			arg2 = (float)LuaScriptMgr.GetNumber(L, 3);
			return 0;
		}
		else if (count == 3 && LuaScriptMgr.CheckTypes(L, 1, typeof(float), typeof(float), typeof(string)))
		{
			arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			arg1 = (float)LuaScriptMgr.GetNumber(L, 2);
			string message = LuaScriptMgr.GetString(L, 3);
			return 0;
		}
		else if (count == 4)
		{
			arg0 = (float)LuaScriptMgr.GetNumber(L, 1);
			arg1 = (float)LuaScriptMgr.GetNumber(L, 2);
			arg2 = (float)LuaScriptMgr.GetNumber(L, 3);
			string arg3 = LuaScriptMgr.GetLuaString(L, 4);
			return 0;
		}
		LuaDLL.luaL_error(L, "invalid arguments to method: Assert.AreNotApproximatelyEqual");
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AreEqual(IntPtr L)
	{
		// Only one form is bound: two Unity objects compared, plus a message, checked against a
		// count of three.
		LuaScriptMgr.CheckArgsCount(L, 3);
		Object arg0 = LuaScriptMgr.GetUnityObject<Object>(L, 1);
		Object arg1 = LuaScriptMgr.GetUnityObject<Object>(L, 2);
		string arg2 = LuaScriptMgr.GetLuaString(L, 3);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AreNotEqual(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 3);
		Object arg0 = LuaScriptMgr.GetUnityObject<Object>(L, 1);
		Object arg1 = LuaScriptMgr.GetUnityObject<Object>(L, 2);
		string arg2 = LuaScriptMgr.GetLuaString(L, 3);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsNull(IntPtr L)
	{
		// Single bound form: one Unity object plus a message, checked against a count of two.
		LuaScriptMgr.CheckArgsCount(L, 2);
		Object arg0 = LuaScriptMgr.GetUnityObject<Object>(L, 1);
		string arg1 = LuaScriptMgr.GetLuaString(L, 2);
		return 0;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int IsNotNull(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 2);
		Object arg0 = LuaScriptMgr.GetUnityObject<Object>(L, 1);
		string arg1 = LuaScriptMgr.GetLuaString(L, 2);
		return 0;
	}
}
