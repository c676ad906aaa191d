/*
 * Holds one lineup entry's id, order number and icon, and draws it in a pooled list cell; Awake
 * binds the label and sprite before Refresh reads Data.
 */
using UnityEngine;
using GameCore;
using GI = GameCore.GameInfo;

// 女武神解锁列表中单个数据
public class ValkyrjaSequenceModel
{
	public int ID;
	public int Sequence;				// 当前上阵序号
	public string IconName;
}

// 女武神解锁列表中单个元素
public class ValkyrjaSequenceItem : UIPoolListNode
{
	// 上阵图标
	[UIComponentAttribute("IconSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private UISprite mIconSprite;
	// 序号
	[UIComponentAttribute("SequenceLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mSequenceLabel;
	
	void Awake()
	{
		UIComponentAttribute.InitComponents(this.gameObject, this);
	}
	
	public ValkyrjaSequenceModel Data
	{
		get
		{
			return this.m_data as ValkyrjaSequenceModel;
		}
	}
	
	public override void Refresh()
	{
		mSequenceLabel.text = Data.Sequence.ToString();
		mIconSprite.spriteName = Data.IconName;
		// A null or empty icon name hides the icon, leaving only the number.
		mIconSprite.gameObject.SetActive(!string.IsNullOrEmpty(Data.IconName));
	}
}
