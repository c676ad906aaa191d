/*
 * Fills the preset title nodes in table order, so nodes needs at least one node for each award
 * title entry.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class DyTitleAwardUnit : View{
	
	public List<DyTitleNode> nodes;
		
	public override void RefreshView()
	{
		for (int i = 0; i < StaticDatar.GetSingle().m_AwardTitle_list.Count; i++)
		{
			nodes[i].SetInfo(StaticDatar.GetSingle().m_AwardTitle_list[i]);
		}
	}
}
