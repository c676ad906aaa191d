/*
 * Shows the daily reward for one VIP level: the level number, a claimed or claimable colour state,
 * and the level's items in a row 80 units apart at 0.9 scale. Item views are pooled and reused.
 * Surplus views keep their last item and only have mGemBgObj turned off.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class DyVipAwardNode : Node
{
	public UIButton btn;
	public Transform root;
	public UILabel TarVal;
	public UISprite rice;
	public UISprite title_bg;
	public UISprite bg;
	public UILabel btnLabel;
	
	string _id;
	List<ItemView> items = new List<ItemView>();

	public UILabel tipLabel;
	
	public void SetInfo(int vip_val, bool received)
	{
		TarVal.text = vip_val.ToString();
		
		if(received)
		{//received
			bg.color= title_bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
			btn.gameObject.SetActive(false);
			tipLabel.enabled = true;
		}
		else
		{//can receive
			bg.color= title_bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
			btn.gameObject.SetActive(true);
			tipLabel.enabled = false;
		}
		
		int j = 0;

		// Each ItemGroupInfo becomes exactly one item. The groups are not expanded into several
		// items.
		foreach (ItemGroupInfo groupInfo in StaticDatar.GetSingle().m_active_vipDayAward_dic.GetElement(vip_val).item)
		{
			if(items.Count <= j)
			{
				this.items.Add(Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp").GetComponent<ItemView>());
				this.items[j].transform.parent = root;
			}
			this.items[j].mGemBgObj.SetActive(true);
			ItemModel item = new ItemModel();
			item.SetInfo(groupInfo);

			this.items[j].GetComponent<ItemView>().Initialize(item);
			this.items[j].transform.localScale = Vector3.one * 0.9f;
			this.items[j].transform.localPosition = Vector3.right * j * 80;
			j++;
		}
		
		for (; j < this.items.Count; j++)
		{
			this.items[j].mGemBgObj.SetActive(false);
		}
	}
}
