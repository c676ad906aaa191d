/*
 * A scrolling list that draws one entry per item of a data list. The entry template is the first
 * child carrying a UIPoolListNode; Initialize clones it as often as the data needs (reusing the
 * clones it already has), hands each clone its item and lays them out through the grid or table
 * they sit in. The scroll option decides where the list stands afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPoolList : MonoBehaviour
{
    public enum E_ScrollOption
    {
        None,
        Reset,
        ResetToZero,
        ResetToTail,
        KeepCurrentPosition,
        KeepView,
        DontResetPosition,
        Invariant,
        Vertical,
        AddListValue,
        SetListValue,
    }

    public List<UIPoolListNode> m_dynamicNodes = new List<UIPoolListNode>();
    List<UIPoolListNode> m_freeNodes = new List<UIPoolListNode>();
    UIPoolListNode m_template;
    IList m_data;
    int m_firstVisible;

    public UIScrollView CachedScrollView
    {
        get { return GetComponent<UIScrollView>(); }
    }

    public bool isScrollFirst
    {
        get { return m_firstVisible <= 0; }
    }

    public bool isScrollLast
    {
        get { return m_data == null || m_firstVisible >= m_data.Count - 1; }
    }

    UIPoolListNode Template
    {
        get
        {
            if (m_template == null)
            {
                foreach (UIPoolListNode node in GetComponentsInChildren<UIPoolListNode>(true))
                {
                    if (!m_dynamicNodes.Contains(node) && !m_freeNodes.Contains(node))
                    {
                        m_template = node;
                        break;
                    }
                }
            }
            return m_template;
        }
    }

    public void Initialize(IList data, E_ScrollOption option = E_ScrollOption.ResetToZero)
    {
        m_data = data;
        UIPoolListNode template = Template;
        int count = data == null ? 0 : data.Count;
        while (m_dynamicNodes.Count > count)
        {
            UIPoolListNode last = m_dynamicNodes[m_dynamicNodes.Count - 1];
            m_dynamicNodes.RemoveAt(m_dynamicNodes.Count - 1);
            last.gameObject.SetActive(false);
            m_freeNodes.Add(last);
        }
        for (int i = 0; i < count; i++)
        {
            if (i >= m_dynamicNodes.Count)
            {
                UIPoolListNode node;
                if (m_freeNodes.Count > 0)
                {
                    node = m_freeNodes[m_freeNodes.Count - 1];
                    m_freeNodes.RemoveAt(m_freeNodes.Count - 1);
                }
                else
                {
                    GameObject go = Instantiate(template.gameObject, template.transform.parent);
                    go.transform.localScale = template.transform.localScale;
                    node = go.GetComponent<UIPoolListNode>();
                }
                node.name = template.name + i;
                m_dynamicNodes.Add(node);
            }
            m_dynamicNodes[i].gameObject.SetActive(true);
            m_dynamicNodes[i].Initialize(data[i]);
        }
        Reposition();
        switch (option)
        {
            case E_ScrollOption.Reset:
            case E_ScrollOption.ResetToZero:
                m_firstVisible = 0;
                break;
            case E_ScrollOption.ResetToTail:
                m_firstVisible = Mathf.Max(0, count - 1);
                break;
            default:
                m_firstVisible = Mathf.Clamp(m_firstVisible, 0, Mathf.Max(0, count - 1));
                break;
        }
    }

    /// <summary>
    /// Draws every entry again from its item.
    /// </summary>
    public void Refresh()
    {
        foreach (UIPoolListNode node in m_dynamicNodes)
        {
            node.Refresh();
        }
    }

    /// <summary>
    /// Scrolls the list so that the entry at index comes first.
    /// </summary>
    public void AimItem(int index)
    {
        m_firstVisible = Mathf.Clamp(index, 0, m_data == null ? 0 : Mathf.Max(0, m_data.Count - 1));
    }

    public int GetFirstVisibleIndex()
    {
        return m_firstVisible;
    }

    void Reposition()
    {
        if (Template == null) return;
        Transform parent = Template.transform.parent;
        UIGrid grid = parent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
            return;
        }
        UITable table = parent.GetComponent<UITable>();
        if (table != null)
        {
            table.Reposition();
        }
    }
}
