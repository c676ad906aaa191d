/*
 * Reflection checks: whether one type derives from another, and whether a type or method carries
 * an attribute T.
 */
using System;
using System.Reflection;

public static class ReflectionHelper
{
    public static bool IsSubClassOf(Type type, Type baseType)
    {
        // The walk starts at the base type, so a type never counts as its own subclass. Interfaces
        // are not checked.
        Type currentType = type.BaseType;
        while (currentType != null)
        {
            if (currentType.Equals(baseType))
                return true;
            currentType = currentType.BaseType;
        }

        return false;
    }

    public static bool HasAttribute<T>(Type type)
    {
        // Passing false means attributes inherited from base declarations are not counted.
        return type.GetCustomAttributes(typeof(T), false).Length != 0;
    }

    public static bool HasAttribute<T>(MethodInfo methodIndo)
    {
        return methodIndo.GetCustomAttributes(typeof(T), false).Length != 0;
    }
}
