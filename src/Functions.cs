/*
 * Device-level helpers for the login flow: quitting the game after scheduling local notifications,
 * and checking microphone permission in a different way per platform.
 */
using GameCore;
using NetworkFrame;
using UnityEngine;

public static class Functions
{
    public static void ForceQuitGame()
    {
        // Notifications are scheduled before the process exits so they can still fire later.
        HOSLocalNotificationTaskManager.Instance.GenNotificationAndSchedule();
        Application.Quit();
    }

    /// <summary>
    /// 是否有录音权限
    /// </summary>
    /// <returns></returns>
    public static bool IsVoicePermission()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.OSXEditor:
                // Editors and iOS use Unity's own microphone authorization check.
                return Application.HasUserAuthorization(UserAuthorization.Microphone);
            case RuntimePlatform.Android:
                {
                    // On Android a native static method is called first, and its result is then
                    // read back from a static field of the same class.
                    JavaProxyHelper.CallStatic("solroria.game.hos.HosUtility", "isVoicePermission");
                    return JavaProxyHelper.GetStaticFeild<bool>("solroria.game.hos.HosUtility", "isVoicePermissionReturn");
                }
            default:
                // Other platforms are treated as already having permission.
                return true;
        }
    }
}
