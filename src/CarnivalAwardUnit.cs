/*
 * Places one carnival reward marker along a progress bar and shows its glow when that step is
 * reached but not yet claimed. OnPreView lists the step's reward items. A single item opens the
 * item info page, and any other count opens the group page.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;
public class CarnivalAwardUnit : Node {
	
	public UIWidget widget;
	public UISprite bg;
	public UILabel numLabel;
	private int mTeskStep;
	public GameObject eff;
	
	public void SetInfo(int taskNum,int max)
	{
		mTeskStep = taskNum;
		numLabel.text = taskNum.ToString();
		// The x position is proportional to taskNum / max along the widget width. With width 600,
		// taskNum 3 and max 6, x is 300.
		Trans.localPosition = new Vector3((float)(widget.width*taskNum)/(float)max, 0f, 0f);
		
		int step = Single<DynamicData>.Instance.GetCompNumExtend("carnivalTask");
		if(taskNum<=step && !Single<DynamicData>.Instance.isReceivedExtend("carnivalStep",taskNum.ToString()))
		{
			eff.SetActive(true);
		}else
		{
			eff.SetActive(false);
		}
	}
	
	public void OnPreView()
	{
		List<ItemModel> items = new List<ItemModel>();
		JDcarnivalStep step = StaticDatar.GetSingle().m_carnivalStep_dic.GetElement(mTeskStep);
		for(int i =0 ;i<step.item.Count;i++){
			// Entries whose key is not above 0 are skipped.
			if(step.item[i].key>0)
				items.Add(GameInfo.GetItemModeById(step.item[i].key,step.item[i].num));
		}
		
		if (items.Count == 1)
		{
			Single<InventoryController>.Instance.ShowItemInfoPage(items[0], false, false, string.Empty, (string)GameInfo.UID, null, false);
		}else
		{
			Single<UIHandler>.Instance.ShowPage("ItemGroupInfoPage", delegate(GameObject go) 
        	{
            	go.GetComponent<ItemGroupInfoPage>().SetInfo(items,step.award_name,Localization.Get("cangetall"),5);
        	});
		}
	}
}
