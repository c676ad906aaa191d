/*
 * Stores a command's name, its method and the type that provides it.
 */
using System;
using System.Reflection;

public class CommandInfo
{
    public string name;
    public MethodInfo methodInfo;
    public Type providerType;
}
