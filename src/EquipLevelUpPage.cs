/*
 * Drives an equipment level-up screen. A selector lists equipment, the chosen item's key is stored
 * in this page's PageInfo arg, and RefreshView rebuilds the whole panel from that key. RefreshView
 * picks one of three layouts: nothing chosen, level at its limit, or upgradable; the last builds a
 * one-level-higher preview, cost views, success rate and failure hint. Enhancing may first ask for
 * confirmation, then sends a request whose response records the new level and starts success or
 * failure animations. Events raised elsewhere then lock input, play blacksmith animations, apply
 * the level and unlock input; mSyncBtn and mSyncModel decide what each resulting refresh resets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class EquipLevelUpPage : View {
	/// <summary>
	/// Static, so once the failure warning dialog has opened it stays suppressed for every later
	/// instance of this page for the rest of the process.
	/// </summary>
	private static bool ShowAlert = true;

	#region Ui Component

	[UIComponent("EquipSelectorPos")]
	private Transform mEquipEnhancePos;

	[UIComponent("EmptyContent")]
	private GameObject mEmptyContentObject;
	[UIComponent("EmptyEquipSlot")]
	private Transform mEmptyEquipSlot;
	[UIComponent("Hint")]
	private GameObject mHintObj;
	[UIComponent("HintLabel")]
	private UILabel mHintLabel;

	[UIComponent("PutOnContent")]
	private GameObject mPutOnContentObject;
	[UIComponent("ValueLabel")]
	private UILabel mSuccessfuleRateLabel;
	[UIComponent("CurEquipPos")]
	private Transform mCurEquipPos;
	/// <summary>
	/// Created in Awake and moved by RefreshView between mCurEquipPos and mEmptyEquipSlot,
	/// depending on which layout is shown.
	/// </summary>
	private ItemView mCurEquipItemUnit;
	[UIComponent("TargetEquipPos")]
	private Transform mTargetEquipPos;
	/// <summary>
	/// Shows the preview item one level above the current one, built from the shared temp entry
	/// under mLevelUpTargetEquipKey.
	/// </summary>
	private ItemView mTargetEquipItemUnit;
	[UIComponent("RemoveBtn")]
	private GameObject mRemoveBtnObject;

	[UIComponent("LevelProgress")]
	private UIProgressBar mLevelProgress;
	[UIComponent("PointsWithBg")]
	private GameObject mPointsWithBg;
	[UIComponent("LevelPoints")]
	private GameObject mLevelPointsObj;
	[UIComponent("LvPointsLabel")]
	private UILabel mLvPointsLabel;
	[UIComponent("EquipLvPoint")]
	private UIGrid mEquipLvPoints;
	[UIComponent("Dot")]
	private GameObject mDotObject;
	/// <summary>
	/// The scene's own dot, used as the template that SetLvPoints clones; mDotViewList grows to the
	/// largest count ever requested and is never trimmed.
	/// </summary>
	private DotNode mDotView;
	private List<DotNode> mDotViewList = new List<DotNode>();

	[UIComponent("VisualEffectHintLabel")]
	private UILabel mVisualEffectHintLabel;

	[UIComponent("InsureItemNode")]
	private GameObject mInsureItemNodeObject;
	[UIComponent("ConsumeItemPos")]
	private Transform mConsumeItemPos;
	private ConsumeItemView mInsureItemView;
	[UIComponent("ConsumItemsGrid")]
	private Transform mConsumItemsGridTrans;
	[UIComponent("ConsumeItemPos1")]
	private Transform mConsumeItemPos1;
	[UIComponent("ConsumeItemPos2")]
	private Transform mConsumeItemPos2;
	[UIComponent("ConsumeItemPos3")]
	private Transform mConsumeItemPos3;
	/// <summary>
	/// Filled in Awake with the three slot transforms and paired by index with mConsumeItemViews;
	/// RefreshView hides slots past the number of cost items.
	/// </summary>
	private List<Transform> mConsumeItemPosList = new List<Transform>();
	private List<ConsumeItemView> mConsumeItemViews = new List<ConsumeItemView>();
	[UIComponent("ContentSprite")]
	private SpriteAutoResize mContentMeasure;
	[UIComponent("ResourceCostUnit")]
	private GameObject mResourceCostObject;
	private ResourceCostUnit mResourceCostView;
	[UIComponent("EnhanceButton")]
	private BtnView mEnhanceBtn;
	private BtnModel mEnhanceBtnModel = new BtnModel();

	[UIComponent("UI_EquipLevelUp_01")]
	private GameObject mRollEffectObj;
	[UIComponent("glow_final")]
	private GameObject mHighlightEffectObj;
	[UIComponent("LeftContent/UI_EquipLevelUp_Success", true)]
	private GameObject mSuccessEffectObj;
	[UIComponent("LeftContent/UI_EquipLevelUp_failure", true)]
	private GameObject mFailureEffectObj;

	[UIComponent("InsureItemHintLabel")]
	private UILabel mInsureItemHintLabel;
	[UIComponent("MaxPreviewHintLabel")]
	private GameObject mMaxPreviewHintLabelObj;
	[UIComponent("SuccessfulRate")]
	private GameObject mSuccessfulRateObj;
	[UIComponent("SuccessfulMsg")]
	private Transform mSuccessfulMsgTrans;
	[UIComponent("MaxLevelHintLabel")] 
	private GameObject mMaxLevelHintLabelObj;
	[UIComponent("LevelLabel")]
	private GameObject mLevelLabelObj;

	[UIComponent("BlacksmithAnim")]
	private UIAnimController mLevelUpAnim;
	[UIComponent("SuccessAnim")]
	private UIAnimController mSuccessAnim;
	[UIComponent("FailureAnim")]
	private UIAnimController mFailureAnim;
	[UIComponent("BlacksmithSkipAnim")]
	private UIAnimController mLevelUpSkipAnim;
	[UIComponent("SuccessSkipAnim")]
	private UIAnimController mSuccessSkipAnim;
	[UIComponent("FailureSkipAnim")]
	private UIAnimController mFailureSkipAnim;

	[UIComponent("FailHintLabel")]
	private UILabel mFailHintLabel;
	[UIComponent("PercentLabel")]
	private UILabel mPercentLabel;
	[UIComponent("EffectLabel")]
	private UILabel mEffectLabel;
	[UIComponent("AddAttrLabel")]
	private UILabel mAddAttrLabel;
	[UIComponent("SkipHintLabel")]
	private GameObject mSkipHintLabelObj;
	[UIComponent("MaskSprite")]
	private UIButton mMaskBtn;

	private EquipSelector mEquipSelector;
	private EventDelegate mSelectDelegate;
	/// <summary>
	/// Taken from mEquipData on each upgradable refresh; when it is null the cost, rate and
	/// fail-hint widgets keep whatever they last showed.
	/// </summary>
	private JDequipLv mEquipLvUpInfo;
	private EquipData mEquipData;
	private ConsumeItemModel mInsureItemModel; //Equipment enhance protect item
	/// <summary>
	/// Level reported by the server in OnEnhanceResponse; EquipLevelSync later writes it into
	/// mEquipData.
	/// </summary>
	private int mTargetLv;

	/// <summary>
	/// Key of the temp copy in GameInfo.UserInfo.TempEquipDataList; RefreshView adds the entry once
	/// and then overwrites the same entry on every refresh.
	/// </summary>
	private string mLevelUpTargetEquipKey = "LevelUpTargetEquipKey";
	/// <summary>
	/// Set by OnSkip so a level-up sequence can be skipped only once; InputLock and InputUnlock
	/// clear it for the next sequence.
	/// </summary>
	private bool mSkipLock = false;
	/// <summary>
	/// While false, RefreshView leaves the enhance button and the success/failure animations
	/// untouched; EquipLevelSync clears it mid-sequence and InputUnlock sets it back.
	/// </summary>
	private bool mSyncBtn = true;
	/// <summary>
	/// Result of the last server response; picks both the normal and the skip variants of the
	/// blacksmith animations.
	/// </summary>
	private bool mIsSuccessful = true;
	/// <summary>
	/// EquipLevelSync clears this so its refresh skips ShowNpc; RefreshView sets it back to true
	/// near its end.
	/// </summary>
	private bool mSyncModel = true;
	#endregion

	#region  trigger
	private void Awake() {
		// Must run first: it binds the UIComponent fields that every line below dereferences.
		UIComponentAttribute.InitComponents(gameObject, this);
		//UpPart
		GameCore.UIHandler.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components);
		Component selectorUnit = GameCore.UIHandler.Instance.CreateUnit("EquipSelectorUnit", typeof(EquipSelector), mEquipEnhancePos, 1, Components);
		selectorUnit.transform.localPosition = Vector3.zero;
		mEquipSelector = selectorUnit as EquipSelector;
		mSelectDelegate = new EventDelegate(OnEquipSelected);
		// mSelectDelegate is passed twice, so both selector callbacks land in OnEquipSelected; the
		// two convertors build node models for equipped and bag items, and the compare method
		// orders them.
		mEquipSelector.SetInfo(string.Empty, mSelectDelegate, mSelectDelegate, SelfEquipConvertor, BagEquipConvertor, EquipFilter, EquipNodeModelCompareMethed,null,null);
		mEquipSelector.SetGuideType(6);

		//DownPart
		mCurEquipItemUnit = GameCore.UIHandler.Instance.CreateUnit("ItemUnit", typeof(ItemView), mCurEquipPos, (int)UIZOrder.UIZO_Bottom + 5, Components) as ItemView;
		// Both item views are display-only (CanOperate false) and hide their name labels.
		mCurEquipItemUnit.NameLabel.enabled = true;
		mCurEquipItemUnit.CanOperate = false;
		mCurEquipItemUnit.NameLabel.gameObject.SetActive(false);
		mTargetEquipItemUnit = GameCore.UIHandler.Instance.CreateUnit("ItemUnit", typeof(ItemView), mTargetEquipPos, (int)UIZOrder.UIZO_Bottom + 5, Components) as ItemView;
		mTargetEquipItemUnit.NameLabel.enabled = true;
		mTargetEquipItemUnit.CanOperate = false;
		mTargetEquipItemUnit.NameLabel.gameObject.SetActive(false);

		// The existing dot becomes entry 0 of mDotViewList so SetLvPoints can reuse it before
		// cloning more.
		mDotView = mDotObject.AddComponent<DotNode>();
		mDotViewList.Add(mDotView);
		mResourceCostView = mResourceCostObject.AddComponent<ResourceCostUnit>();

		mInsureItemView = GameCore.UIHandler.Instance.CreateUnit("ConsumeItem", typeof(ConsumeItemView), mConsumeItemPos, (int)UIZOrder.UIZO_Bottom + 3, Components) as ConsumeItemView;
		mInsureItemView.ItemView.CanOperate = false;
		mInsureItemView.ItemView.ShowSourcesBtn = true;
		// Moves the insurance toggle and widens its box collider so a larger area around it reacts
		// to taps.
		mInsureItemView.Toggle.transform.localPosition = new Vector3(121.6f, -1.7f);
		(mInsureItemView.Toggle.GetComponent<Collider>() as BoxCollider).center = new Vector3(-17.69f, 3.4f);
		(mInsureItemView.Toggle.GetComponent<Collider>() as BoxCollider).size = new Vector3(116.0f, 105.0f);
		// Each insurance toggle change runs OnToggle, which animates the rate and rebuilds the
		// page.
		EventDelegate.Add(mInsureItemView.Toggle.onChange, OnToggle);
		mConsumeItemPosList.Add(mConsumeItemPos1);
		mConsumeItemPosList.Add(mConsumeItemPos2);
		mConsumeItemPosList.Add(mConsumeItemPos3);
		// One ConsumeItemView per slot, so view i always sits under mConsumeItemPosList[i];
		// RefreshView relies on that to hide a slot via the view's parent.
		for (int i = 0; i < mConsumeItemPosList.Count; i++) {
			mConsumeItemViews.Add(GameCore.UIHandler.Instance.CreateUnit("ConsumeItem", typeof(ConsumeItemView), mConsumeItemPosList[i], (int)UIZOrder.UIZO_Bottom + 3, Components) as ConsumeItemView);
			mConsumeItemViews[i].ItemView.CanOperate = false;
			mConsumeItemViews[i].ItemView.ShowSourcesBtn = true;
		}

		GameCore.UIHandler.Instance.AddControl("EquipLevelUpPage", "TopBar", (int)UIZOrder.UIZO_Top);
		// When the TabMenu control is created, the callback initializes the shared tab list and
		// selects the first tab.
		GameCore.UIHandler.Instance.AddControl("EquipLevelUpPage", "TabMenu", (int)UIZOrder.UIZO_Bottom + 0, delegate(GameObject go) {
			TabMenu t = go.GetComponent<TabMenu>();
			EquipHelper.InitializeTabModelList();
			t.Initalize(EquipHelper.TabModelList);
			t.Selector.Select(0);
		});

		mEnhanceBtnModel.LabelMsg = Localization.Get("EquipLevelUpBtn");
		mEnhanceBtnModel.EventHandler = new EventDelegate(OnEnhance);

		// Clears the page arg and refreshes, which brings back the empty layout.
		UIEventListener.Get(mRemoveBtnObject).onClick = OnRemoveEquip;

		// The mask button is the skip overlay; it stays hidden until InputLock shows it.
		EventDelegate.Set(mMaskBtn.onClick, OnSkip);
		mMaskBtn.gameObject.SetActive(false);

		// These four listeners are removed in OnDestroy with the same delegates, so any listener
		// added here needs a matching removal there.
		GameCore.EventManager.Instance.AddListener("PlayBlacksmithAnim", PlayBlacksmithAnim);
		GameCore.EventManager.Instance.AddListener("EquipLevelSync", EquipLevelSync);
		GameCore.EventManager.Instance.AddListener("EquipLvUpInputLock", InputLock);
		GameCore.EventManager.Instance.AddListener("EquipLvUpInputUnlock", InputUnlock);
	}

	public override void RefreshView() {
		base.RefreshView();

		if (mSyncModel) {
			MonoSingle<UIScene>.Instance.ShowNpc(10002,true);
			mSyncModel = true;
		}

		PageInfo pageInfo = GameCore.UIHandler.Instance.GetPageInfo("EquipLevelUpPage");
		// Only the first '&'-separated part is used as the equip key; "abc&x" gives "abc", and an
		// empty arg gives an empty key.
		string[] args = string.IsNullOrEmpty(pageInfo.arg) ? new string[] { } : pageInfo.arg.Split(new char[] { '&' });
		string equipKey = string.Empty;
		if (args.Length >= 1) {
			equipKey = args[0];
		}

		mSuccessEffectObj.SetActive(false);
		mFailureEffectObj.SetActive(false);

		// The lookup result decides the layout: IsEmpty first, then lv compared with Data.lvLimit.
		mEquipData = GameInfo.UserInfo.GetEquipData(equipKey);
		mEquipSelector.RefreshView();
		// Empty layout: 15 unlit dots, hint shown, and the current item view moved into the empty
		// slot.
		if (mEquipData.IsEmpty) {
			mEmptyContentObject.SetActive(true);
			mPutOnContentObject.SetActive(false);
			SetLvPoints(0, 15, false);
			mHintObj.SetActive(true);
			mLvPointsLabel.gameObject.SetActive(false);
			mLevelLabelObj.SetActive(false);
			mRollEffectObj.SetActive(true);
			mHighlightEffectObj.SetActive(false);
			mSuccessfulRateObj.SetActive(false);
			mMaxPreviewHintLabelObj.SetActive(false);

			ItemModel curModel = new ItemModel();
			curModel.SetInfo(mEquipData,false);
			mCurEquipItemUnit.Initialize(curModel);
			mCurEquipItemUnit.transform.parent = mEmptyEquipSlot;
			mCurEquipItemUnit.transform.localPosition = Vector3.zero;
		} else if (mEquipData.lv >= mEquipData.Data.lvLimit) {
			//Equipment reach the limit
			mEmptyContentObject.SetActive(true);
			mPutOnContentObject.SetActive(false);
			// Limit layout: every dot lit, and the label repeats the level on both sides, e.g. lv
			// 10 shows "10/10" all in yellow.
			SetLvPoints(mEquipData.lv, mEquipData.lv, false);
			mLevelLabelObj.SetActive(true);
			mLvPointsLabel.gameObject.SetActive(true);
			mLvPointsLabel.text = string.Format("[FFFF00]{0}/{0}", mEquipData.lv);
			mHintObj.SetActive(false);
			mHintLabel.text = Localization.Get("EquipReachLimitLv");
			mSuccessfulRateObj.SetActive(true);
			mSuccessfulRateObj.transform.localPosition = new Vector3(-216, 15, 0);
			mFailHintLabel.text = string.Empty;
			mSuccessfulMsgTrans.gameObject.SetActive(false);
			mMaxLevelHintLabelObj.SetActive(true);
			mAddAttrLabel.gameObject.SetActive(false);

			ItemModel curModel = new ItemModel();
			curModel.SetInfo(mEquipData,false);
			mCurEquipItemUnit.Initialize(curModel);
			mCurEquipItemUnit.transform.parent = mEmptyEquipSlot;
			mCurEquipItemUnit.transform.localPosition = Vector3.zero;
			mRollEffectObj.SetActive(true);
			mHighlightEffectObj.SetActive(true);
			mHighlightEffectObj.transform.localPosition = new Vector3(4.6f,2.5f,0);
			mMaxPreviewHintLabelObj.SetActive(true);
		} else {
			mEmptyContentObject.SetActive(false);
			mPutOnContentObject.SetActive(true);

			ItemModel curModel = new ItemModel();
			ItemModel targetModel = new ItemModel();
			curModel.SetInfo(mEquipData,false);
			// The preview is a copy of the real item stored under the temp key, so it never shares
			// the real item's key; both the temp data and the preview model are raised one level,
			// e.g. lv 4 previews as 5.
			if (!GameInfo.UserInfo.TempEquipDataList.ContainsKey(mLevelUpTargetEquipKey)) {
				GameInfo.UserInfo.TempEquipDataList.Add(mLevelUpTargetEquipKey, new EquipData());
			}
			GameInfo.UserInfo.TempEquipDataList[mLevelUpTargetEquipKey].CopyFrom(mEquipData);
			GameInfo.UserInfo.TempEquipDataList[mLevelUpTargetEquipKey].key = mLevelUpTargetEquipKey;
			var tempTargetEquipData = GameInfo.UserInfo.TempEquipDataList[mLevelUpTargetEquipKey];
			tempTargetEquipData.IsEquiped = mEquipData.IsEquiped;
			targetModel.SetInfo(tempTargetEquipData,false);
			GameInfo.UserInfo.TempEquipDataList[mLevelUpTargetEquipKey].lv++;
			targetModel.Lv++;
			mCurEquipItemUnit.Initialize(curModel);
			mCurEquipItemUnit.transform.parent = mCurEquipPos;
			mCurEquipItemUnit.transform.localPosition = Vector3.zero;
			mTargetEquipItemUnit.Initialize(targetModel);
			mEffectLabel.alpha = 1.0f;
			mSuccessfuleRateLabel.alpha = 1.0f;
			mPercentLabel.alpha = 1.0f;
			mAddAttrLabel.alpha = 0.0f;

			int curLevel = curModel.Lv;
			int levelLimited = mEquipData.Data.lvLimit;
			// In inherit mode the bar shows curLevel/limit; otherwise the dots show curLevel + 1
			// with the last one animated, e.g. lv 4 and limit 15 light dots 1–5 and pulse dot 5.
			SetLvPoints(EquipHelper.IsEquipInhert ? curLevel : curLevel + 1, levelLimited, true);
			mLevelLabelObj.SetActive(true);
			mLvPointsLabel.gameObject.SetActive(true);
			// Only the current level is colored, e.g. "4/15" with 4 in yellow.
			mLvPointsLabel.text = string.Format("[FFFF00]{0}[-]/{1}", curLevel, levelLimited);
			mSkipHintLabelObj.SetActive(!GuideCenter.Instance.IsInForceGuide);
			mRollEffectObj.SetActive(true);
			mHighlightEffectObj.SetActive(true);
			mHighlightEffectObj.transform.localPosition = new Vector3(82.34f, 5.80f, 0);

			mEquipLvUpInfo = mEquipData.EquipLvUpInfo;
			if (mEquipLvUpInfo != null) {
				mInsureItemModel = new ConsumeItemModel(new CostResource() {
					id = mEquipLvUpInfo.insure.i,
					num = mEquipLvUpInfo.insure.a
				}, true);
				List<ConsumeItemModel> items = new List<ConsumeItemModel>();
				List<ResourceCostModel> golds = new List<ResourceCostModel>();
				// Cost entries pass through ConsumItemFilter, which returns true for id 0 and for
				// the gold id; gold is shown separately below from gbCost.
				mEquipLvUpInfo.cost.ConvertToList<EquipLvCostInfo, ConsumeItemModel>(ref items, ConsumeItemConvertor, ConsumItemFilter);
				ResourceCostModel goldCost = new ResourceCostModel();
				goldCost.HeadMsg = Localization.Get("EquipCostHead");
				int rawGoldCost = mEquipLvUpInfo.gbCost;
				// The gold price is gbCost times the helper's factor, rounded down: 333 × 0.5 =
				// 166.5 becomes 166.
				goldCost.Price = Mathf.FloorToInt(rawGoldCost * EquipHelper.LevelUpGoldCostFactor(mEquipData));
				goldCost.ResourceId = UserData.UserInfoMap["gb"];
				golds.Add(goldCost);
				// The insurance row appears only for a non-empty model with a positive count; the
				// cost grid shifts left while that row is active in the hierarchy.
				mInsureItemNodeObject.SetActive(!mInsureItemModel.IsEmpty && mInsureItemModel.CostCount > 0);
				mInsureItemView.Initialize(mInsureItemModel);
				mInsureItemView.Toggle.value = EquipHelper.InsureItemApply;
				mConsumItemsGridTrans.localPosition = mInsureItemNodeObject.activeInHierarchy ? new Vector3(-38.4f,-114.38f,0 ) : new Vector3(5.3f,-114.38f,0 );
				// The hint turns red when the insurance item count is short.
				string color = mInsureItemModel.IsEnough ? "[FFFFFF]" : "[FF1919]";
				mInsureItemHintLabel.text = color + Localization.Get("EquipInsureItemHint");
				for (int i = 0; i < mConsumeItemViews.Count; i++) {
					if (i < items.Count) {
						mConsumeItemViews[i].transform.parent.gameObject.SetActive(true);
						mConsumeItemViews[i].Initialize(items[i]);
					} else {
						mConsumeItemViews[i].transform.parent.gameObject.SetActive(false);
					}
				}
				mContentMeasure.Resize();
				if (golds.Count > 0) {
					mResourceCostObject.SetActive(true);
					mResourceCostView.Initialize(golds[0]);
				} else {
					mResourceCostObject.SetActive(false);
				}

				// The button is enabled only if every listed item and the gold cost are
				// affordable; with no items, gold alone decides.
				bool outcome = true;
				for (int i = 0; i < items.Count; i++) {
					outcome = outcome && items[i].IsEnough;
				}
				if (golds.Count > 0) {
					outcome = outcome && golds[0].IsEnough;
				}
				mEnhanceBtnModel.IsEnabled = outcome;

				mSuccessfulRateObj.SetActive(true);
				mSuccessfulMsgTrans.gameObject.SetActive(true);
				mMaxLevelHintLabelObj.SetActive(false);
				mAddAttrLabel.gameObject.SetActive(true);
				
				// The insured rate replaces the base rate while the toggle is on.
				int successRate = mInsureItemView.IsToggle ? mEquipLvUpInfo.insure.rate : mEquipLvUpInfo.rate;
				mSuccessfuleRateLabel.text = successRate.ToString();

				// Relocalizing and updating anchors first lets the bounds measured next reflect
				// the new text widths.
				UIRoot.Broadcast("OnLocalize");
				mSuccessfuleRateLabel.UpdateAnchors();
				mPercentLabel.UpdateAnchors();

				// Shifting by the negative bounds center keeps the rate message centered on its
				// parent whatever the text width.
				Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(mSuccessfulMsgTrans);
				mSuccessfulMsgTrans.localPosition = new Vector3(-bounds.center.x
					, mSuccessfulMsgTrans.localPosition.y
					, mSuccessfulMsgTrans.localPosition.z);

				// Below 100% a fail hint is shown: insured keeps the level (change 0, so the
				// "unchanged" text); uninsured drops to failLv, e.g. level 7 with failLv 5 formats
				// -2.
				if (successRate < 100) {
					mSuccessfulRateObj.transform.localPosition = new Vector3(-216, 43, 0);
					int newCurLevel = mInsureItemView.IsToggle ? curLevel : mEquipLvUpInfo.failLv;
					int changedValue = newCurLevel - curLevel;
					mFailHintLabel.text = (changedValue < 0) ? string.Format(Localization.Get("EquipLvUpFailHint"), changedValue) : Localization.Get("EquipLvUpFailUnchangeHint");
				} else {
					mSuccessfulRateObj.transform.localPosition = new Vector3(-216, 15, 0);
					mFailHintLabel.text = string.Empty;
				}
			}
		}

		// Skipped during EquipLevelSync's refresh so the button stays disabled and the running
		// result animation keeps playing.
		if (mSyncBtn) {
			mEnhanceBtn.Initialize(mEnhanceBtnModel);
			mSuccessAnim.Stop();
			mFailureAnim.Stop();
		}

		// The scene variant is 1 only when the key is exactly "1".
		EquipHelper.SetupEquipEnhanceScene(equipKey == "1" ? 1 : 0);
		mSyncModel = true;

		// Inherit mode swaps the dot strip for the progress bar, hides the bag tab and hides the
		// level points when nothing is selected.
		mLevelProgress.gameObject.SetActive(EquipHelper.IsEquipInhert);
		mPointsWithBg.SetActive(!EquipHelper.IsEquipInhert);
		mVisualEffectHintLabel.text = Localization.Get(EquipHelper.IsEquipInhert ? "EquipLevelUpInhertHint" : "EquipLevelUpVisualHint");
		if (EquipHelper.IsEquipInhert) {
			mEquipSelector.HideBagTab();
			mLevelPointsObj.SetActive(!mEquipData.IsEmpty);
		}
	}

	/// <summary>
	/// Inherit mode only sets the bar to numPoints/maxPoints. Otherwise, for numPoints 3 and
	/// maxPoints 5, dots 0–2 are lit, dot 2 pulses when anim is set, dots 3–4 show unlit, and any
	/// extra pooled dots are hidden before the grid repositions.
	/// </summary>
	void SetLvPoints(int numPoints, int maxPoints,bool anim = false) {
		if (EquipHelper.IsEquipInhert) {
			mLevelProgress.value = (float)numPoints / maxPoints;
			return;
		}

		for (int i = 0; i < maxPoints; i++) {
			if (i >= mDotViewList.Count) {
				// Clones the template under its own parent, so new dots join the same grid.
				GameObject newObj = GameCore.UIHandler.Instance.Instantiate(mDotView.gameObject, mDotView.transform.parent);
				mDotViewList.Add(newObj.GetComponent<DotNode>());
			}
			mDotViewList[i].DotSprite.gameObject.SetActive(i < numPoints);
			if (i == numPoints - 1 && anim) {
				mDotViewList[i].PlayAnim();
			} else {
				mDotViewList[i].StopAnim();
			}
			mDotViewList[i].gameObject.SetActive(true);
		}
		for (int i = maxPoints; i < mDotViewList.Count; i++) {
			mDotViewList[i].gameObject.SetActive(false);
		}
		mEquipLvPoints.Reposition();
	}

	/// <summary>
	/// Clearing the arg makes RefreshView look up an empty key and show the empty layout.
	/// </summary>
	void OnRemoveEquip(GameObject go) {
		PageInfo info = GameCore.UIHandler.Instance.GetPageInfo("EquipLevelUpPage");
		info.arg = string.Empty;
		RefreshView();
	}

	/// <summary>
	/// Returns without action when no equipment is chosen.
	/// </summary>
	void OnEnhance() {
		if (mEquipData == null || mEquipData.IsEmpty)
			return;

		// Warns only while ShowAlert is set, insurance is off and the insurance item has a
		// positive count; ShowAlert is cleared as soon as the dialog opens, whichever answer
		// follows, and cancel sends nothing.
		if (ShowAlert && !mInsureItemModel.IsToggle && mInsureItemModel.CostCount > 0) {
			int level = mEquipLvUpInfo.failLv;
			string info = string.Format(Localization.Get("EquipLevelUpFailureWarningMsg"), level);
			GameCore.UIHandler.Instance.ShowDialog(
				DialogStyle.DS_ConfirmCancel, string.Empty, info,
				(msg) => {
				if (msg == "confirm") {
					RequestEnhance();
				}
			});
			ShowAlert = false;
		} else {
			RequestEnhance();
		}
	}

	/// <summary>
	/// Sends the session cookie, equipment key, whether it is equipped and whether insurance is
	/// toggled on now; the reply goes to OnEnhanceResponse.
	/// </summary>
	private void RequestEnhance() {
		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", (string)GameInfo.Cookie);
		arg.AddParam("ekey", mEquipData.key);
		arg.AddParam("equiped",GameInfo.UserInfo.IsEquiped(mEquipData.key) ? "1" : "0");
		arg.AddParam("insured",mInsureItemView.IsToggle ? "1" : "0");
		NetworkHandler.Instance.Request((uint)NetMsgNo.GET_EQUIPLVUP, arg, OnEnhanceResponse);
	}

	void OnEnhanceResponse(uint id, object msg) {
		IntMsg resultMsg = msg as IntMsg;
		// User data is synced from the response cache before the level is compared or attributes
		// are diffed.
		GameInfo.SyncUserDataAndGetResult(resultMsg.cache,false,false,false);
		mTargetLv = resultMsg.data;
				
		// A returned level not above mEquipData.lv counts as failure, e.g. lv 6 returning 6 or 5
		// fails and returning 7 succeeds; this method does not change mEquipData.lv itself.
		if (resultMsg.data <= mEquipData.lv) {
			mIsSuccessful = false;
			mFailureAnim.Play();
		} else {
			mIsSuccessful = true;
			mSuccessAnim.Play();
		}

		// A copy set to the new level is diffed against the current item; only positive changes
		// are listed as name:value pairs separated by spaces.
		EquipData tempEquipData = new EquipData();
		tempEquipData.CopyFrom(mEquipData);
		tempEquipData.lv = mTargetLv;
		List<AttrEffect> diffList = BasicHelper.DiffEffects(tempEquipData.AllAttrEffects, mEquipData.AllAttrEffects);
		string desc = string.Empty;
		for (int i = 0; i < diffList.Count; i++) {
			AttrEffect effect = diffList[i];
			if (effect.val > 0)
				desc += BasicHelper.AttrName(effect) + ":" + BasicHelper.EffectValue(effect, true) + " ";	
		}
		mAddAttrLabel.text = desc;
		// The result popup from the cache opens only after the level-up animation finishes, and
		// only when a cache was returned.
		mLevelUpAnim.Play(() => {
			if (resultMsg.cache != null)
				GameInfo.ShowResult(resultMsg.cache);
		});
	}

	/// <summary>
	/// Writes the server level into the real item and keeps its key in the arg, then refreshes with
	/// button and NPC syncing turned off.
	/// </summary>
	void EquipLevelSync() {
		mEquipData.SetLevel(mTargetLv);
		PageInfo info = GameCore.UIHandler.Instance.GetPageInfo("EquipLevelUpPage");
		info.arg = mEquipData.key;
		mSyncBtn = false;
		mSyncModel = false;
		RefreshView();
	}

	/// <summary>
	/// Maps a cost entry's id and amount to a consume item model.
	/// </summary>
	void ConsumeItemConvertor(EquipLvCostInfo data, ConsumeItemModel target) {
		target.SetInfo(new CostResource() {
			id = data.i,
			num = data.a
		}, false);
	}

	/// <summary>
	/// Returns true for id 0 and for the gold resource id.
	/// </summary>
	bool ConsumItemFilter(EquipLvCostInfo data) {
		if (data.i == 0 || data.i == UserData.UserInfoMap["gb"])
			return true;
		return false;
	}

	void GoldItemConvertor(EquipLvCostInfo data, ResourceCostModel target) {
		target.HeadMsg = Localization.Get("EquipCostHead");
		target.Price = data.a;
		target.ResourceId = data.i;
	}

	/// <summary>
	/// Returns true for every id except gold.
	/// </summary>
	bool GoldItemFilter(EquipLvCostInfo data) {
		if (data.i != UserData.UserInfoMap["gb"])
			return true;
		return false;
	}

	void OnEquipSelected() {
		// The tapped node is read from the pool's static current node; other node types are
		// ignored.
		EquipEnhanceNodeView node = UIPoolListNode.s_current as EquipEnhanceNodeView;
		if (node != null) {
			// Max-level equipment cannot be selected; the tap does nothing.
			if (node.Data.EquipData.IsMaxLevel) {
				return;
			}
			SoundMgr.GetSingle().play_se("ui_weaponput", false);
			PageInfo info = GameCore.UIHandler.Instance.GetPageInfo("EquipLevelUpPage");
			// Storing the UID as the arg is what makes RefreshView show this equipment.
			info.arg = node.Data.EquipModel.UID;
			RefreshView();
		}
	}

	void OnToggle() {
		// Animates the rate label toward the newly chosen rate, stores the choice in EquipHelper
		// so RefreshView restores the toggle, then rebuilds costs and hints.
		DigitalChangeEffect.Begin(mSuccessfuleRateLabel,mInsureItemView.IsToggle ? mEquipLvUpInfo.insure.rate : mEquipLvUpInfo.rate,10f);
		EquipHelper.InsureItemApply = mInsureItemView.Toggle.value;
		RefreshView();
	}

	/// <summary>
	/// Returns true only for null data.
	/// </summary>
	public static bool EquipFilter(EquipData data, int index) {
		if (data == null) {
			return true;
		}
		return false;
		
	}

	/// <summary>
	/// Orders nodes: non-max before max, then higher quality, lower type, lower weaponT for
	/// weapons, lower armorL for armor, higher EquipLevel, higher lv, higher id. Qualities 3 and 5
	/// give 5 − 3 = 2, so the quality-5 node comes first.
	/// </summary>
	private int EquipNodeModelCompareMethed(EquipEnhanceNodeModel equipModel1, EquipEnhanceNodeModel equipModel2) {
		if (equipModel1.EquipData.IsMaxLevel!=equipModel2.EquipData.IsMaxLevel) {
			return equipModel1.EquipData.IsMaxLevel ? 1 : -1;
		}

		if (equipModel2.EquipModel.Quality!=equipModel1.EquipModel.Quality) {
			return equipModel2.EquipModel.Quality - equipModel1.EquipModel.Quality;
		}

		var equip1 = equipModel1.EquipData.Data;
		var equip2 = equipModel2.EquipData.Data;
		if (equip1.type != equip2.type) {
			return equip1.type - equip2.type;
		}
		//武器
		if (equip1.type == (int)EquipType.WEAPON && equip1.weaponT!=equip2.weaponT) {
			return equip1.weaponT - equip2.weaponT;
		}
		//防具
		if (equip1.type == (int)EquipType.ARMOR && equip1.armorL!=equip2.armorL) {
			return equip1.armorL - equip2.armorL;
		}

		if (EquipHelper.EquipLevel(equipModel2.EquipData) != EquipHelper.EquipLevel(equipModel1.EquipData)) {
			return EquipHelper.EquipLevel(equipModel2.EquipData) - EquipHelper.EquipLevel(equipModel1.EquipData);
		}

		if (equipModel1.EquipData.lv!=equipModel2.EquipData.lv) {
			return equipModel2.EquipData.lv - equipModel1.EquipData.lv;
		}
		if (equip1.id != equip2.id) {
			return equip2.id - equip1.id;
		}
		return 0;
	}

	public void SelfEquipConvertor(EquipData data, EquipEnhanceNodeModel target, int index) {
		target.ID = index;
		// With no current equipment the key is compared with an empty string.
		target.IsSelected = data.key == (mEquipData != null ? mEquipData.key : string.Empty);
		target.EquipModel.SetInfo(data,false);
		target.EquipData = data;
		// Max-level items get a red limit hint; all others get the tap hint.
		target.Hint = data.IsMaxLevel ? ("[FF1919]" + Localization.Get("EquipReachLimitLv")) : Localization.Get("EquipEnhanceTapHint");
	}

	public void BagEquipConvertor(KeyValuePair<string, EquipData> data, EquipEnhanceNodeModel target, int index) {
		target.ID = index;
		// Same as SelfEquipConvertor, but the selection check uses the dictionary key.
		target.IsSelected = data.Key == (mEquipData != null ? mEquipData.key : string.Empty);
		target.EquipModel.SetInfo(data.Value,false);
		target.EquipData = data.Value;
		target.Hint = data.Value.IsMaxLevel ? ("[FF1919]" + Localization.Get("EquipReachLimitLv")) : Localization.Get("EquipEnhanceTapHint");
	}

	private void OnDestroy() {
		GameCore.EventManager.Instance.RemoveListener("PlayBlacksmithAnim", PlayBlacksmithAnim);
		GameCore.EventManager.Instance.RemoveListener("EquipLevelSync", EquipLevelSync);
		GameCore.EventManager.Instance.RemoveListener("EquipLvUpInputLock", InputLock);
		GameCore.EventManager.Instance.RemoveListener("EquipLvUpInputUnlock", InputUnlock);
	}

	/// <summary>
	/// Ignored unless this page is current; shows the skip overlay and disables the enhance button
	/// during the animation.
	/// </summary>
	private void InputLock() {
		if (GameCore.UIHandler.Instance.CurrentPageName != "EquipLevelUpPage")
			return;
		mSkipLock = false;
		mMaskBtn.gameObject.SetActive(true);
		mEnhanceBtnModel.IsEnabled = false;
		mEnhanceBtn.Initialize(mEnhanceBtnModel);
	}

	/// <summary>
	/// Hides the overlay and restores mSyncBtn, so the refresh reinitializes the button and stops
	/// the result animations before the fight value change is shown.
	/// </summary>
	private void InputUnlock() {
		if (GameCore.UIHandler.Instance.CurrentPageName != "EquipLevelUpPage")
			return;
		mSkipLock = false;
		mMaskBtn.gameObject.SetActive(false);
		mSyncBtn = true;
		RefreshView();
		FightValueChangeControl.ShowFightValueChange();
	}

	/// <summary>
	/// Picks the scene's blacksmith animation from the last response's outcome.
	/// </summary>
	private void PlayBlacksmithAnim() {
		if (mIsSuccessful) {
			MonoSingle<UIScene>.Instance.PlayBlacksmithSuccessAnim();
		}
		else {
			MonoSingle<UIScene>.Instance.PlayBlacksmithFailureAnim();
		}
	}

	private void PlayBlacksmithSkipAnim() {
		if (mIsSuccessful) {
			MonoSingle<UIScene>.Instance.PlayBlacksmithSkipSuccessAnim();
		}
		else {
			MonoSingle<UIScene>.Instance.PlayBlacksmithSkipFailureAnim();
		}
	}

	/// <summary>
	/// On the first tap it stops the running result and level-up animations and plays the skip
	/// variants for the same outcome; later taps do nothing until input is locked again.
	/// </summary>
	void OnSkip() {
		if (!mSkipLock) {
			mSuccessAnim.Stop();
			mFailureAnim.Stop();
			mLevelUpAnim.Stop();
			PlayBlacksmithSkipAnim();
			if (!mIsSuccessful) {
				mFailureSkipAnim.Play();
			} else {
				mSuccessSkipAnim.Play();
			}
			mLevelUpSkipAnim.Play();			
			mSkipLock = true;
		}
	}

	void Update() {
		// Pressing A shows the skip overlay.
		if (Input.GetKeyDown(KeyCode.A)) {
			mMaskBtn.gameObject.SetActive(true);
		}
	}
	#endregion
}
