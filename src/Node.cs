/*
 * One entry of a ScrollViewHelper list: the helper sets NodeIndex and viewHelper and hands the
 * entry's data to SetInfo.
 */
using UnityEngine;
using GameCore;

public class Node : View
{
    public int NodeIndex;
    public ScrollViewHelper viewHelper;

    /// <summary>
    /// Whether this entry is the one the helper has selected.
    /// </summary>
    public bool Selected
    {
        get { return viewHelper != null && viewHelper.SelectIndex == NodeIndex; }
    }

    public virtual void SetInfo(object data)
    {
    }
}
