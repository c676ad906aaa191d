/*
 * Shows one popup message as a ProcessManager process. Start loads the popup prefab and shows the
 * message, and IsFinished waits until the elapsed time passes the view's NextMsgTime. End then
 * removes the head of UIHandler's PopViewQueue and adds the next queued entry, so queued popups
 * play one after another.
 */
using System;
using GameCore;
using ResourceLoad;
using UnityEngine;

public class PopViewProcess : Process
{
    private PopView mView;
    private string mMsg = string.Empty;

    public PopViewProcess(string msg)
    {
        mMsg = msg;
    }

    public override void Start()
    {
        base.Start();
        ResourceHandler.Instance.LoadRes("Prefabs/CustomUI/PopView",
            (prefab) =>
            {
                var source = UIHandler.Instance.Instantiate(prefab, UIHandler.Instance.MainPanel);
                source.GetComponent<View>().SetDepth(1000);
                mView = source.GetComponent<PopView>();
                mView.SetInfo(mMsg);
            },
        true);
    }

    public override bool IsFinished()
    {
        // mView is assigned only in the load callback, so this check needs that load to have
        // completed.
        return mElapsed > mView.NextMsgTime;
    }

    public override void End()
    {
        base.End();
        // The head is dequeued and the next entry only peeked, so each process stays at the head
        // until its own End.
        if (UIHandler.Instance.PopViewQueue.Count > 0)
        {
            UIHandler.Instance.PopViewQueue.Dequeue();
        }
        if (UIHandler.Instance.PopViewQueue.Count > 0)
        {
            Single<ProcessManager>.Instance.Add(UIHandler.Instance.PopViewQueue.Peek());
        }
    }
}
