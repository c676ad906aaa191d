/*
 * Shows one equipment suit as a pooled list row: the suit name and number, then one label per
 * equipment entry and one per effect entry. EquipSuitOverviewModel carries these strings, each
 * list entry wrapped in a StringWrapper. Refresh reads the model through Data and fills existing
 * labels, cloning the template label when the model has more entries than there are labels. It
 * hides labels beyond the current count. Awake must run before Refresh, because it binds the
 * components and seeds each label list with its template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameCore;
using UnityEngine;

public class StringWrapper
{
	public string Value = string.Empty;
}

public class EquipSuitOverviewModel
{
	public string SuitName = string.Empty;
	public string SuitNum = string.Empty;
	public List<StringWrapper> EquipList = new List<StringWrapper>();
	public List<StringWrapper> EffectList = new List<StringWrapper>();
}

public class EquipSuitView : UIPoolListNode
{
	[UIComponent("SuitNameLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mSuitNameLabel;
	[UIComponent("SuitNumLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mSuitNumLabel;
	[UIComponent("LayoutTable", UIComponentAttribute.E_KeyType.Name, true)]
	private UITable mLayoutTable;
	[UIComponent("EquipList", UIComponentAttribute.E_KeyType.Name, true)]
	private UITable mEquipList;
	[UIComponent("EffectList", UIComponentAttribute.E_KeyType.Name, true)]
	private UITable mEffectList;
	[UIComponent("EquipLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mEquipLabel;
	[UIComponent("EffectLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mEffectLabel;
	private List<UILabel> mEquipLabelList = new List<UILabel>();
	private List<UILabel> mEffectLabelList = new List<UILabel>();
	
	private void Awake()
	{
		UIComponentAttribute.InitComponents(this.gameObject, this);
		// The template label becomes the first pooled label, so index 0 reuses it instead of a
		// clone.
		this.mEquipLabelList.Add(this.mEquipLabel);
		this.mEffectLabelList.Add(this.mEffectLabel);
	}
	
	public EquipSuitOverviewModel Data
	{
		get
		{
			return this.m_data as EquipSuitOverviewModel;
		}
	}
	
	public override void Refresh()
	{
		this.mSuitNameLabel.text = this.Data.SuitName;
		this.mSuitNumLabel.text = this.Data.SuitNum;
		for (int i = 0; i < this.Data.EquipList.Count; i++)
		{
			// Clones the template under the same parent only when the pool runs short. For
			// example, three entries and one label create two clones, which stay pooled for later
			// refreshes.
			if (i >= this.mEquipLabelList.Count)
			{
				GameObject gameObject = Single<UIHandler>.Instance.Instantiate(this.mEquipLabel.gameObject, this.mEquipLabel.transform.parent);
				this.mEquipLabelList.Add(gameObject.GetComponent<UILabel>());
			}
			this.mEquipLabelList[i].text = this.Data.EquipList[i].Value;
			this.mEquipLabelList[i].gameObject.SetActive(true);
		}
		// Hides labels left over from an earlier, longer model so they stay pooled for reuse
		// instead of being destroyed.
		for (int i = this.Data.EquipList.Count; i < this.mEquipLabelList.Count; i++)
		{
			this.mEquipLabelList[i].gameObject.SetActive(false);
		}
		this.mEquipList.Reposition();
		for (int i = 0; i < this.Data.EffectList.Count; i++)
		{
			if (i >= this.mEffectLabelList.Count)
			{
				GameObject gameObject2 = Single<UIHandler>.Instance.Instantiate(this.mEffectLabel.gameObject, this.mEffectLabel.transform.parent);
				this.mEffectLabelList.Add(gameObject2.GetComponent<UILabel>());
			}
			this.mEffectLabelList[i].text = this.Data.EffectList[i].Value;
			this.mEffectLabelList[i].gameObject.SetActive(true);
		}
		for (int i = this.Data.EffectList.Count; i < this.mEffectLabelList.Count; i++)
		{
			this.mEffectLabelList[i].gameObject.SetActive(false);
		}
		this.mEffectList.Reposition();
		// The outer table is repositioned after both inner tables, so it lays them out with their
		// updated contents.
		this.mLayoutTable.Reposition();
	}
}
