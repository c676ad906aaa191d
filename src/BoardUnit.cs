/*
 * Shows a row of unlocked entries that fades open and closed. SetInfo builds or reuses one
 * ModeAccessNode per unlocked model, cloned from the hidden template, hides the nodes it does not
 * need and sizes the background. SwitchState plays the alpha tween forward or backward and flips
 * isOpen as soon as the tween starts. The shared finished handler runs the one-shot callback and
 * deactivates Root when a close ends. The global "SystemNewOpen" event unlocks matching models; it
 * is registered in Awake and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class BoardUnit : MonoBehaviour {

    public GameObject Root;
    public UISprite bg;
    ModeAccessNode mFoldMenuNode;
    public UIGrid mGrid;
    int count = 0;

    private bool isOpen = false;
    public GameObject mFoldMenuNodeObj;
    public TweenPosition tweenPosition;
    public TweenAlpha tweenAlpha;
    CallBack mCallBack;

    private List<ModeAccessModel> mModelList = new List<ModeAccessModel>();
    private List<ModeAccessNode> mFoldNodeViewList = new List<ModeAccessNode>();

    void Awake()
    {
        if (mFoldMenuNodeObj != null)
        {
            // The template stays hidden and is used only as the source for clones.
            mFoldMenuNodeObj.SetActive(false);
        }
        Single<EventManager>.Instance.AddListener<int>("SystemNewOpen", SystemNewOpen);
    }

    public bool IsShow
    {
        get { return isOpen; }
    }

    public void SystemNewOpen(int systemId)
    {
        for (int i = 0; i < mModelList.Count; i++)
        {
            if (systemId == mModelList[i].id)
            {
                // Only the stored model changes; the visible nodes show it after the next SetInfo
                // call.
                mModelList[i].IsLocked = false;
            }
        }
    }

    public void SetInfo(List<ModeAccessModel> modelList)
    {
        // Counted before any node is built, so the hiding loop and the background width both know
        // how many nodes are in use.
        int UnLockCount = 0;
        for (int i = 0; i < modelList.Count; i++)
        {
            if (!modelList[i].IsLocked)
            {
                UnLockCount++;
            }
        }
        mModelList = modelList;
        int currentIndex = 0;
        for (int i = 0; i < modelList.Count; i++)
        {
            if (!modelList[i].IsLocked)
            {
                if(mFoldNodeViewList.Count <= UnLockCount)
                {
                    mFoldNodeViewList.Add(Single<UIHandler>.Instance.Instantiate(mFoldMenuNodeObj,mFoldMenuNodeObj.transform.parent).GetComponent<ModeAccessNode>());
                }
                // currentIndex advances only for unlocked models, so node k shows the k-th
                // unlocked model. For example, models locked, open, open fill nodes 0 and 1.
                mFoldNodeViewList[currentIndex].Initialize(modelList[i]);
                mFoldNodeViewList[currentIndex].gameObject.SetActive(true);
                currentIndex++;
            }
        }

        for (int i = UnLockCount; i < mFoldNodeViewList.Count; i++)
        {
            mFoldNodeViewList[i].gameObject.SetActive(false);
        }

        // The width is 80 per unlocked entry, so 3 entries give 240.
        bg.width = 80*UnLockCount;
        // The grid is enabled and repositioned so it lays out only the nodes that are active now.
        mGrid.enabled = true;
        mGrid.Reposition();
    }

    void finished()
    {
        if(mCallBack != null)
        {
            mCallBack();
        }
        // Cleared after the call so a later tween end does not run it again.
        mCallBack = null;
        // isOpen was already flipped when the tween started, so false here means a close has just
        // ended and Root can be hidden.
        if (!isOpen)
        {
            Root.SetActive(false);
        }
        tweenPosition.onFinished.Clear();
    }

    public void Init()
    {
        tweenAlpha.ResetToOriginer();
        if (Root.activeSelf)
        {
            Root.SetActive(false);
        }
    }

    public void SwitchState(CallBack cb = null)
    {
        // The callback is replaced on every call, and a null argument clears any pending one.
        mCallBack = cb;
        if (isOpen)
        {
            PlayFoldAnim();
        }
        else
        {
            PlayUnfoldAnim();
        }
    }

    public void PlayFoldAnim()
    {
        // Root must be active for the tween to play, and Init or a previous close may have hidden
        // it.
        if (!Root.activeSelf)
        {
            Root.SetActive(true);
        }
        // Set replaces any earlier handler, so only one finished call is attached per tween.
        EventDelegate.Set(tweenAlpha.onFinished, finished);
        tweenAlpha.Play(false);
        isOpen = false;
    }

    public void PlayUnfoldAnim()
    {
        if (!Root.activeSelf)
        {
            Root.SetActive(true);
        }
        EventDelegate.Set(tweenAlpha.onFinished, finished);
        tweenAlpha.Play(true);
        isOpen = true;
    }

    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("SystemNewOpen", SystemNewOpen);
    }
}
