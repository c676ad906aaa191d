/*
 * Sits on the root of a view and indexes the objects below it: by object name (the first object of
 * a name, searching breadth first) and by hierarchy path from the root ("Offset/Grid/Item"). The
 * index is built on the first lookup and again when a lookup misses, so objects added later are
 * found. The dicts of units created into this view are searched after its own objects.
 * m_panelList holds the view's panels in depth order.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIComponentDict : MonoBehaviour
{
    public List<UIPanel> m_panelList = new List<UIPanel>();

    Dictionary<string, Transform> mByName;
    Dictionary<string, Transform> mByPath;
    List<UIComponentDict> mChildren = new List<UIComponentDict>();

    void Awake()
    {
        Build();
    }

    void Build()
    {
        mByName = new Dictionary<string, Transform>();
        mByPath = new Dictionary<string, Transform>();
        Queue<KeyValuePair<string, Transform>> queue = new Queue<KeyValuePair<string, Transform>>();
        queue.Enqueue(new KeyValuePair<string, Transform>(string.Empty, transform));
        while (queue.Count > 0)
        {
            KeyValuePair<string, Transform> item = queue.Dequeue();
            Transform t = item.Value;
            if (!mByName.ContainsKey(t.name)) mByName[t.name] = t;
            if (!mByPath.ContainsKey(item.Key)) mByPath[item.Key] = t;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                queue.Enqueue(new KeyValuePair<string, Transform>(item.Key.Length == 0 ? c.name : item.Key + "/" + c.name, c));
            }
        }
        m_panelList.Clear();
        m_panelList.AddRange(GetComponentsInChildren<UIPanel>(true));
        m_panelList.Sort((a, b) => a.depth.CompareTo(b.depth));
    }

    Transform Find(string key, bool byName)
    {
        Transform t;
        // a name key that is a path ("Offset/Grid/Item") is found by its path
        byName = byName && key.IndexOf('/') < 0;
        if (mByName == null) Build();
        if ((byName ? mByName : mByPath).TryGetValue(key, out t) && t != null) return t;
        Build();
        if ((byName ? mByName : mByPath).TryGetValue(key, out t) && t != null) return t;
        foreach (UIComponentDict child in mChildren)
        {
            if (child == null) continue;
            t = byName ? child.GetTransByName(key) : child.GetTransByHierarchy(key);
            if (t != null) return t;
        }
        return null;
    }

    public Transform GetTransByName(string name)
    {
        return Find(name, true);
    }

    public Transform GetTransByHierarchy(string path)
    {
        return Find(path, false);
    }

    /// <summary>
    /// Lets lookups in this view reach the objects of a unit created into it.
    /// </summary>
    public void AddChild(UIComponentDict child)
    {
        if (child != null && child != this && !mChildren.Contains(child))
        {
            mChildren.Add(child);
        }
    }
}
