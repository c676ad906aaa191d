/*
 * Wraps event, network and dialog callbacks in coroutines that yield one frame at a time until the
 * callback sets a local flag, so a caller can simply yield on them. The event waits remove their
 * listener in a finally block, so the listener is also removed when the iterator is disposed
 * before the event arrives.
 */
using UnityEngine;
using System.Collections;
using NetworkFrame;
using GameCore;

public static class CoroutineHelper
{
    public static IEnumerator WaitEvent(string eventType)
    {
        bool got = false;

        System.Action listener = () => got = true;

        Single<EventManager>.Instance.AddListener(eventType, listener);

        try
        {
            while (got == false)
            {
                yield return null;
            }
        }
        finally
        {
            Single<EventManager>.Instance.RemoveListener(eventType, listener);
        }
    }

    public static IEnumerator WaitEvent<T>(string eventType, System.Action<T> onEvent)
    {
        bool got = false;

        System.Action<T> listener = (arg) => 
        { 
            got = true;
            onEvent(arg);
        };

        Single<EventManager>.Instance.AddListener(eventType, listener);

        try
        {
            while (got == false)
            {
                yield return null;
            }
        }
        finally
        {
            Single<EventManager>.Instance.RemoveListener(eventType, listener);
        }
    }

    /// <summary>
    /// Error handling is built in: any error ends the wait and shows a confirm-only dialog with the
    /// localized msg field of the error, read as a NetMsg. The success callback runs before the
    /// flag is set.
    /// </summary>
    public static IEnumerator Request(uint id, NetworkArgument arg, NetworkCallback cb)
    {
        bool got = false;

        NetworkCallback proxy = (msgId, msgObj) =>
        {
            cb(msgId, msgObj);
            got = true;
        };

        NetworkErrorCallback errorProxy = (msgId, error) =>
        {
            got = true;
            NetMsg msg = error as NetMsg;
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(msg.msg));
        };

        NetworkHandler.Instance.Request(id, arg, proxy, errorProxy);

        while (!got)
        {
            yield return null;
        }
    }


    /// <summary>
    /// Same as above but forwards errors to errorCb. Either outcome ends the coroutine, so callers
    /// must tell success from failure inside their callbacks.
    /// </summary>
    public static IEnumerator Request(uint id, NetworkArgument arg, NetworkCallback cb, NetworkErrorCallback errorCb)
    {
        bool got = false;

        NetworkCallback proxy = (msgId, msgObj) =>
        {
            cb(msgId, msgObj);
            got = true;
        };

        NetworkErrorCallback errorProxy = (msgId, error) =>
        {
            errorCb(msgId, error);
            got = true;
        };

        NetworkHandler.Instance.Request(id, arg, proxy, errorProxy);

        while (!got)
        {
            yield return null;
        }
    }
    /// <summary>
    /// Shows a dialog whose body is Localization.Get(localizeKey) and resumes after the dialog's
    /// callback, passing its string to result when given.
    /// </summary>
    public static IEnumerator Task_LocalizeDialog(DialogStyle style, string localizeKey, System.Action<string> result = null)
    {
        bool complete = false;
        Single<UIHandler>.Instance.ShowDialog(style, string.Empty, Localization.Get(localizeKey), (msg) =>
        {
            if (result != null)
            {
                result(msg);
            }

            complete = true;
        }, true, string.Empty);

        while (!complete)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Same as Task_LocalizeDialog but shows _msg as given.
    /// </summary>
    public static IEnumerator Task_Dialog(DialogStyle style, string _msg, System.Action<string> result = null)
    {
        bool complete = false;

        Single<UIHandler>.Instance.ShowDialog(style, string.Empty, _msg, (msg) =>
        {
            if (result != null)
            {
                result(msg);
            }

            complete = true;
        }, true, string.Empty);

        while (!complete)
        {
            yield return null;
        }
    }
}
