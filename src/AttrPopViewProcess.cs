/*
 * Runs one attribute pop-up as a Process. Start loads the AttrPopView prefab asynchronously, sets
 * its effect and value, and attaches it under the given parent. The process finishes once its
 * elapsed time passes the view's NextMsgTime. End then removes the head of
 * AmbitPage.AttrPopViewQueue and adds the next queued process to ProcessManager, which chains the
 * queue one after another.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;

/// <summary>
/// 属性显示反馈
/// </summary>
public class AttrPopViewProcess : Process
{
    /// <summary>
    /// 对话框显示父
    /// </summary>
    private Transform mParent;
    private AttrPopView mView;
    private string mEffect = string.Empty;
    private string mValue = string.Empty;

    public AttrPopViewProcess(string effect, string value, Transform parent)
    {
        mEffect = effect;
        mValue = value;
        mParent = parent;
    }

    public override void Start()
    {
        base.Start();
        Single<ResourceHandler>.Instance.LoadRes("Prefabs/CustomUI/AttrPopView", delegate(Object prefab)
            {
                GameObject uiInstance = Single<UIHandler>.Instance.Instantiate(prefab, Single<UIHandler>.Instance.MainPanel);
                uiInstance.GetComponent<View>().SetDepth(1000);
                mView = uiInstance.GetComponent<AttrPopView>();
                mView.SetInfo(mEffect, mValue);
                mView.transform.parent = mParent;
                mView.transform.localPosition = Vector3.zero;
                mView.transform.localScale = Vector3.one;
            }, true);

    }

    public override bool IsFinished()
    {
        // mView is assigned only in the load callback, so this check relies on that callback
        // having run first.
        return mElapsed > mView.NextMsgTime;
    }

    public override void End()
    {
        base.End();
        // The next process is only peeked, not removed, so it stays at the head until its own End
        // removes it.
        if (AmbitPage.AttrPopViewQueue.Count > 0)
        {
            AmbitPage.AttrPopViewQueue.Dequeue();
        }

        if (AmbitPage.AttrPopViewQueue.Count > 0)
        {
            Single<ProcessManager>.Instance.Add(AmbitPage.AttrPopViewQueue.Peek());
        }
    }

}
