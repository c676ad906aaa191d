/*
 * Runs a script function as a GameCore.StringCallBack, passing the message string through the
 * LuaDelegate base call; exceptions from the script are logged, not rethrown.
 */
using System;
using LuaInterface;

internal class VoidStringCallbackEventArgsHandler : LuaDelegate
{
    public VoidStringCallbackEventArgsHandler()
        : base()
    {
    }

    void CallFunction(string msg)
    {
        var inArgs = new object[] { msg };
        var args = new object[] { msg };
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
