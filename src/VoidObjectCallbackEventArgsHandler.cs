/*
 * Serves Process.OnFinished, as LuaEngine registers it: the single object reaches the script
 * function through inArgs, and exceptions are logged rather than thrown.
 */
using LuaInterface;

internal class VoidObjectCallbackEventArgsHandler : LuaDelegate
{
    public VoidObjectCallbackEventArgsHandler()
        : base()
    {
    }

    void CallFunction(object obj)
    {
        var inArgs = new object[] { obj };
        var args = new object[] { obj };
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
