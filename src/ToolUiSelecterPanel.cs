/*
 * Builds a pooled grid of buttons, one per string, with optional group tabs that each reveal a
 * contiguous range of those buttons. SetInfo reuses objects it has already instantiated, creates
 * new ones only when a list outgrows the pool, and hides the leftovers. It then binds each click
 * to SelectB or GroupB with the item's index through NGUI's EventDelegate. When groups are given,
 * the first group is selected and RefreshGroup shows only the buttons in its range before
 * repositioning the grid. Picks are sent to the select delegate, and the panel deactivates itself
 * afterwards if auto-close was requested.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One group tab: tip is its caption, and bindex and eindex are the first and last element indices
/// it shows, both inclusive; bindex 2 and eindex 4 show buttons 2, 3 and 4.
/// </summary>
public class TuspInfo
{
	public string tip;
	public int bindex;
	public int eindex;
}

public class ToolUiSelecterPanel:MonoBehaviour
{
	public UIGrid m_grid;
	public Transform m_unit_root;
	public Transform m_group_root;
	public GameObject m_unit_pref;
	public GameObject m_group_pref;
	private List<string> m_element_list;
	private List<GameObject> m_go_list = new List<GameObject>();
	private List<GameObject> m_group_go_list = new List<GameObject>();
	private SelectDel m_del;
	private bool m_auto_close;
	private List<TuspInfo> m_group_list;
	private int m_current_group_index;
	private TuspInfo m_current_group;
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	public void SetInfo(List<string> _list,SelectDel _del,bool _auto_close,int _index,List<TuspInfo> _group_list = null)
	{
		m_current_group_index = 0;
		m_current_group = null;
		m_element_list = _list;
		m_group_list = _group_list;
		if(m_group_list != null)
		{
			for(int i=0;i<m_group_list.Count;i++)
			{
				UIButton _label_switch = null;
				// The pool grows only when slot i has no object yet; with 3 pooled tabs and 5
				// groups, tabs 3 and 4 are created here.
				if(m_group_go_list.Count<i+1)
				{
					GameObject _go = GameObject.Instantiate(m_group_pref)as GameObject;
					_go.transform.parent = m_group_root;
					_go.transform.localScale = Vector3.one;
					_label_switch = _go.GetComponent<UIButton>();
					m_group_go_list.Add(_go);
					// Tabs sit 62 units apart horizontally, and only newly created tabs are
					// positioned; reused tabs keep their earlier position.
					m_group_go_list[i].transform.localPosition = new Vector3((i)*62,0,0);
				}
				else
				{
					m_group_go_list[i].SetActive(true);
					_label_switch = m_group_go_list[i].GetComponent<UIButton>();
				}
				if(_label_switch != null)
				{
					_label_switch.GetComponentInChildren<UILabel>().text = m_group_list[i].tip;
					EventDelegate _delegate = new EventDelegate(this,"GroupB");
					// EventDelegate finds the target method by its name string and passes i as its
					// one parameter, so renaming GroupB or SelectB breaks the binding silently.
					_delegate.parameters[0] = new EventDelegate.Parameter(i);
					EventDelegate.Set(_label_switch.onClick,_delegate);
				}
			}
			if(m_group_go_list.Count>m_group_list.Count)
			{
				for(int i=m_group_list.Count;i<m_group_go_list.Count;i++)
				{
					m_group_go_list[i].SetActive(false);
				}
			}
			// Selection always restarts at the first group, so a non-null group list needs at
			// least one entry.
			m_current_group = m_group_list[m_current_group_index];
		}
		else
		{
			// Without groups every tab is hidden and all element buttons stay visible.
			for(int i=0;i<m_group_go_list.Count;i++)
			{
				m_group_go_list[i].SetActive(false);
			}
		}
		
		for(int i=0;i<m_element_list.Count;i++)
		{
			UIButton _label_switch = null;
			if(m_go_list.Count<i+1)
			{
				GameObject _go = GameObject.Instantiate(m_unit_pref)as GameObject;
				_go.transform.parent = m_unit_root;
				_go.transform.localScale = Vector3.one;
				_label_switch = _go.GetComponent<UIButton>();
				m_go_list.Add(_go);
			}
			else
			{
				m_go_list[i].SetActive(true);
				_label_switch = m_go_list[i].GetComponent<UIButton>();
			}
			// The unit prefab must carry a UIButton with a UILabel child, because neither lookup
			// is checked here.
			_label_switch.GetComponentInChildren<UILabel>().text = m_element_list[i];
			EventDelegate _delegate = new EventDelegate(this,"SelectB");
			_delegate.parameters[0] = new EventDelegate.Parameter(i);
			EventDelegate.Set(_label_switch.onClick,_delegate);
		}
		if(m_go_list.Count>m_element_list.Count)
		{
			for(int i=m_element_list.Count;i<m_go_list.Count;i++)
			{
				m_go_list[i].SetActive(false);
			}
		}
		m_del = _del;
		m_auto_close = _auto_close;
		// The range filter runs last, so it overrides the activation done in the element loop
		// above.
		RefreshGroup();
	}
	
	/// <summary>
	/// Hides every pooled button, then shows the current group's bindex through eindex, so eindex
	/// must be below the pool size. The grid is then enabled and repositioned so it lays out the
	/// changed set of buttons.
	/// </summary>
	private void RefreshGroup()
	{
		if(m_current_group != null)
		{
			for(int i=0;i<m_go_list.Count;i++)
			{
				m_go_list[i].SetActive(false);
			}
			for(int i=m_current_group.bindex;i<=m_current_group.eindex;i++)
			{
				m_go_list[i].SetActive(true);
			}
		}
		m_grid.enabled = true;
		m_grid.Reposition();
	}
	
	/// <summary>
	/// Without a delegate a click does nothing, and the panel also stays open even when auto-close
	/// is set.
	/// </summary>
	private void SelectB(int i)
	{
		if(m_del != null)
		{
			m_del(i);
			if(m_auto_close)
			{
				Close();
			}
		}
	}
	
	/// <summary>
	/// Switching tabs only changes which range is visible; the select delegate is not called.
	/// </summary>
	private void GroupB(int i)
	{
		m_current_group_index = i;
		m_current_group = m_group_list[m_current_group_index];
		RefreshGroup();
	}
	
	public void Close()
	{
		gameObject.SetActive(false);
	}
}
