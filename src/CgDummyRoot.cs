/*
 * Self-starting cutscene player: on Start it gathers every CgInterFace step below it and starts
 * each one with no CgRoot. It ticks them for total_time seconds and then destroys its own object.
 * Each tick is capped at 0.1 s, and steps receive a null root.
 */
using System.Collections.Generic;

using GameCore;

using UnityEngine;

public class CgDummyRoot : MonoBehaviour
{
	MiniClientEngine m_engine;
	CoreEngine m_core_enginie;


	public float total_time = 1.0f;

	float tick = -1.0f;

	List<CgInterFace> m_cg_element_list = new List<CgInterFace>();

	void Start()
	{
		Begin();
	}
	
	public void Begin()
	{
		CgInterFace[] temps = transform.GetComponentsInChildren<CgInterFace>();
		foreach(CgInterFace ele_temp in temps)
		{
			m_cg_element_list.Add(ele_temp);
			ele_temp.Init(null);
			ele_temp.Begin();
		}

		tick = total_time;
	}
	
	void Update()
	{
		if(tick > 0.0f)
		{
			float dtime = Mathf.Min(Time.deltaTime,0.1f);
			for(int i=0;i<m_cg_element_list.Count;i++)
			{
				m_cg_element_list[i].LogicUpdate(dtime);
			}
			
			tick -= dtime;
			if(tick <= 0.0f)
			{
				Destroy(gameObject);
			}
		}
	}
	
	public void Release()
	{
		for(int i=0;i<m_cg_element_list.Count;i++)
		{
			m_cg_element_list[i].Release();
		}
		m_cg_element_list.Clear();
	}
}
