/*
 * Exposes FloatComparer to Lua. Scripts build comparers through New, read the epsilon constant and
 * the default comparer as read-only fields, and call both the instance comparisons and the static
 * tolerance checks. Every Lua number is cast to Single before it reaches the comparer, so all
 * values are checked at single precision.
 */
using System;
using LuaInterface;
using UnityEngine.Assertions.Comparers;

public class FloatComparerWrap
{
	public static LuaMethod[] regs = new LuaMethod[]
	{
		new LuaMethod("Equals", Equals),
		new LuaMethod("GetHashCode", GetHashCode),
		new LuaMethod("AreEqual", AreEqual),
		new LuaMethod("AreEqualRelative", AreEqualRelative),
		new LuaMethod("New", _CreateFloatComparer),
		new LuaMethod("GetClassType", GetClassType),
	};

	/// <summary>
	/// The setters are null, so scripts can read both fields but not assign them.
	/// </summary>
	static LuaField[] fields = new LuaField[]
	{
		new LuaField("kEpsilon", get_kEpsilon, null),
		new LuaField("s_ComparerWithDefaultTolerance", get_s_ComparerWithDefaultTolerance, null),
	};

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateFloatComparer(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// The overload is chosen only by argument count: none uses the parameterless constructor,
		// one passes a float, and two pass a float and a bool. Any other count falls through to
		// the error below.
		if (count == 0)
		{
			FloatComparer obj = new FloatComparer();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else if (count == 1)
		{
			System.Single arg0 = (System.Single)LuaScriptMgr.GetNumber(L, 1);
			FloatComparer obj = new FloatComparer(arg0);
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else if (count == 2)
		{
			System.Single arg0 = (System.Single)LuaScriptMgr.GetNumber(L, 1);
			System.Boolean arg1 = LuaScriptMgr.GetBoolean(L, 2);
			FloatComparer obj = new FloatComparer(arg0, arg1);
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}

		LuaDLL.luaL_error(L, "invalid arguments to method: FloatComparer.New");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, typeof(FloatComparer));
		return 1;
	}

	public static void Register(IntPtr L)
	{
		LuaScriptMgr.RegisterLib(L, "UnityEngine.Assertions.Comparers.FloatComparer", typeof(FloatComparer), regs, fields, typeof(System.Object));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_kEpsilon(IntPtr L)
	{
		LuaScriptMgr.Push(L, FloatComparer.kEpsilon);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_s_ComparerWithDefaultTolerance(IntPtr L)
	{
		// PushObject hands scripts the static comparer as an object, so they can call Equals and
		// GetHashCode on it like on one made with New.
		LuaScriptMgr.PushObject(L, FloatComparer.s_ComparerWithDefaultTolerance);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Equals(IntPtr L)
	{
		// Three slots are needed because the comparer itself comes first, as in comparer:Equals(a,
		// b), followed by the two values.
		LuaScriptMgr.CheckArgsCount(L, 3);
		FloatComparer obj = LuaScriptMgr.GetVarObject(L, 1) as FloatComparer;
		System.Single arg0 = (System.Single)LuaScriptMgr.GetNumber(L, 2);
		System.Single arg1 = (System.Single)LuaScriptMgr.GetNumber(L, 3);
		System.Boolean o = obj.Equals(arg0, arg1);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetHashCode(IntPtr L)
	{
		// Two slots are needed: the comparer and the number to hash.
		LuaScriptMgr.CheckArgsCount(L, 2);
		FloatComparer obj = LuaScriptMgr.GetNetObject<FloatComparer>(L, 1);
		System.Single arg0 = (System.Single)LuaScriptMgr.GetNumber(L, 2);
		System.Int32 o = obj.GetHashCode(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AreEqual(IntPtr L)
	{
		// This is a static check with no comparer instance. Slots one and two hold the values, and
		// slot three is passed as the tolerance.
		LuaScriptMgr.CheckArgsCount(L, 3);
		System.Single arg0 = (System.Single)LuaScriptMgr.GetNumber(L, 1);
		System.Single arg1 = (System.Single)LuaScriptMgr.GetNumber(L, 2);
		System.Single arg2 = (System.Single)LuaScriptMgr.GetNumber(L, 3);
		System.Boolean o = FloatComparer.AreEqual(arg0, arg1, arg2);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AreEqualRelative(IntPtr L)
	{
		// The argument layout is the same as in AreEqual, but the third number goes to the
		// relative variant.
		LuaScriptMgr.CheckArgsCount(L, 3);
		System.Single arg0 = (System.Single)LuaScriptMgr.GetNumber(L, 1);
		System.Single arg1 = (System.Single)LuaScriptMgr.GetNumber(L, 2);
		System.Single arg2 = (System.Single)LuaScriptMgr.GetNumber(L, 3);
		System.Boolean o = FloatComparer.AreEqualRelative(arg0, arg1, arg2);
		LuaScriptMgr.Push(L, o);
		return 1;
	}
}
