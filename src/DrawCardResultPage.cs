/*
 * Shows the rewards of a draw and offers confirm or buy-again. The opener sets Times, ItemName,
 * the cost fields, RewardList, OnBuyCallback and PlayAnim before RefreshView, which fills the
 * labels and reward grid and places the 3D background. Confirm returns to the previous page and
 * sends DrawFadeInAnim, while buy hands control to OnBuyCallback. A press on the block overlay, or
 * the InputUnlock event while this page is current, cuts the reveal short and plays the result
 * animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using GI = GameCore.GameInfo;

// 女武神宝箱界面（招唤女武神抽卡界面）
public class DrawCardResultPage : View
{
	// 结果提示文本
	[UIComponentAttribute("HeadLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mHeadLabel;
	// 确定按钮
	[UIComponentAttribute("ConfirmButton", UIComponentAttribute.E_KeyType.Name, true)]
	private BtnView mConfirmButton;
	// 购买按钮
	[UIComponentAttribute("BuyButton", UIComponentAttribute.E_KeyType.Name, true)]
	private BtnView mBuyButton;
	// 物品列表
	[UIComponentAttribute("Grid", UIComponentAttribute.E_KeyType.Name, true)]
	private UINodeList mGridList;
	[UIComponentAttribute("CostSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private UISprite mCostSprite;
	[UIComponentAttribute("CostLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mCostLabel;
	// 中间分割线
	[UIComponentAttribute("Line", UIComponentAttribute.E_KeyType.Name, true)]
	private CenterizedWidgetContainer mLine;
	// 褪色动画
	[UIComponentAttribute("FadeOutAnim", UIComponentAttribute.E_KeyType.Name, true)]
	private UIAnimController mFadeOutAnim;
	[UIComponentAttribute("FadeInAnim", UIComponentAttribute.E_KeyType.Name, true)]
	private UIAnimController mFadeInAnim;
	// 翻页动画
	[UIComponentAttribute("DrawAgainAnim", UIComponentAttribute.E_KeyType.Name, true)]
	private UIAnimController mDrawAgainAnim;
	// 抽到的物品动画
	[UIComponentAttribute("EnableRewardItems", UIComponentAttribute.E_KeyType.Name, true)]
	private UIAnimController mEnableRewardItems;
	// 抽卡动画中的遮挡
	[UIComponentAttribute("Block", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mBlockObj;
	[UIComponentAttribute("ResultAnim", UIComponentAttribute.E_KeyType.Name, true)]
	private UIAnimController mResultAnim;
	
	// 确定按钮数据
	private BtnModel mConfirmButtonModel = new BtnModel();
	// 购买按钮数据
	private BtnModel mBuyButtonModel = new BtnModel();
	
	/// <summary>
	/// Draw count, shown in both the heading and the buy label.
	/// </summary>
	public int Times = 1;
	public string ItemName = string.Empty;
	public int CostItemId;
	public int CostItemCout;
	
	public List<object> RewardList = new List<object>();
	
	/// <summary>
	/// Set by the opener; OnBuy does nothing while it is null.
	/// </summary>
	public Action OnBuyCallback;
	
	// 是否PlayAnim
	public bool PlayAnim = false;
	
	private void Awake()
	{
		UIComponentAttribute.InitComponents(this.gameObject, this);
		
		mConfirmButtonModel.LabelMsg = Localization.Get("ValkyrjaTreasureConfirm");
		mConfirmButtonModel.EventHandler = new EventDelegate(new EventDelegate.Callback(OnConfirm));
		mConfirmButton.Initialize(mConfirmButtonModel);
		
		// NGUI raises onPress on both press and release, and Result ignores the state, so the
		// first of them ends the reveal.
		UIEventListener.Get(mBlockObj).onPress = Result;
		
		// Only the handler is set here; the label depends on Times and is written in RefreshView.
		mBuyButtonModel.EventHandler = new EventDelegate(new EventDelegate.Callback(OnBuy));

		Single<EventManager>.Instance.AddListener("DrawCard", DrawCard);
		Single<EventManager>.Instance.AddListener("DisableDrawEffect", DisableDrawEffect);
		Single<EventManager>.Instance.AddListener("InputUnlock", InputUnlock);
		
		Single<UIHandler>.Instance.AddControl("DrawCardResultPage", "TopBar", 4, null);
	}
	
	public override void RefreshView()
	{
		mHeadLabel.text = Localization.Format("ValkyrjaTreasureHead", ItemName, Times);
		
		// The cost icon's sprite name is the item id as text.
		mCostSprite.spriteName = CostItemId.ToString();
		mCostLabel.text = CostItemCout.ToString();
		
		mBuyButtonModel.LabelMsg = Localization.Format("ValkyrjaTreasureBuy", Times);
		mBuyButton.Initialize(mBuyButtonModel);
		
		// Stops the reward reveal before the grid is rebuilt.
		mEnableRewardItems.Stop();
		mGridList.Initialize(RewardList);
		
		mLine.Reposition();
		
		// Runs after Initialize so ViewList holds the new cells. Each cell must be an ItemView
		// whose data is an ItemModel, and counts of 1 or less hide the count label.
		for(int i = 0; i < mGridList.ViewList.Count; ++i)
		{
			var itemView = mGridList.ViewList[i] as ItemView;
			var itemModel = mGridList.ViewList[i].m_data as ItemModel;
			
			// 数量为1不显示
			itemView.CountLabel.gameObject.SetActive(itemModel.Count > 1);
		}
		
		ValkyrjaTreasureBackground.Instance.SetPos();
		ValkyrjaTreasureBackground.Instance.TurnLights(true);
		
		// 是否执行默认的褪色动画
		if(PlayAnim)
		{
			// PlayAnim is one-shot: the fade-in plays once and the flag is cleared, so a later
			// refresh plays nothing unless the flag is set again.
			PlayFadeAnim(true);
			PlayAnim = false;
		}
	}
	
	void OnConfirm()
	{
		Single<UIHandler>.Instance.ShowLastPage();
		
		Single<EventManager>.Instance.SendEvent("DrawFadeInAnim");
	}
	
	void OnBuy()
	{
		if(OnBuyCallback != null)
		{
			OnBuyCallback();
		}
	}
	
	public void PlayFadeAnim(bool fadeIn)
	{
		// In
		if(fadeIn)
		{
			// Both fades are stopped before one plays, so a repeated call restarts it and the
			// opposite fade never runs at the same time.
			mFadeOutAnim.Stop();
			mFadeInAnim.Stop();
			mFadeInAnim.Play();
		}
		// Out
		else
		{
			mFadeInAnim.Stop();
			mFadeOutAnim.Stop();
			mFadeOutAnim.Play();
		}
	}
	
	public void DrawAgain()
	{
		mDrawAgainAnim.Play();
	}

	private void OnDestroy()
	{
		Single<EventManager>.Instance.RemoveListener("DrawCard", DrawCard);
		Single<EventManager>.Instance.RemoveListener("DisableDrawEffect", DisableDrawEffect);
		Single<EventManager>.Instance.RemoveListener("InputUnlock", InputUnlock);
	}
	
	/// <summary>
	/// The lights go off and the background is hidden whenever the page goes away.
	/// </summary>
	private void OnDisable()
	{
		ValkyrjaTreasureBackground.Instance.TurnLights(false);
		ValkyrjaTreasureBackground.Instance.gameObject.SetActive(false);
	}
	
	private void DrawCard()
	{
	}
	
	private void DisableDrawEffect()
	{
		ValkyrjaTreasureBackground.Instance.StopEffect();
	}
	
	/// <summary>
	/// Stops the reveal and the fade-in, jumps to the result animation, and deactivates the overlay
	/// so it raises no further presses.
	/// </summary>
	private void Result(GameObject go, bool state)
	{
		// 停止动画
		mEnableRewardItems.Stop();
		mFadeInAnim.Stop();
		mResultAnim.Play();
		
		// 关闭遮罩
		mBlockObj.SetActive(false);
	}
	
	private void InputUnlock()
	{
		// Ignored unless this page is current; otherwise it finishes the reveal as a press would.
		if(Single<UIHandler>.Instance.CurrentPageName != "DrawCardResultPage")
		{
			return;
		}
		Result(null, false);
	}
}
