/*
 * The full-screen input block, a global control. While Block (or a guide's block) is on, its mask
 * takes every touch; a callback set with SetCallback runs when the mask is touched.
 * BlockLastPage puts the mask just under the current page, so only that page takes touches.
 */
using UnityEngine;
using GameCore;

public class Blocker : View
{
    static Blocker mInstance;

    GameObject mMask;
    UISprite mMaskSprite;
    bool mBlock;
    bool mGuideBlock;
    CallBack mCallback;

    public static Blocker Instance
    {
        get
        {
            if (mInstance == null)
            {
                Single<UIHandler>.Instance.ShowControl("Blocker", (GameObject go) => { mInstance = go.GetComponent<Blocker>(); });
            }
            return mInstance;
        }
    }

    public override bool isGlobal
    {
        get { return true; }
    }

    public bool Block
    {
        get { return mBlock; }
        set
        {
            mBlock = value;
            Refresh();
        }
    }

    void Awake()
    {
        mInstance = this;
        mMask = transform.Find("Mask").gameObject;
        mMaskSprite = mMask.GetComponent<UISprite>();
        UIEventListener.Get(mMask).onClick = OnMaskClick;
        Refresh();
    }

    void Refresh()
    {
        if (mMask != null) mMask.SetActive(mBlock || mGuideBlock);
    }

    public void BlockGuide(bool block)
    {
        mGuideBlock = block;
        Refresh();
    }

    public void BlockLastPage()
    {
        PageInfo info = Single<UIHandler>.Instance.GetCurrentPageInfo();
        if (info != null && info.view != null)
        {
            SetDepth(info.view.Depth - 1);
        }
        Block = true;
    }

    public void SetCallback(CallBack callback)
    {
        mCallback = callback;
    }

    public void SetMaskAlpha(float alpha)
    {
        mMaskSprite.alpha = alpha;
    }

    void OnMaskClick(GameObject go)
    {
        if (mCallback != null)
        {
            mCallback();
        }
    }
}
