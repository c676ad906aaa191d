/*
 * Fills one reward-preview row: a rank label, either a single rank for the top three or a range
 * starting after the previous entry's rank, and a centred row of pooled item icons.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class AwardNode :Node {

	public Transform root;
	
	public UILabel tip;
	
	List<ItemView> items=new List<ItemView>();
	
	/// <summary>
	/// Returns the entry before the one with this sort; index 0 clamps to itself, and a sort that
	/// isn't found gives the last entry. With sorts 1, 2, 3, 10, 50, sort 10 returns the entry with
	/// sort 3, so the label reads 4-10.
	/// </summary>
	JDbossRankAwardSub GetPreAward(int sort)
	{
		int i=0;
		for(;i<StaticDatar.GetSingle().m_bossRankAward_dic.GetElement(Single<AdventureEvilData>.Instance.curBossMap.id).Coll.Count;++i)
		{
			if(StaticDatar.GetSingle().m_bossRankAward_dic.GetElement(Single<AdventureEvilData>.Instance.curBossMap.id).Coll[i].sort==sort)
				break;
		}
		
		i=Mathf.Max(i,1);
		
		return StaticDatar.GetSingle().m_bossRankAward_dic.GetElement(Single<AdventureEvilData>.Instance.curBossMap.id).Coll[i-1];
	}
	
	public override void SetInfo (object info)
	{
		JDbossRankAwardSub rankAwardsub= info as JDbossRankAwardSub;

		if (rankAwardsub.sort<=3) 
		{
			tip.text = Localization.Get(4517, rankAwardsub.sort);
		}
		else 
		{
			JDbossRankAwardSub preRankAward=GetPreAward(rankAwardsub.sort);
			
			tip.text = Localization.Get(4517, (preRankAward.sort+1)+"-"+rankAwardsub.sort);
		}
		
		int i=0;
		foreach(ItemGroupInfo iginfo in rankAwardsub.item)
		{
			if(iginfo.key==0)//跳过经验
				continue;	
		
			if(i>=items.Count)
			{
				GameObject go=Single<UIHandler>.Instance.GetUnitInstance("ItemUnit");
				ItemView citem=go.GetComponent<ItemView>();
				citem.CanOperate=true;
				items.Add(citem);
				citem.CachedTrans.parent=root;
				citem.CachedTrans.localScale=Vector3.one;
			
				go.AddComponent<UIDragScrollView>();
			}
			
			items[i].GemObj.SetActive(true);
			
			ItemModel tmpitem=new ItemModel();
			tmpitem.SetInfo(iginfo);
			items[i].CachedTrans.localPosition=Vector3.right*i*100f;
			items[i].Initialize(tmpitem);
			items[i].CanOperate=false;
			
			i++;
		}
		
		if(i>=1)
		{
			// Items sit 100 apart, and this shift centres them: three items at 0, 100, 200 end up
			// at -100, 0, 100.
			root.localPosition = new Vector3(-i * 50 + 50, root.localPosition.y, root.localPosition.z);
		}
		
		for(;i<items.Count;++i)
		{
			items[i].GemObj.SetActive(false);
		}
	}
}
