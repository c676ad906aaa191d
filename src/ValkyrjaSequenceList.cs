/*
 * Row model and pooled list cell for a companion list with name, title, icon, lineup order and
 * lock state. Refresh copies every field from Data onto the bound widgets, so the model must be
 * set before it runs.
 */
using UnityEngine;
using GameCore;

// 女武神列表数据
public class ValkyrjaSequenceListItemModel
{
	public int ID;
	public int Sequence;				// 当前上阵序号
	public string IconName;
	public string Name;					// 名称
	public string Title;				// 称号
	public bool IsLocked;				// 是否锁定
}

// 女武神列表
public class ValkyrjaSequenceListItem : UIPoolListNode
{
	// 头像图标
	[UIComponentAttribute("IconSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private UISprite mIconSprite;
	// 名字
	[UIComponentAttribute("NameLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mNameLabel;
	// 称号
	[UIComponentAttribute("TitleLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mTitleLabel;
	// 上阵序号
	[UIComponentAttribute("SequenceLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mSequenceLabel;
	// 背景
	[UIComponentAttribute("BgSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private UISprite mBgSprite;
	// 上阵显示
	[UIComponentAttribute("FlagSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mFlagObj;
	// 锁定遮罩
	[UIComponentAttribute("MaskSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mMaskSpriteObj;
	
	void Awake()
	{
		UIComponentAttribute.InitComponents(this.gameObject, this);
	}
	
	public ValkyrjaSequenceListItemModel Data
	{
		get
		{
			return this.m_data as ValkyrjaSequenceListItemModel;
		}
	}
	
	public override void Refresh()
	{
		// 刷新数据
		mIconSprite.spriteName = Data.IconName;
		mNameLabel.text = Data.Name;
		mTitleLabel.text = Data.Title;
		mSequenceLabel.text = Data.Sequence.ToString();
		
		// The background always takes ListSelectColor, whatever the data.
		mBgSprite.color = Utility.ListSelectColor;
		
		// Locked entries get the mask overlay.
		mMaskSpriteObj.SetActive(Data.IsLocked);
		// A sequence of 0 or below means not in the lineup, so the flag shows only for positive
		// numbers.
		mFlagObj.SetActive(Data.Sequence > 0);
	}
}
