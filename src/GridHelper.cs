using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// Fills a grid with one copy of its template (the first child) for each entry: a list node gets
/// the entry as its data, a plain label its text (grey while locked). Copies not needed are hidden.
/// </summary>
public class GridHelper : MonoBehaviour
{
    public GameObject template;
    public bool locked;
    private List<GameObject> mItems = new List<GameObject>();
    private string[] mArrayData;

    public string[] ArrayData
    {
        get { return mArrayData; }
        set
        {
            mArrayData = value;
            Init(new List<string>(value));
        }
    }

    public void Init<T>(List<T> data)
    {
        if (template == null)
        {
            template = transform.GetChild(0).gameObject;
        }
        template.SetActive(false);
        // No list (the lucky wheel's prizes before the first stop) hides every copy.
        int count = data == null ? 0 : data.Count;
        for (int i = 0; i < count; i++)
        {
            if (i >= mItems.Count)
            {
                mItems.Add(Single<UIHandler>.Instance.Instantiate(template, transform));
            }
            GameObject item = mItems[i];
            item.SetActive(true);
            UIPoolListNode node = item.GetComponent<UIPoolListNode>();
            UILabel label = item.GetComponentInChildren<UILabel>();
            if (node != null)
            {
                node.Initialize(data[i]);
            }
            else if (label != null)
            {
                label.text = data[i].ToString();
                label.color = locked ? Color.gray : Color.white;
            }
        }
        for (int i = count; i < mItems.Count; i++)
        {
            mItems[i].SetActive(false);
        }
        UIGrid grid = GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }
}
