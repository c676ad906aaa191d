/*
 * Toggles the visibility of the content that shares the title's parent. Each Switch flips a flag,
 * collects every object under the parent except the title itself, the parent and the title's
 * direct children, and sets them all active or inactive. When ShowOnStart is false, Start hides
 * the content by switching once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolUiWindowTitle:MonoBehaviour
{
	public bool ShowOnStart;
	private bool m_show = true;
	private List<GameObject> m_go_list;
	// Use this for initialization
	void Start()
	{
		if(ShowOnStart == false)
		{
			Switch();
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	public void Switch()
	{
		m_show = !m_show;
		if(m_go_list == null)
		{
			m_go_list = new List<GameObject>();
		}
		foreach(Transform _t in transform.parent.GetComponentsInChildren<Transform>())
		{
			if(_t != transform && _t != transform.parent && _t.parent != transform)
			{
				m_go_list.Add(_t.gameObject);
			}
		}
		for(int i=0;i<m_go_list.Count;i++)
		{
			m_go_list[i].SetActive(m_show);
		}
	}
}
