/*
 * Draws an immediate-mode GUI picker over a list of strings. While closed, OnGUI draws a button
 * showing the prefix and the current entry, plus "<" and ">" steppers, and when nulls are allowed
 * a clear button and a copy-to-clipboard button; clicking the main button opens the picker. While
 * open, it draws the whole list as a grid of fixed-size buttons from the screen's top-left and
 * reports a pick through the select delegate. Update closes the grid when the left mouse button is
 * held outside its area. SetInfo must run before OnGUI, because it sizes that area.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiListSelecter
{
	public delegate void DetailOpenDel(bool _open);
	public delegate void SelectDel(int _index);
	
	private bool m_open;
	private string m_tiper;
	private bool m_can_null;
	private DetailOpenDel m_open_del;
	private List<string> m_element_list;
	private int m_index;
	private int m_row_num;
	private SelectDel m_del;
	private bool m_auto_close;
	
	private Rect m_filter;
	private float m_element_lenght = 200;
	private float m_element_height = 30;
	
	public UiListSelecter(string _tip,bool _can_null)
	{
		m_tiper = _tip;
		m_can_null = _can_null;
	}
	
	public void SetInfo(List<string> _list,SelectDel _del,bool _auto_close,int _index)
	{
		m_element_list = _list;
		m_del = _del;
		// Columns are the number of 200-wide cells that fit the screen width; a 1024-pixel screen
		// gives 5.
		m_row_num = (int)(Screen.width/m_element_lenght);
		m_auto_close = _auto_close;
		m_index = _index;
		m_filter = new Rect();
		m_filter.x = m_filter.y = 0;
		m_filter.width = m_element_lenght*m_row_num;
		// Height allows one extra row: 12 items in 5 columns give (2.4 + 1) * 30 = 102 pixels.
		m_filter.height = (m_element_list.Count/(float)m_row_num+1)*m_element_height;
	}
	
	public void SetIndex(int _index)
	{
		m_index = _index;
	}
	
	public void Switch(bool _open)
	{
		m_open = _open;
		if(m_open_del != null)
		{
			m_open_del(m_open);
		}
	}
	
	public bool IsOpen()
	{
		return m_open;
	}
	
	public Vector2 OnGUI(Vector2 _bpos)
	{
		if(m_open)
		{
			if(m_element_list != null)
			{
				GUI.Box(m_filter,string.Empty);
				for(int i=0;i<m_element_list.Count;i++)
				{
					// Item i sits in column i % columns and row i / columns using integer
					// division; with 5 columns, item 7 is drawn at x 400, y 30.
					float _w = i%m_row_num*m_element_lenght;
					float _h = i/m_row_num*m_element_height;
					if(GUI.Button(new Rect(_w,_h,m_element_lenght,m_element_height),m_element_list[i]))
					{
						m_index = i;
						if(m_del != null)
						{
							m_del(i);
							if(m_auto_close)
							{
								Switch(false);
								// Returning at once stops the rest of the grid from being drawn in
								// the pass where it closed.
								return _bpos;
							}
						}
					}
				}
			}
		}
		else
		{
			// An index of -1 means nothing is selected, so only the bare prefix button is drawn.
			if(m_index != -1)
			{
				if(GUI.Button(new Rect(_bpos.x,_bpos.y,200,30),m_tiper+":"+m_element_list[m_index]))
				{
					Switch(true);
				}
				if(GUI.Button(new Rect(_bpos.x+200,_bpos.y,30,30),"<"))
				{
					if(m_index>0)
					{
						m_index--;
						if(m_del != null)
						{
							m_del(m_index);
						}
					}
				}
				if(GUI.Button(new Rect(_bpos.x+230,_bpos.y,30,30),">"))
				{
					if(m_index<m_element_list.Count-1)
					{
						m_index++;
						if(m_del != null)
						{
							m_del(m_index);
						}
					}
				}
				if(m_can_null)
				{
					if(GUI.Button(new Rect(_bpos.x+260,_bpos.y,50,30),StaticDataMgr.GetStr(20)))
					{
						// Clearing sets the selection to -1, which the delegate receives like any
						// other index.
						m_index = -1;
						if(m_del != null)
						{
							m_del(m_index);
						}
					}
					if(GUI.Button(new Rect(_bpos.x+310,_bpos.y,50,30),StaticDataMgr.GetStr(22)))
					{
						TextEditor _te = new TextEditor();
						//系统剪切板
						_te.content = new GUIContent(m_element_list[m_index]);
						_te.OnFocus();
						_te.Copy();
						GameCore.Utility.ShowPopView(m_element_list[m_index]+"is copy to clipboard.");
					}
				}
			}
			else
			{
				if(GUI.Button(new Rect(_bpos.x,_bpos.y,100,30),m_tiper))
				{
					Switch(true);
				}
			}
		}
		return _bpos;
	}
	
	public void Update()
	{
		if(Input.GetMouseButton(0))
		{
			if(m_element_list != null)
			{
				Vector3 _pos = Input.mousePosition;
				// Input.mousePosition has its origin at the bottom-left while GUI rectangles use
				// the top-left, so y is flipped before the containment test.
				_pos.y = Screen.height-_pos.y;
				if(m_filter.Contains(_pos) == false)
				{
					// The flag is set directly instead of through Switch, so the open delegate is
					// not told about this close.
					m_open = false;
				}
			}
		}
	}
}
