/*
 * Pools spare objects in a static stack per type, which Return fills by an object's runtime type
 * and Get empties by the exact type asked for.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 对象池：Get 取出一个闲置对象(没有就新建)，Return 放回供下次使用。
/// </summary>
public static class ObjectPool
{
    static Dictionary<Type, Stack<object>> s_pool = new Dictionary<Type, Stack<object>>();

    public static T Get<T>() where T : new()
    {
        Stack<object> _stack;
        if (s_pool.TryGetValue(typeof(T), out _stack) && _stack.Count > 0)
            return (T)_stack.Pop();
        return new T();
    }

    public static void Return<T>(T _obj)
    {
        if (_obj == null)
            return;
        Stack<object> _stack;
        if (!s_pool.TryGetValue(_obj.GetType(), out _stack))
        {
            _stack = new Stack<object>();
            s_pool[_obj.GetType()] = _stack;
        }
        // Skipping an object already pooled (by Equals) keeps Get from handing one instance to two
        // callers.
        if (!_stack.Contains(_obj))
            _stack.Push(_obj);
    }
}
