/*
 * Platform bridge for clipboard copies and native calls. On Android and iOS text goes to a native
 * HosUtility class; in the editors it goes through IMGUI's TextEditor. On other platforms nothing
 * happens.
 */
using UnityEngine;

public class HosUtil
{
    private static void NotifyNativeClass(string method, string arg)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                // Only Android and iOS are forwarded; calls on any other platform are dropped.
                CallAndroidSDKManager(method, arg);
                break;
            case RuntimePlatform.IPhonePlayer:
                CallIOSSDKManager(method, arg);
                break;
        }
    }

    private static void CallAndroidSDKManager(string method, object arg)
    {
        JavaProxyHelper.CallStatic("solroria.game.hos.HosUtility", method, arg);
    }

    private static void CallIOSSDKManager(string method, string arg)
    {
        OCProxyHelper.CallStatic("HosUtility", method, arg);
    }

    public static void CopyTextToClipboard(string text)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                NotifyNativeClass("copyTextToClipboard", text);
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                {
                    // The TextEditor is given the text and focus so that Copy puts its content on
                    // the system clipboard.
                    TextEditor textEditor = new TextEditor();
                    textEditor.content = new GUIContent(text);
                    textEditor.OnFocus();
                    textEditor.Copy();
                }
                break;
        }
    }
}
