/*
 * Runs a script function as a GameCore.GameObjectCallBack: CallFunction hands the GameObject to
 * the LuaDelegate base call and logs any exception instead of letting it reach the caller.
 */
using System;
using UnityEngine;
using LuaInterface;

internal class VoidGameObjectCallbackEventArgsHandler : LuaDelegate
{
    public VoidGameObjectCallbackEventArgsHandler()
        : base()
    {
    }

    void CallFunction(GameObject go)
    {
        var inArgs = new object[] { go };
        var args = new object[] { go };
        var outArgs = new int[] {	};
        try
        {
            this.CallFunction(args, inArgs, outArgs);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
        }
    }
}
