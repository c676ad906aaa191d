/*
 * Keeps a static registry of every selecter so that focusing one unfocuses all the others;
 * destroyed entries are pruned before each use, because Unity makes destroyed objects compare
 * equal to null. Each ToolUiSelecter holds a list of strings and a current index and shows the
 * chosen entry on its label. Its left and right buttons, or the arrow keys while it has focus,
 * step the index and call the select delegate after each change. OnPanel hands the same list,
 * index and groups to a bound ToolUiSelecterPanel, and picks made there come back through
 * ClickDel. Init should run before SetInfo, because SetIndex reads the prefix that Init stores.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolUiMgr
{
	private static List<ToolUiSelecter> m_selecter_list = new List<ToolUiSelecter>();
	public static void PushSelecter(ToolUiSelecter _tus)
	{
		m_selecter_list.RemoveAll(s => s == null);
		m_selecter_list.Add(_tus);
	}
	public static void FocusSelecter(ToolUiSelecter _tus)
	{
		m_selecter_list.RemoveAll(s => s == null);
		for(int i=0;i<m_selecter_list.Count;i++)
		{
			if(m_selecter_list[i] != _tus)
			{
				m_selecter_list[i].Focus(false);
			}
		}
	}
}

public class ToolUiSelecter:MonoBehaviour
{
	public ToolUiSelecterPanel m_panel;
	
	private bool m_focus = false;
	private string m_tiper;
	public UILabel m_label;
	public UILabel[] m_label_list;
	private DetailOpenDel m_open_del;
	private List<string> m_element_list;
	private int m_index;
	private SelectDel m_del;
	private bool m_auto_close;
	private List<TuspInfo> m_tusp_list;
	private void Awake()
	{
		// Registering in Awake puts every selecter in the registry before any of them can take
		// focus.
		ToolUiMgr.PushSelecter(this);
	}
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Keys are read only while this selecter holds focus, so only the most recently focused
		// selecter reacts to the arrows.
		if(m_focus)
		{
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				if(m_index>0)
				{
					SetIndex(m_index-1);
					if(m_del != null)
					{
						m_del(m_index);
					}
				}
			}
			if(Input.GetKeyDown(KeyCode.RightArrow))
			{
				// The list must already have been supplied by SetInfo, because its Count is read
				// here without a null check.
				if(m_index<m_element_list.Count-1)
				{
					SetIndex(m_index+1);
					if(m_del != null)
					{
						m_del(m_index);
					}
				}
			}
		}
	}
	
	public void Init(string _tip = "",bool _can_null = false)
	{
		m_tiper = _tip;
	}
	
	public void SetInfo(List<string> _list,SelectDel _del,bool _auto_close,int _index,List<TuspInfo> _tusp_list = null)
	{
		m_element_list = _list;
		m_del = _del;
		m_auto_close = _auto_close;
		m_index = _index;
		SetIndex(m_index);
		// The step buttons are looked up by child name and hidden when the list has one entry or
		// none, since there is nothing to step to.
		gameObject.transform.Find("LeftButton").gameObject.SetActive(_list.Count > 1);
		gameObject.transform.Find("RightButton").gameObject.SetActive(_list.Count > 1);
		m_tusp_list = _tusp_list;
	}
	
	/// <summary>
	/// The index is stored even when the list is null or empty, but then the label is left
	/// unchanged. An index of -1 means no selection: the label shows the bare prefix, or keeps its
	/// old text if there is no prefix. For example, prefix "Type" with ["A","B"] and index 1 shows
	/// "Type:B".
	/// </summary>
	public void SetIndex(int _index)
	{
		m_index = _index;
		if(m_element_list == null)
			return;
		if(m_element_list.Count == 0)
			return;
		if(m_index == -1)
		{
			if(!string.IsNullOrEmpty(m_tiper))
			{
				m_label.text = m_tiper;
			}
		}
		else
		{
			if(string.IsNullOrEmpty(m_tiper))
			{
				m_label.text = m_element_list[m_index];
			}
			else
			{
				m_label.text = m_tiper+":"+m_element_list[m_index];
			}
		}
	}
	
	public void Bound(ToolUiSelecterPanel _panel)
	{
		m_panel = _panel;
	}
	
	public void OnPanel()
	{
		m_panel.gameObject.SetActive(true);
		// The panel receives ClickDel rather than m_del, so this label updates before the caller's
		// delegate runs.
		m_panel.SetInfo(m_element_list,ClickDel,m_auto_close,m_index,m_tusp_list);
		Focus(true);
	}
	
	public void LeftB()
	{
		Focus(true);
		if(m_index>0)
		{
			m_index--;
			SetIndex(m_index);
			if(m_del != null)
			{
				m_del(m_index);
			}
		}
	}
	
	public void RightB()
	{
		Focus(true);
		if(m_index<m_element_list.Count-1)
		{
			m_index++;
			SetIndex(m_index);
			if(m_del != null)
			{
				m_del(m_index);
			}
		}
	}
	
	/// <summary>
	/// Gaining focus turns every label in m_label_list red and unfocuses every other registered
	/// selecter; losing focus turns the labels black.
	/// </summary>
	public void Focus(bool _focus)
	{
		m_focus = _focus;
		if(_focus == true)
		{
			ToolUiMgr.FocusSelecter(this);
			
			foreach(UILabel _l in m_label_list)
			{
				_l.color = Color.red;
			}
		}
		else
		{
			foreach(UILabel _l in m_label_list)
			{
				_l.color = Color.black;
			}
		}
	}
	
	public int GetIndex()
	{
		return m_index;
	}
	
	/// <summary>
	/// Called by the panel with the clicked element's index, so the label and the caller stay in
	/// step with the panel's choice.
	/// </summary>
	private void ClickDel(int _index)
	{
		SetIndex(_index);
		if(m_del != null)
		{
			m_del(_index);
		}
	}
}
