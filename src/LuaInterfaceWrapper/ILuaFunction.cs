/*
 * Declares calling a Lua function, with or without arguments, returning an object array.
 */
namespace LuaInterfaceWrapper
{
    public interface ILuaFunction
    {
        object[] Call();
        object[] Call(params object[] args);
    }
}
