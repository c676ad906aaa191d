/*
 * Shows one item as a pooled list row: an item view, its name, its count and a background stripe.
 * Awake binds the components and takes an existing ItemUnit child under ItemPos, or builds one
 * from the ItemUnitWithoutOp unit. Refresh then fills every part from the ItemModel in m_data, so
 * Awake must have run first.
 */
using System;
using GameCore;
using UnityEngine;

public class ItemGroupNode : UIPoolListNode
{
	[UIComponent("ItemPos", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform mItemPos;
	[UIComponent("NameLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mNameLabel;
	[UIComponent("CountLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mCountLabel;
	[UIComponent("BgSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private UISprite mBgSprite;
	private ItemView mItemView;
	
	public ItemView ItemView
	{
		get
		{
			return this.mItemView;
		}
	}
	
	private void Awake()
	{
		UIComponentAttribute.InitComponents(this.gameObject, this);
		// Reuses a child already at this path; the clone built below gets the same name and
		// parent, so it matches this path.
		Transform transform = base.transform.FindChild("ItemPos/ItemUnit");
		if (transform != null)
		{
			this.mItemView = transform.GetComponent<ItemView>();
		}
		else
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Single<UIHandler>.Instance.GetUnit("ItemUnitWithoutOp"));
			gameObject.name = "ItemUnit";
			gameObject.transform.parent = this.mItemPos;
			// After parenting, the local transform is reset so the unit sits exactly at ItemPos
			// with unit scale.
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			this.mItemView = gameObject.GetComponent<ItemView>();
			this.mItemView.SetDepth(4);
		}
	}
	
	public ItemModel Data
	{
		get
		{
			return this.m_data as ItemModel;
		}
	}
	
	public override void Refresh()
	{
		base.Refresh();
		this.mItemView.Initialize(this.Data);
		this.mNameLabel.text = this.Data.Name;
		this.mCountLabel.text = this.Data.Count.ToString();
		// Shows the background only on odd indexes, such as 1, 3 and 5, giving alternating stripes
		// down the list.
		this.mBgSprite.gameObject.SetActive(this.Data.Index % 2 == 1);
	}
}
