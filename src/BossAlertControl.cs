/*
 * Shows a timed alert: ShowAlertMsg opens the BossAlertControl view on the effect layer, and its
 * callback sets the label text and starts two separate fade chains, one for the background sprite
 * and one for the message label. Each chain runs fade-in, then wait, then fade-out. The steps are
 * linked through NextProcess, so only the head of each chain is added to the ProcessManager.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using System;

public class BossAlertControl : View
{
    [UIComponent("Message", UIComponentAttribute.E_KeyType.Name)]
    private UILabel mMessage;

    [UIComponent("BgSprite", UIComponentAttribute.E_KeyType.Name)]
    private UISprite mBgSprite;

    /// <summary>
    /// The six processes are kept so that a later DoFade call can remove any chains still running
    /// from an earlier call before it builds new ones.
    /// </summary>
    private Process mBgFade;
    private Process mBgWait;
    private Process mBgFadeOut;
    private Process mMsgFade;
    private Process mMsgWait;
    private Process mMsgFadeOut;

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // Both widgets start fully transparent, so nothing shows until DoFade runs.
        mMessage.alpha = 0;
        mBgSprite.alpha = 0;
    }

    public void SetMessage(string msg)
    {
        mMessage.text = msg;
    }

    /// <summary>
    /// The background always runs a fixed 0.5 + 1.5 + 0.5 = 2.5 seconds. The message runs 1 +
    /// period + 1 seconds, so the default period of 1.5 gives 3.5 seconds and the text outlasts the
    /// background.
    /// </summary>
    public void DoFade(float period)
    {
        // 调整背景的淡入淡出
        Single<ProcessManager>.Instance.Remove(mBgFade);
        Single<ProcessManager>.Instance.Remove(mBgWait);
        Single<ProcessManager>.Instance.Remove(mBgFadeOut);
        mBgFade = new AlphaProcess(mBgSprite.gameObject, 0.5f, 1f);     // 0.5秒的淡入积累
        mBgWait = new WaitProcess(1.5f);        // 持续1.5秒
        mBgFade.NextProcess = mBgWait;
        mBgFadeOut = new AlphaProcess(mBgSprite.gameObject, 0.5f, 0, 1);    // 0.5秒的淡出效果
        mBgFade.NextProcess.NextProcess = mBgFadeOut;

        Single<ProcessManager>.Instance.Add(mBgFade);

        // 调整文字的淡入淡出
        Single<ProcessManager>.Instance.Remove(mMsgFade);
        Single<ProcessManager>.Instance.Remove(mMsgWait);
        Single<ProcessManager>.Instance.Remove(mMsgFadeOut);
        mMsgFade = new AlphaProcess(mMessage.gameObject, 1f, 1);     // 文字淡入
        mMsgWait = new WaitProcess(period);        // 持续period秒
        mMsgFade.NextProcess = mMsgWait;
        mMsgFadeOut = new AlphaProcess(mMessage.gameObject, 1.0f, 0, 1);    // 1.0秒淡出
        mMsgFade.NextProcess.NextProcess = mMsgFadeOut;

        Single<ProcessManager>.Instance.Add(mMsgFade);
    }

    public static void ShowAlertMsg(string msg, float period=1.5f)
    {
        Single<UIHandler>.Instance.ShowControl("BossAlertControl", UIHandler.Order.E_Effect, delegate(GameObject go)
        {
            BossAlertControl bac = go.GetComponent<BossAlertControl>();
            bac.SetMessage(msg);
            bac.DoFade(period);
        });
    }
}
