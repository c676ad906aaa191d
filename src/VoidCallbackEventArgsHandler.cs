/*
 * Serves GameCore.TimerCallback and System.Action, as LuaEngine registers them: CallFunction
 * invokes the script function with no arguments and logs, rather than rethrows, any exception.
 */
using System;
using LuaInterface;

internal class VoidCallbackEventArgsHandler : LuaDelegate
{
    public VoidCallbackEventArgsHandler()
        : base()
    {
    }

    void CallFunction()
    {
        var inArgs = new object[] { };
        var args = new object[] { };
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
