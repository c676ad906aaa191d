/*
 * Shows one title reward: the title's item in an item view that accepts no operations, plus the
 * entry's name.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class DyTitleNode : Node{

	public Transform root;
	ItemView iv;
	public UILabel tip;
	public UISprite bg;
	
	public override void SetInfo (object o)
	{
		JDAwardTitle awardNodeInfo = o as JDAwardTitle;
		
		bg.color = Utility.ListSelectColor;
		
		ItemModel imodel = GameInfo.GetItemModeById(awardNodeInfo.title);
		// The item view is created once under root and reused on every later call.
		if(iv == null)
		{
			GameObject obj = Single<UIHandler>.Instance.GetUnitInstance("ItemUnit", root, Vector3.one);
			
			iv = obj.GetComponent<ItemView>();
		}
		iv.CanOperate = false;
		iv.Initialize(imodel);
		tip.text = awardNodeInfo.name;
	}
}
