/*
 * Serves both NetworkFrame.NetworkCallback and NetworkErrorCallback, as LuaEngine registers them:
 * CallFunction forwards the id and object to the script function and logs any script exception
 * instead of throwing.
 */
using System;
using LuaInterface;
using Object = UnityEngine.Object;

internal class VoidUIntObjectCallbackEventArgsHandler : LuaDelegate
{
    public VoidUIntObjectCallbackEventArgsHandler()
        : base()
    {
    }

    void CallFunction(uint id, object obj)
    {
        var inArgs = new object[] { id, obj };
        var args = new object[] { id, obj };
        var outArgs = new int[] { };
        try
        {
            this.CallFunction(args, inArgs, outArgs);
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
        }
    }
}
