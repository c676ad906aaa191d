/*
 * Lays out the rewards won so far in a grid. The tip label shows only when the list is null or
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class DyTurntableAward : Node{
	public GridHelper gridhelper;
	public UILabel tip;
	
	public void Init(List<ItemModel> items)
	{
		
		if(items == null || items.Count == 0) tip.enabled = true;
		else tip.enabled = false;
		
		gridhelper.Init(items);
	}
	
}
