/*
 * Holds a uLua function only if the given object is a LuaInterface.LuaFunction; otherwise it keeps
 * null and both Call overloads return null instead of throwing, so calling an unknown script
 * function does nothing.
 */
using LuaInterfaceWrapper;

public class ULuaFunction : ILuaFunction
{
    private LuaInterface.LuaFunction mLuaFunction;

    public ULuaFunction(object luaFunction)
    {
        if (luaFunction is LuaInterface.LuaFunction)
        {
            this.mLuaFunction = luaFunction as LuaInterface.LuaFunction;
        }
        else
        {
            mLuaFunction = null;
        }
    }

    public object[] Call()
    {
        if (mLuaFunction != null)
        {
            return mLuaFunction.Call();
        }
        return null;
    }

    public object[] Call(params object[] args)
    {
        if (mLuaFunction != null)
        {
            return mLuaFunction.Call(args);
        }
        return null;
    }
}
