/*
 * The bar with the back button that pages put at their foot. The button goes back a page unless
 * the page sets its own action with SetBack; ResetCallBack restores going back.
 */
using UnityEngine;
using GameCore;

public class Menubar : View
{
    public enum style
    {
        NORMAL = 1,
        UNION = 2,
    }

    CallBack mBack;

    void Awake()
    {
        UIButton button = transform.Find("BackButton").GetComponent<UIButton>();
        EventDelegate.Set(button.onClick, OnBack);
    }

    public void SetBack(CallBack back)
    {
        mBack = back;
    }

    public void ResetCallBack()
    {
        mBack = null;
    }

    void OnBack()
    {
        if (mBack != null)
        {
            mBack();
        }
        else
        {
            Single<UIHandler>.Instance.ShowLastPage();
        }
    }
}
