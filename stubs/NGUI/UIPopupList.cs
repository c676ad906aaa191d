// Stand-in for NGUI's UIPopupList: a drop-down of items. A click opens it (onShow); setting
// value picks an item, runs onChange and closes it again (onClose).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onShow = new List<EventDelegate>();
    public List<EventDelegate> onClose = new List<EventDelegate>();
    [SerializeField] string mSelectedItem;
    bool mOpen;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem != value)
            {
                mSelectedItem = value;
                UIPopupList prev = current;
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = prev; }
            }
            if (mOpen)
            {
                mOpen = false;
                EventDelegate.Execute(onClose);
            }
        }
    }

    public void AddItem(string text)
    {
        items.Add(text);
    }

    void OnClick()
    {
        if (mOpen || items.Count == 0) return;
        mOpen = true;
        EventDelegate.Execute(onShow);
    }
}
