/*
 * Shows the companion roster three at a time. RefreshView rebuilds every model from the static pet
 * table and the user's state. It then fills the three slot nodes and the matching background
 * planes from mStartIndex, and recomputes the page arrows, the summed stat panel and the hint
 * badges. OnNext and OnPrev only move mStartIndex and call RefreshView again; the InputUnlock
 * event does the same after clearing background effects. Clicking a slot opens the detail page for
 * unlocked entries, and the static NeedLineup and ShowNotification let other code decide on a hint
 * badge without this page being open.
 */
using GameCore;
using System;
using System.Collections.Generic;
using UnityEngine;
using VH = ValkyrjaHelper;
using GI = GameCore.GameInfo;

// 女武神界面
public class ValkyrjaPage : View
{
	// 左翻页按钮
	[UIComponentAttribute("LeftSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private UIButton mLeftButton;
	// 右翻页按钮
	[UIComponentAttribute("RightSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private UIButton mRightButton;
	
	// 女武神节点
	[UIComponentAttribute("ValkyrjaInfoNode1", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mValkyrjaInfoNode1;
	[UIComponentAttribute("ValkyrjaInfoNode2", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mValkyrjaInfoNode2;
	[UIComponentAttribute("ValkyrjaInfoNode3", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mValkyrjaInfoNode3;
	
	// 召唤女武神按钮
	[UIComponentAttribute("SummonButton", UIComponentAttribute.E_KeyType.Name, true)]
	private BtnView mSummonButton;
	// 女武神总属性效果按钮
	[UIComponentAttribute("AttrEffectButton", UIComponentAttribute.E_KeyType.Name, true)]
	private BtnView mAttrEffectButton;
	
	// 女武神总属性节点
	[UIComponentAttribute("TotalAttrPanel", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mTotalAttrPanelObj;
	// 女武神总属性列表
	[UIComponentAttribute("TotalAttrPoolList", UIComponentAttribute.E_KeyType.Name, true)]
	private UIPoolList mTotalAttrPoolList;
	// 女武神属性节点
	[UIComponentAttribute("AttributeNode", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mAttributeNodeObj;
	// 女武神总属性遮罩
	[UIComponentAttribute("TotalMaskSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mTotalMaskObj;
	
	// 引导按钮
	[UIComponentAttribute("GuideBtn", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mGuideBtn;
	// 提醒图标
	[UIComponentAttribute("Notification", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mNotificationObj;
	[UIComponentAttribute("LeftNotification", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mLeftNotificationObj;
	[UIComponentAttribute("RightNotification", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mRightNotificationObj;
	// 攻击输入遮罩
	[UIComponentAttribute("All", UIComponentAttribute.E_KeyType.Name, true)]
	public GameObject All;
	
	// 女武神界面菜单栏
	public Menubar Menu;
	
	// 女武神节点列表
	private List<ValkyrjaItemNode> mValkyrjaInfoNodeList = new List<ValkyrjaItemNode>();
	
	/// <summary>
	/// Index in mValkyrjaInfoModelList of the model shown in the first slot; paging keeps it at 0
	/// or a multiple of three, and it persists between refreshes.
	/// </summary>
	private int mStartIndex;
	/// <summary>
	/// Start index of the last page, recomputed on every refresh; OnNext never moves past it.
	/// </summary>
	private int mEndIndex;
	
	// 女武神界面数据列表
	private List<ValkyrjaItemModel> mValkyrjaInfoModelList = new List<ValkyrjaItemModel>();
	// 当前界面可显示的女武神列表
	private List<ValkyrjaItemModel> mValkyrjaInfoList = new List<ValkyrjaItemModel>();
	
	// 召唤女武神按钮数据
	private BtnModel mSummonButtonModel = new BtnModel();
	// 女武神总属性效果按钮数据
	private BtnModel mAttrEffectButtonModel = new BtnModel();
	
	// 界面可以显示3个女武神
	private int mVisibleCount = 3;
	
	// 女武神总属性数据列表
	List<EffectNodeModel> mTotalEffectModelList = new List<EffectNodeModel>();
	
	/// <summary>
	/// Binds the marked fields first so the slot objects below exist, then wires every handler
	/// once; all per-refresh data is set in RefreshView.
	/// </summary>
	private void Awake()
	{
		UIComponentAttribute.InitComponents(gameObject, this);
		
		// 创建女武神节点
		mValkyrjaInfoNodeList.Add(mValkyrjaInfoNode1.AddComponent<ValkyrjaItemNode>());
		mValkyrjaInfoNodeList.Add(mValkyrjaInfoNode2.AddComponent<ValkyrjaItemNode>());
		mValkyrjaInfoNodeList.Add(mValkyrjaInfoNode3.AddComponent<ValkyrjaItemNode>());
		for(int i = 0; i < mValkyrjaInfoNodeList.Count; i++)
		{
			// Each node gets its slot number, and all three share one click callback, which finds
			// the clicked node through UIPoolListNode.s_current.
			mValkyrjaInfoNodeList[i].SetEventListener(i);
			EventDelegate.Set(mValkyrjaInfoNodeList[i].m_onClick, new EventDelegate.Callback(OnValkyrjaInfo));
		}
		
		// 设置左右翻页的回调
		EventDelegate.Set(mLeftButton.onClick, new EventDelegate.Callback(OnPrev));
		EventDelegate.Set(mRightButton.onClick, new EventDelegate.Callback(OnNext));
		
		// 引导回调
		UIEventListener.Get(mGuideBtn).onClick = new UIEventListener.VoidDelegate(OnGuide);
		
		// 召唤女武神按钮
		mSummonButtonModel.LabelMsg = Localization.Get("ValkyrjaLineup");
		mSummonButtonModel.EventHandler = new EventDelegate(new EventDelegate.Callback(OnLineup));
		mSummonButton.Initialize(mSummonButtonModel);
		
		// 女武神总属性按钮
		mAttrEffectButtonModel.LabelMsg = Localization.Get("ValkyrjaTotalAttrBtn");
		mAttrEffectButtonModel.EventHandler = new EventDelegate(new EventDelegate.Callback(OnTotal));
		mAttrEffectButton.Initialize(mAttrEffectButtonModel);
		
		// 女武神属性节点
		mAttributeNodeObj.AddComponent<EffectNode>();
		mAttributeNodeObj.SetActive(false);
		
		// 女武神遮罩界面点击缩小
		UIEventListener.Get(mTotalMaskObj).onClick = new UIEventListener.VoidDelegate(OnCloseTotal);
		mTotalAttrPanelObj.SetActive(false);
		
		Single<UIHandler>.Instance.AddControl("ValkyrjaPage", "TopBar", 4, null);
		
		// 加载菜单栏
		Menu = Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, this.Components).GetComponent<Menubar>();
		
		// Removed again in OnDestroy; the handler ignores the event unless this page is current.
		Single<EventManager>.Instance.AddListener("InputUnlock", InputUnlock);
	}
	
	public override void RefreshView()
	{
		World.GetSingle().SetMainCity(false);
		MainCamera.GetSingle().ClearCameraAnim();
		// Hands the base refresh to the helper as a callback; the rest of this method runs right
		// after the call returns.
		VH.CheckValkyrjaState(base.RefreshView);
		
		// 拷贝全部女武神列表
		StaticDatar.G.m_petBase_list.ConvertToList(ref mValkyrjaInfoModelList, ValkyrjaItemModelConvertor);
		mValkyrjaInfoModelList.Sort(UnlockCompare);
		
		// 清空当前显示的女武神,重新填充
		mValkyrjaInfoList.Clear();
		
		// With fewer models than slots there is only one page, so the start is forced back to 0.
		if(mValkyrjaInfoModelList.Count < mVisibleCount)
		{
			mStartIndex = 0;
		}
		
		// 刷新女武神
		for(int i = 0; i < mVisibleCount; i++)
		{
			// Slot i shows model mStartIndex + i, and slots past the end of the list are hidden
			// together with the background plane of the same index. For example, 7 models on the
			// page starting at 6 show slot 0 only.
			int index = mStartIndex + i;
			if(index < mValkyrjaInfoModelList.Count)
			{
				mValkyrjaInfoNodeList[i].gameObject.SetActive(true);
				ValkyrjaBackground.Instance.PanPlanes[i].SetActive(true);
				mValkyrjaInfoNodeList[i].Initialize(mValkyrjaInfoModelList[index]);
				mValkyrjaInfoList.Add(mValkyrjaInfoModelList[index]);
			}
			else
			{
				mValkyrjaInfoNodeList[i].gameObject.SetActive(false);
				ValkyrjaBackground.Instance.PanPlanes[i].SetActive(false);
			}
		}
		
		// 刷新背景
		ValkyrjaBackground.Instance.gameObject.SetActive(true);
		ValkyrjaBackground.Instance.SetValkyrjaList(mValkyrjaInfoList);
		
		// 获取翻页结束界面
		mEndIndex = Mathf.FloorToInt(Mathf.Max(0, mValkyrjaInfoModelList.Count - 1) / (float)mVisibleCount) * mVisibleCount;
		// mEndIndex is the start of the last page: 7 models give floor(6 / 3) * 3 = 6, 6 models
		// give floor(5 / 3) * 3 = 3, and an empty list gives 0. The arrows appear only when there
		// is more than one page and the start is not already at that end.
		mLeftButton.gameObject.SetActive(mValkyrjaInfoModelList.Count > mVisibleCount && mStartIndex > 0);
		mRightButton.gameObject.SetActive(mValkyrjaInfoModelList.Count > mVisibleCount && mStartIndex < mEndIndex);
		
		// 总属性列表
		CalculateTotalEffect();
		mTotalAttrPoolList.Initialize(mTotalEffectModelList, UIPoolList.E_ScrollOption.ResetToZero);
		
		// 刷新提示图标
		mNotificationObj.SetActive(NeedLineup());
		bool leftNotification = false;
		bool rightNotification = false;
		// Side badges flag an unlock or upgrade on a page out of view. Indices below mStartIndex
		// light the left badge, and those after the last visible slot (mStartIndex + 2) light the
		// right one; models on the current page count for neither.
		for(int i = 0; i < mValkyrjaInfoModelList.Count; i++)
		{
			if(i < mStartIndex)
			{
				if(mValkyrjaInfoModelList[i].CanLevelUpRankUp || mValkyrjaInfoModelList[i].CanUnlock)
				{
					leftNotification = true;
				}
			}
			else if(i > (mStartIndex + mVisibleCount - 1))
			{
				if(mValkyrjaInfoModelList[i].CanLevelUpRankUp || mValkyrjaInfoModelList[i].CanUnlock)
				{
					rightNotification = true;
				}
			}
		}
		mLeftNotificationObj.SetActive(leftNotification);
		mRightNotificationObj.SetActive(rightNotification);
	}
	
	// 女武神数据对应
	private void ValkyrjaItemModelConvertor(JDpetBase data, ValkyrjaItemModel target)
	{
		// A second lookup by id supplies the name and title, while the other fields come from the
		// helper and the user's state.
		JDpetBase pet = StaticDatar.G.m_petBase_dic.GetElement(data.id);
		
		target.ID = data.id;
		target.IsLineup = VH.ValkyrjaLineup(data.id);
		target.IsLocked = !VH.CheckUnlockCond(data.id);
		target.Level = VH.ValkyrjaLevel(data.id);
		target.Name = pet.name;
		target.Rank = VH.GetValkyrjaRank(GI.UserInfo, data.id);
		target.Title = pet.title;
		// 解锁条件提示
		target.LockCondHint = VH.ValkyrjaLockCondMsg(data.id);

		var unlockItem = VH.UnlockCost(data);
		target.UnlockItemId = unlockItem.id;
		// The unlock cost is 0 once the entry is unlocked, while the owned count of that item is
		// filled in either way.
		target.UnlockItemNum = target.IsLocked ? unlockItem.num : 0;
		target.UnlockItemCount = (int)GI.GetCount(unlockItem.id);
		
		target.CanLevelUpRankUp = VH.CanRankUp(GI.UserInfo, data.id);
	}
	
	// 已解锁的在前面, 然后按ID增序
	private int UnlockCompare(ValkyrjaItemModel v1, ValkyrjaItemModel v2)
	{
		// Locked entries sort after unlocked ones, and within the same state the ID difference
		// orders them ascending; for example, IDs 5 and 3 give 2, which puts 3 first.
		if(v1.IsLocked != v2.IsLocked)
		{
			return v1.IsLocked ? 1 : -1;
		}
		
		return v1.ID - v2.ID;
	}
	
	// 下
	private void OnNext()
	{
		// Moves one page of three forward but never past mEndIndex: start 3 with end 6 gives 6,
		// and start 6 stays 6.
		mStartIndex = Mathf.Min(mEndIndex, mStartIndex + 3);
		RefreshView();
	}
	
	// 上
	private void OnPrev()
	{
		// Moves back one page, clamped at 0.
		mStartIndex = Mathf.Max(0, mStartIndex - 3);
		RefreshView();
	}
	
	// 选中女武神, 打开女武神详情
	private void OnValkyrjaInfo()
	{
		// The node that raised the click is taken from the shared static s_current, and locked
		// entries ignore the click.
		ValkyrjaItemNode valkyrjaInfoNode = UIPoolListNode.s_current as ValkyrjaItemNode;
		ValkyrjaItemModel data = valkyrjaInfoNode.Data;
		if(!data.IsLocked)
		{
			// The id reaches the detail page after an ampersand in the page name.
			Single<UIHandler>.Instance.ShowPage("ValkyrjaInfoPage&" + data.ID.ToString());
		}
	}
	
	// 出战编制
	private void OnLineup()
	{
		Single<UIHandler>.Instance.ShowPage("ValkyrjaLineupPage");
	}
	
	// 计算加成效果的总和系数
	private void CalculateTotalEffect()
	{
		List<AttrEffect> effectList = new List<AttrEffect>();
		
		// When the user owns no pets the method returns before touching mTotalEffectModelList, so
		// the panel keeps the list it already had.
		if(GI.UserInfo.pet == null)
		{
			return;
		}
		
		//玩家目前拥有的女武神
		var petsOwn = GI.UserInfo.pet;
		// 汇总所有女武神的属性
		foreach(var petOwn in petsOwn)
		{
			// Rank rows are keyed as pet id * 1000 + rank, so pet "12" at rank 3 reads row 12003;
			// int.Parse throws on a key that is not a number.
			JDpetRank rankInfo = StaticDatar.G.m_petRank_dic.GetElement(int.Parse(petOwn.Key) * 1000 + petOwn.Value.rank);
			// Rows without attributes add nothing to the sum.
			if(rankInfo.attr == null)
			{
				continue;
			}
			effectList.AddRange(rankInfo.attr);
		}
		
		// 女武神的属性汇总
		effectList = BasicHelper.TotalEffects(effectList);
		
		// 把属性转成UI数据
		effectList.ConvertToListWithIndex<AttrEffect, EffectNodeModel>(ref mTotalEffectModelList, EffectModelConvertorColon);
		
		// 重新设置序号
		for(int i = 0; i < mTotalEffectModelList.Count; i++)
		{
			// Numbers rows from 1 in display order, overriding the index the converter wrote.
			mTotalEffectModelList[i].Index = i + 1;
		}
	}
	
	// 技能效果数据对应
	void EffectModelConvertorColon(AttrEffect attrEffect, EffectNodeModel effectModel, int index)
	{
		effectModel.Index = index;
		effectModel.EffecetId = attrEffect.id;
		effectModel.Effect = BasicHelper.AttrName(attrEffect, GI.UserInfo, true);
		effectModel.Value = BasicHelper.EffectValue(attrEffect, true);
	}
	
	// 打开加成总属性面板
	void OnTotal()
	{
		mTotalAttrPanelObj.SetActive(true);
	}
	
	// 关闭加成总属性面板
	private void OnCloseTotal(GameObject go)
	{
		mTotalAttrPanelObj.SetActive(false);
	}
	
	// 引导
	void OnGuide(GameObject go)
	{
		GuidePage.ShowGuide(GuideType.Valkyrja);
	}
	
	/// <summary>
	/// Only moves the camera back to lobby mode on the player's avatar; the background itself is
	/// hidden in OnDisable.
	/// </summary>
	public override void CloseView()
	{
		// 相机拉回
		MainCamera.GetSingle().SetInfo(MonoSingle<UIScene>.Instance.SelfAavatar.gameObject,
			CameraMode.LOBBY, null, true, 1);
	}
	
	// 是否需要编制
	private static bool NeedLineup()
	{
		// Counts every pet in the static table whose unlock conditions are met.
		int count = 0;
		for(int i = 0; i < StaticDatar.G.m_petBase_list.Count; i++)
		{
			if(VH.CheckUnlockCond(StaticDatar.G.m_petBase_list[i].id))
			{
				count++;
			}
		}
		
		// PUse is counted as the lineup size, with null as 0. With 5 pets unlocked, a lineup of 2
		// gives true, while a lineup of 3 gives false even though more pets are available.
		var lineupCount = GI.UserInfo.PUse == null ? 0 : GI.UserInfo.PUse.Count;
		
		// 已编制没出战的情况, 并且上阵名额未满
		return lineupCount < count && lineupCount != 3;
	}
	
	// 提示逻辑
	public static bool ShowNotification()
	{
		// Returns false at once when the page right for this page is not open, so no other check
		// runs.
		var data = GI.PageRightDic.GetElement("ValkyrjaPage");
		var isOpen = BasicHelper.IsOpen(data);
		if(!isOpen)
		{
			return false;
		}
		
		bool flagLineup = NeedLineup();
		bool flagLevelUp = false;
		bool flagRankUp = false;
		// Stops at the first pet that can be unlocked with items or ranked up, so at most one of
		// the two flags is set; either one is enough for the badge.
		for(int i = 0; i < StaticDatar.G.m_petBase_list.Count; i++)
		{
			if(VH.CanItemUnlock(StaticDatar.G.m_petBase_list[i].id))
			{
				flagLevelUp = true;
				break;
			}
			else if(VH.CanRankUp(GI.UserInfo, StaticDatar.G.m_petBase_list[i].id))
			{
				flagRankUp = true;
				break;
			}
		}
		
		return flagLineup || flagLevelUp || flagRankUp;
	}

	private void OnDestroy()
	{
		Single<EventManager>.Instance.RemoveListener("InputUnlock", InputUnlock);
	}
	
	private void InputUnlock()
	{
		// Ignored unless this page is the one on screen.
		if(Single<UIHandler>.Instance.CurrentPageName != "ValkyrjaPage")
		{
			return;
		}
		
		// Turns off the background light and every effect in its list before the rebuild.
		ValkyrjaBackground.Instance.LightEffect.SetActive(false);
		for(int i = 0; i < ValkyrjaBackground.Instance.EffectList.Count; i++)
		{
			ValkyrjaBackground.Instance.EffectList[i].SetActive(false);
		}
		
		RefreshView();
	}
	
	void OnDisable()
	{
		// Hiding the page also hides the shared 3D background and releases its models; RefreshView
		// turns the background on again.
		ValkyrjaBackground.Instance.gameObject.SetActive(false);
		ValkyrjaBackground.Instance.ReleaseValkyrjas();
	}
}
