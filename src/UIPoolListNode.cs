/*
 * One entry of a UIPoolList. Initialize binds its parts once, hands it its data (m_data) and draws it through Refresh;
 * a click sets s_current to the entry and runs m_onClick (each through the hot-fix point).
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class UIPoolListNode : View
{
    public static UIPoolListNode s_current;

    public object m_data;
    public List<EventDelegate> m_onClick = new List<EventDelegate>();
    protected bool m_initialized = false;

    public virtual void Initialize(object data)
    {
        // A node handed its data before its first Awake (an inactive copy) binds its parts here.
        if (!m_initialized)
        {
            m_initialized = UIComponentAttribute.InitComponents(gameObject, this);
        }
        m_data = data;
        Refresh();
    }

    public virtual void Refresh()
    {
    }

    protected virtual void OnClick()
    {
        s_current = this;
        foreach (EventDelegate del in m_onClick.ToArray())
        {
            if (!Single<HotfixManager>.Instance.TryDoHotfix(HotfixPoint.ButtonMessage, HotfixManager.GetButtonHotfixArugument(name, del), (System.Action<UIPoolListNode>)(n => del.Execute()), this))
            {
                del.Execute();
            }
        }
    }
}
