/*
 * A pooled list node that draws one ValkyrjaItemModel, which it reads from the base class's
 * m_data. Awake must run before Refresh: it binds the named child components, builds the two
 * ordered star lists and adds click triggers for the source and unlock buttons. Refresh sets
 * labels and the lock panel, then the star row, then either the unlock-progress block or its
 * hidden state. Clicks open an item info page or send an unlock request. SetEventListener
 * subscribes to two event names suffixed with an id, and OnDestroy unsubscribes those names using
 * the same stored id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ValkyrjaItemNode : UIPoolListNode {
	[UIComponentAttribute("TitleLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mTitleLabel;
	[UIComponentAttribute("NameLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mNameLabel;
	[UIComponentAttribute("LockNameLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mLockNameLabel;
	[UIComponentAttribute("Name", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mNameObj;
	[UIComponentAttribute("Lock", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mLockObj;
	[UIComponentAttribute("Stars", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mStarsObj;
	/// <summary>
	/// Not bound by attribute; Awake takes it from mStarsObj.
	/// </summary>
	private UIGrid mStarGrid;
	[UIComponentAttribute("UnlockCondLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mUnlockCondLabel;
	[UIComponentAttribute("LvLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mLvLabel;
	[UIComponentAttribute("Star1", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mStar1;
	[UIComponentAttribute("Star2", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mStar2;
	[UIComponentAttribute("Star3", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mStar3;
	[UIComponentAttribute("Star4", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mStar4;
	[UIComponentAttribute("Star5", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mStar5;
	[UIComponentAttribute("Star6", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mStar6;
	[UIComponentAttribute("Stars/Star1/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
	private GameObject mStarObj1;
	[UIComponentAttribute("Stars/Star2/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
	private GameObject mStarObj2;
	[UIComponentAttribute("Stars/Star3/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
	private GameObject mStarObj3;
	[UIComponentAttribute("Stars/Star4/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
	private GameObject mStarObj4;
	[UIComponentAttribute("Stars/Star5/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
	private GameObject mStarObj5;
	[UIComponentAttribute("Stars/Star6/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
	private GameObject mStarObj6;
	[UIComponentAttribute("LineupSprite", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mLineupObj;
	[UIComponentAttribute("Line", UIComponentAttribute.E_KeyType.Name)]
	private CenterizedWidgetContainer mRepos;
	[UIComponentAttribute("UnlockItem", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mUnlockItemObj;
	[UIComponentAttribute("SoulIconTexture", UIComponentAttribute.E_KeyType.Name)]
	private UITexture mIconTexture;
	[UIComponentAttribute("SoulProgress", UIComponentAttribute.E_KeyType.Name)]
	private UIProgressBar mSoulProgress;
	[UIComponentAttribute("ProgressLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mSoulValueLabel;
	[UIComponentAttribute("UnlockSprite", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mUnlockObj;
	[UIComponentAttribute("SourceBgSprite", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mSourceObj;
	[UIComponentAttribute("UnlockNameLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mUnlockNameLabel;
	[UIComponentAttribute("UnlockAnim", UIComponentAttribute.E_KeyType.Name)]
	private UIAnimController mUnlockAnim;
	[UIComponentAttribute("Notification", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mNotification;
	[UIComponentAttribute("UI_AmbitPage_ketupo_glow", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mLockEffectObj;
	/// <summary>
	/// Slot containers in Star1 to Star6 order, shown or hidden by max rank; mStarObjList holds the
	/// filled sprite inside each slot in the same order, so index i is the same star in both lists.
	/// </summary>
	private List<GameObject> mStarList=new List<GameObject>();
	private List<GameObject> mStarObjList=new List<GameObject>();
	/// <summary>
	/// Only a starting value; Refresh replaces it with the max rank for the entry's ID.
	/// </summary>
	private int mMaxStar=6;
	private void Awake() {
		UIComponentAttribute.InitComponents(gameObject,this);
		mStarGrid=mStarsObj.GetComponent<UIGrid>();
		mStarObjList.Add(mStarObj1);
		mStarObjList.Add(mStarObj2);
		mStarObjList.Add(mStarObj3);
		mStarObjList.Add(mStarObj4);
		mStarObjList.Add(mStarObj5);
		mStarObjList.Add(mStarObj6);
		mStarList.Add(mStar1);
		mStarList.Add(mStar2);
		mStarList.Add(mStar3);
		mStarList.Add(mStar4);
		mStarList.Add(mStar5);
		mStarList.Add(mStar6);
		// EventDelegate.Set clears the trigger's click list before adding the handler, so each
		// trigger calls exactly one method.
		EventDelegate.Set(mSourceObj.AddComponent<UIEventTrigger>().onClick,OnSource);
		EventDelegate.Set(mUnlockObj.AddComponent<UIEventTrigger>().onClick,OnUnlock);
	}

	public ValkyrjaItemModel Data
	{
		get{
			// The as-cast gives null when m_data holds another type, and Refresh and the click
			// handlers read Data without a null check.
			return this.m_data as ValkyrjaItemModel;
		}
	}

	public override void Refresh(){
		mTitleLabel.text=Data.Title;
		mNameLabel.text=Data.Name;
		mLockNameLabel.text=Data.Name;
		// Shown by default; hidden only in the unlock-item branch below.
		mLockNameLabel.gameObject.SetActive(true);
		mLockObj.SetActive(Data.IsLocked);
		mNameObj.SetActive(!Data.IsLocked);
		mStarsObj.SetActive(!Data.IsLocked);
		mLvLabel.text=Data.Level.ToString();
		mUnlockCondLabel.text=Data.LockCondHint;
		// Example: max rank 4 and rank 2 make slots 0 to 3 visible with sprites 0 and 1 lit; the
		// second loop hides slots 4 and 5. The Count checks skip indices past six.
		mMaxStar=ValkyrjaHelper.GetValkyrjaMaxRank(Data.ID);
		for(int i=0;i<mMaxStar;i++){
			if(i<mStarList.Count){
				mStarList[i].SetActive(true);
			}
			if(i<mStarObjList.Count){
				mStarObjList[i].SetActive(i<Data.Rank);
			}
		}
		for(int i=mMaxStar;i<mStarList.Count;i++){
			mStarList[i].SetActive(false);
		}
		mLineupObj.SetActive(Data.IsLineup);
		mUnlockCondLabel.text=Data.LockCondHint;
		mRepos.Reposition();
		mUnlockNameLabel.text=Data.Name;
		// When unlock items are required, this branch overrides the lock, name and star visibility
		// set above, so the lock panel follows the item count rather than IsLocked.
		if(Data.UnlockItemNum>0){
			mUnlockItemObj.SetActive(true);
			mNameObj.SetActive(false);
			mStarsObj.SetActive(false);
			mNameObj.SetActive(false);
			mLockNameLabel.gameObject.SetActive(false);
			int curCount=Data.UnlockItemCount;
			int needCount=Data.UnlockItemNum;
			// needCount is positive in this branch, so there is no division by zero; 3 held of 10
			// gives 0.3 and the label "3/10".
			mSoulProgress.value=((float)curCount)/((float)needCount);
			mSoulValueLabel.text=curCount+"/"+needCount;
			// Unlock button and glow appear only once the held count reaches the need, matching
			// CanUnlock's count check.
			mUnlockObj.SetActive(curCount>=needCount);
			mLockObj.SetActive(curCount<needCount);
			mLockEffectObj.SetActive(curCount>=needCount);
			// The icon arrives through a callback, so the texture is set whenever loading
			// finishes, not during Refresh.
			Single<ResourceLoad.TextureHandler>.Instance.LoadIconByPicID(Data.UnlockItemId,(texture)=>{
				mIconTexture.mainTexture=texture;
			});

		}else{
			// Here mLockObj keeps the IsLocked state set earlier.
			mUnlockItemObj.SetActive(false);
			mLockEffectObj.SetActive(false);
		}
		mNotification.SetActive(Data.CanLevelUpRankUp);
	}

	private void OnSource(){
		// The page request is one '&'-separated string: page name, unlock item ID, 0, item type,
		// an empty field, then the source flags.
		Single<GameCore.UIHandler>.Instance.ShowPage("ItemInfoPage"+"&"+Data.UnlockItemId+"&"+0+"&"+GameCore.ItemType.Item+"&"+string.Empty
			+"&"+"showBtnSources"+
			"&&&"+"showSources");
	}

	private void OnUnlock(){
		// The unlock request is sent first, then the background starts its first-show for the same
		// ID.
		ValkyrjaHelper.RequestUnlock(Data.ID);
		ValkyrjaBackground.Instance.FirstShow(Data.ID);
	}
	private void ShowFightValueChange(){
		FightValueChangeControl.ShowFightValueChange();
	}

	private int mEventId;
	/// <summary>
	/// The id is appended to fixed prefixes, so id 12 listens on "ValkyrjaLight12" and
	/// "ValkyrjaRankUpModal12"; it is stored so OnDestroy can build the same names.
	/// </summary>
	public void SetEventListener(int id){
		mEventId=id;
		Single<GameCore.EventManager>.Instance.AddListener("ValkyrjaLight"+id.ToString(),ValkyrjaLight);
		Single<GameCore.EventManager>.Instance.AddListener("ValkyrjaRankUpModal"+id.ToString(),ValkyrjaModel);
	}
	/// <summary>
	/// If SetEventListener was never called, mEventId is 0 and removal targets the names ending in
	/// "0".
	/// </summary>
	private void OnDestroy(){
		Single<GameCore.EventManager>.Instance.RemoveListener("ValkyrjaLight"+mEventId.ToString(),ValkyrjaLight);
		Single<GameCore.EventManager>.Instance.RemoveListener("ValkyrjaRankUpModal"+mEventId.ToString(),ValkyrjaModel);
	}

	/// <summary>
	/// Both handlers pass the stored id, not the current Data.ID, to the background.
	/// </summary>
	private void ValkyrjaLight(){
		ValkyrjaBackground.Instance.ValkyrjaLight(mEventId);
	}

	private void ValkyrjaModel(){
		ValkyrjaBackground.Instance.UnlockValkyrjaModel(mEventId);
	}
}
