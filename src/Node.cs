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

    public GameObject Go
    {
        get { return gameObject; }
    }

    public virtual void SetInfo(object data)
    {
    }
}
