/*
 * Shows a confirm dialog with a toggle that suppresses it for the rest of the server day: the
 * toggle stores today's server day index in PlayerPrefs under the given key, and Check calls the
 * callback straight away while that value matches today.
 */
using System;
using GameCore;
using UnityEngine;

public class UserCheckControl : View
{
    public UILabel Title;
    public UILabel Content;
    public UISprite selectSprite;
    private CallBack mCallBack;
    private string mKey;

    public void SetInfo(string msg, string key, CallBack cb)
    {
        mCallBack = cb;
        Content.text = msg;
        mKey = key;
        Title.text = Localization.Get("DialogDefaultTitle");
        RefreshView();
    }

    public static void Check(string msg, string key, CallBack cb)
    {
        if (Applied(key))
        {
            cb();
        }
        else
        {
            Single<UIHandler>.Instance.ShowControl("UserCheckControl", delegate(GameObject go)
            {
                go.GetComponent<UserCheckControl>().SetInfo(msg, key, cb);
            });
        }
    }

    private void RefreshView()
    {
        selectSprite.enabled = Applied(mKey);
    }

    public void OnConfirm()
    {
        if (mCallBack != null)
        {
            mCallBack();
        }
        Single<UIHandler>.Instance.HideControl("UserCheckControl");
    }

    public void OnDisable()
    {
        HosDiskSaver.GetSingle().Save(true);
    }

    /// <summary>
    /// Closing clears the toggle and hides the control without running the callback.
    /// </summary>
    public void OnClose()
    {
        PlayerPrefs.SetInt(mKey, 0);
        Single<UIHandler>.Instance.HideControl("UserCheckControl");
    }

    private static bool Applied(string key)
    {
        // A value saved on an earlier day no longer matches, so the dialog shows again the next
        // day.
        return PlayerPrefs.GetInt(key, 0) == Single<ServerTime>.Instance.GetDayIndex(ServerTime.Now, false);
    }

    public void OnApply()
    {
        // Flips the toggle between today's day index and 0, then redraws the check sprite.
        if (Applied(mKey))
        {
            PlayerPrefs.SetInt(mKey, 0);
        }
        else
        {
            PlayerPrefs.SetInt(mKey, Single<ServerTime>.Instance.GetDayIndex(ServerTime.Now, false));
        }
        RefreshView();
    }
}
