/*
 * Calls a script function with the tween as its only argument; like the GameObject and string
 * handlers, inArgs carries that argument. Exceptions are logged, not rethrown.
 */
using LuaInterface;

internal class VoidUITweenerCallbackEventArgsHandler : LuaDelegate
{
    public VoidUITweenerCallbackEventArgsHandler()
        : base()
    {
    }

    void CallFunction(UITweener tween)
    {
        var inArgs = new object[] { tween };
        var args = new object[] { tween };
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
