/*
 * A left/right selector over a list of strings that shows the current entry and reports its index
 * through an optional callback.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;
using NetworkFrame;
using System.Collections.Generic;

public class MenuListUnit : MonoBehaviour
{
    List<string> infoList;
    public int curIndex;

    public UIButton leftBtn;
    public UIButton rightBtn;

    public UILabel curLabel;

    IntCallBack mCallBack;

    public void SetInfo(List<string> info, int index, IntCallBack cb = null)
    {
        // For an empty or null list, the label shows a placeholder text and both buttons are
        // disabled; the list, index and callback are left as they were.
        if (info == null || info.Count == 0)
        {
            curLabel.text = Localization.Get(4282);
            Utility.SetBtnState(leftBtn, false);
            Utility.SetBtnState(rightBtn, false);
        }
        else
        {
            infoList = info;
            curIndex = index;
            mCallBack = cb;
            Refresh();
        }
    }

    public void SetIndex(int index)
    {
        curIndex = index;
        Refresh();
    }

    /// <summary>
    /// Refresh runs the callback every time it redraws, including on SetInfo and SetIndex.
    /// </summary>
    public void Refresh()
    {
        curLabel.text = infoList[curIndex];
        if (mCallBack != null)
            mCallBack(curIndex);

        // Buttons map onto the index as OnLeft moves forward and OnRight moves back. At the last
        // entry only the right button can show, and only if there is an earlier entry. At 0 only
        // the left one shows.
        if (curIndex >= infoList.Count - 1)
        {          
            leftBtn.gameObject.SetActive(false);
            rightBtn.gameObject.SetActive(curIndex > 0);
        }
        else if (curIndex <= 0)
        {
            leftBtn.gameObject.SetActive(true);
            rightBtn.gameObject.SetActive(false);
        }
        else
        {
            leftBtn.gameObject.SetActive(true);
            rightBtn.gameObject.SetActive(true);
        }
    }

    public void OnLeft()
    {
        if (curIndex >= infoList.Count - 1)
            return;
        curIndex++;
        Refresh();
    }

    public void OnRight()
    {
        if (curIndex <= 0)
            return;
        curIndex--;
        Refresh();
    }
}
