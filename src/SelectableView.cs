/*
 * Base list node for selectable items. Awake binds components and hooks the click delegate, and a
 * click sends the node's data as a NodeSelect event, which each SelectableContainer receives and
 * filters. SetDepth shifts every child widget's depth by the same amount.
 */
using UnityEngine;
using GameCore;

public class SelectableView : UIPoolListNode, GameCore.IUnit
{
    public SelectableContainer Selector;

    public SelectableModel SelectableModel
    {
        get
        {
            return m_data as SelectableModel;
        }
    }

    public virtual void Awake()
    {
        m_initialized = UIComponentAttribute.InitComponents(this.gameObject, this);
        EventDelegate.Add(m_onClick, NodeSelect);
    }

    /// <summary> 选择事件  </summary>
    protected void NodeSelect()
    {
        var source = s_current as SelectableView;
        EventManager.Instance.SendEvent<object>("NodeSelect", source.m_data);
    }

    /// <summary>   调整所有子节点的Depth   </summary>
    /// <param name="depth">要调整的值</param>
    public void SetDepth(int depth)
    {
        var widgets = gameObject.GetComponentsInChildren<UIWidget>();
        for (int i = 0, imax = widgets.Length; i < imax; i++)
        {
            // Depths are offset, not replaced: a widget at depth 3 given 10 ends at 13.
            widgets[i].depth = widgets[i].depth + depth;
        }
    }
}
