/*
 * Registers every generated *Wrap class with a Lua state: each wrap's static Register(IntPtr)
 * installs its library, so scripts reach the wrapped engine classes by their full names.
 */
using System;
using System.Reflection;

public static class LuaBinder
{
    public static void Bind(IntPtr L)
    {
        foreach (Type type in typeof(LuaBinder).Assembly.GetTypes())
        {
            MethodInfo register = type.Name.EndsWith("Wrap") ? type.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(IntPtr) }, null) : null;
            if (register != null)
            {
                register.Invoke(null, new object[] { L });
            }
        }
    }
}
