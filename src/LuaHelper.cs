/*
 * Provides static helpers that Lua scripts can call to reach Unity objects and bind NGUI click
 * handlers.
 */
using LuaInterface;
using UnityEngine;

public static class LuaHelper
{
    /// <summary>
    /// 获取物体
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    public static GameObject GetGameObject(Transform trans)
    {
        return trans.gameObject;
    }

    public static string ToString(object obj)
    {
        return obj.ToString();
    }

    /// <summary>
    /// 绑定点击事件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="luafuc"></param>
    /// <returns></returns>
    public static UIEventListener OnClick(GameObject go, object luafuc)
    {
        UIEventListener l = UIEventListener.Get(go);
        // Assigning replaces any earlier onClick handler; the cast to LuaFunction is checked only
        // when a click happens.
        l.onClick = delegate(GameObject o)
        {
            LuaFunction fuc = (LuaFunction)luafuc;
            fuc.Call(new object[] { go });
        };
        return l;
    }
}
