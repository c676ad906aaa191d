/*
 * Leaderboard view with one tab per ScoreboardType value. Choosing a tab sets mCurTabId and runs
 * RefreshView, which fills the player panel and calls OnSwitachTab to request that ranking from
 * the server. Player rankings come in pages of mPageSize rows, capped at mMaxSize, and the next
 * page loads when the list is dragged to its end. The union ranking first loads the club's data
 * when a club is set. Each response goes to OnRankListResponse, which merges the rows, fills both
 * pools and runs RefreshView again, and mLastCurTabId stops that second pass from requesting
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;
using System;

public class ScoreboardPage : View
{
	[UIComponent("CloseButton", UIComponentAttribute.E_KeyType.Name)]
	private UIButton mCloseButton = null;

	[UIComponent("PlayerInfoUnit", UIComponentAttribute.E_KeyType.Name)]
	private PlayerInfoUnit mPlayerInfo = null;

	[UIComponent("ClubLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mClubLabel = null;

	[UIComponent("CurRankLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mCurRankLabel = null;
	
	[UIComponent("HintLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mHintLabel = null;

	[UIComponent("LevelObj", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mLevelObj = null;

	[UIComponent("FightValueObj", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mFightValueObj = null;

	[UIComponent("AchievementObj", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mAchievementObj = null;

	[UIComponent("UnionFightValueObj", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mUnionFightValueObj = null;

	[UIComponent("FightValueLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mFightValueLabel = null;

	[UIComponent("LevelLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mLevelLabel = null;

	[UIComponent("AchievementLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mAchievementLabel = null;

	[UIComponent("UnionFightValueLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mUnionFightValueLabel = null;

	[UIComponent("TypePoolList", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mTypePoolListObject = null;
	/// <summary>
	/// Both are taken from the TypePoolList object in Awake: the pool draws the tab models, and the
	/// selector reports the chosen one to OnTabSelect.
	/// </summary>
	private UIPoolList mTypePoolList = null;
	private SelectableContainer mTypeSelector = null;

	[UIComponent("TypeTab", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mTypeTabObject = null;
	private TypeTabView mTypeTab = null;

	[UIComponent("UnionNameLabel", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mUnionNameLabel = null;

	[UIComponent("UnionInfo", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mUnionInfoObj = null;

	[UIComponent("PlayerInfoUnit", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mPlayerInfoObj = null;

	[UIComponent("icon", UIComponentAttribute.E_KeyType.Name)]
	private UITexture mIcon = null;

	[UIComponent("Panel", UIComponentAttribute.E_KeyType.Name)]
	private UIPanel mHintPanel = null;

	[UIComponent("HintLabel2", UIComponentAttribute.E_KeyType.Name)]
	private UILabel mHintLabel2 = null;

	[UIComponent("ScrollBar", UIComponentAttribute.E_KeyType.Name)]
	private UIScrollBar mScrollBar = null;

	[UIComponent("SelfRank", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mSelfRankObj = null;

	[UIComponent("RankListPool", UIComponentAttribute.E_KeyType.Name)]
	private UIPoolList mRankListPool = null;

	[UIComponent("RankNode", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mRankNodeObejct = null;

	[UIComponent("RankListPool2", UIComponentAttribute.E_KeyType.Name)]
	private UIPoolList mRankListPool2 = null;
	
	[UIComponent("RankNode2", UIComponentAttribute.E_KeyType.Name)]
	private GameObject mRankNodeObejct2 = null;
	
	private List<GameObject> mTypeObjectList = new List<GameObject>();
	private List<TabModel> mTypeTabModels = new List<TabModel>();
	private List<ScoreboardItemModel> mRankModelList = new List<ScoreboardItemModel>();

	/// <summary>
	/// -1 means no tab chosen yet, and OnSwitachTab turns it into tab 0. mLastCurTabId starts at -2
	/// so the first call never matches it. OnDisable restores both values.
	/// </summary>
	private int mCurTabId = -1;
	private int mLastCurTabId = -2;

	/// <summary>
	/// Marquee speed in local units per second, used by Update.
	/// </summary>
	public float HintSpeed = 30f;

	/// <summary>
	/// With 20 and 100, the pages cover rows 0-19, 20-39, and so on up to 80-99. The union ranking
	/// instead asks once for rows 0 to mClubSize-1.
	/// </summary>
	private int mPageSize = 20;
	private int mMaxSize = 100;
	private int mClubSize = 10;
	private int mCurPage = 0;
	/// <summary>
	/// Ranking key sent for each tab id. Tab 3 has an empty key because the union ranking uses a
	/// different command.
	/// </summary>
	private Dictionary<int, string> mTypeArgMap = new Dictionary<int, string>()
	{
		{0,"userlv"},
		{1,"userap"},
		{2,"cjb"},
		{3,string.Empty},
	};

	/// <summary>
	/// Latest ranking payload. Its sort is shown plus one as the current rank, and -1 shows a dash.
	/// </summary>
	private ChallengersInfo mScoreboradInfo = new ChallengersInfo();

	public override bool FullScreen
	{
		get { return false; }
	}

	// Use this for initialization
	void Awake()
	{
		// Binds every [UIComponent] field by name, so it must run before anything below touches
		// those fields.
		UIComponentAttribute.InitComponents(gameObject, this);
		mTypeTab = mTypeTabObject.AddComponent<TypeTabView>();
		mTypeTab.gameObject.SetActive(false);
		mTypePoolList = mTypePoolListObject.GetComponent<UIPoolList>();
		mTypeSelector = mTypePoolListObject.GetComponent<SelectableContainer>();
		mRankNodeObejct.AddComponent<ScoreboardItemNode>();
		mRankNodeObejct.SetActive(false);
		mRankNodeObejct2.AddComponent<ScoreboardItemNode>();
		mRankNodeObejct2.SetActive(false);

		// Only the first model starts selected. The caption key uses the loop index, not the enum
		// value.
		Array array = Enum.GetValues(typeof(ScoreboardType));
		for (int i = 0; i < array.Length; i++) {
			TabModel tmp = new TabModel();
			tmp.IsSelected = i == 0;
			tmp.ID = (int)array.GetValue(i);
			tmp.TabName = Localization.Get("ScoreboardType" + i.ToString());
			mTypeTabModels.Add(tmp);
		}
		// Index i of this list is shown when mCurTabId equals i, so this order must match the tab
		// ids.
		mTypeObjectList.Add(mLevelObj);
		mTypeObjectList.Add(mFightValueObj);
		mTypeObjectList.Add(mAchievementObj);
		mTypeObjectList.Add(mUnionFightValueObj);

		mTypePoolList.Initialize(mTypeTabModels,UIPoolList.E_ScrollOption.ResetToZero);
		mTypeSelector.SelecableList = mTypeTabModels;
		mTypeSelector.SelectCallback = OnTabSelect;
		EventDelegate.Set(mCloseButton.onClick, delegate() 
		{
			Single<UIHandler>.Instance.ShowLastPage();
		});
		// Finishing a drag on the first rank list calls OnScrollBarFinished, which may load the
		// next page.
		mRankListPool.GetComponent<UIScrollView>().onDragFinished = this.OnScrollBarFinished;
	}

	public override void RefreshView()
	{
		base.RefreshView();

		mPlayerInfo.SetInfo(GameInfo.UserInfo.Name, (int)GameInfo.UserInfo.Occupation,
		                    GameInfo.UserInfo.Level, GameInfo.UserInfo.Vip,
		                   	-1, BasicHelper.GetHeadFrameId(GameInfo.UserInfo));
		
		if (GameInfo.UserInfo.club != null && GameInfo.UserInfo.club.id > 0) {
			mClubLabel.text = "<" + GameInfo.UserInfo.club.name + ">";
		} else {
			mClubLabel.text = string.Empty;
		}

		// Shows only the current tab's stat panel; while mCurTabId is -1, all of them are hidden.
		for (int i = 0; i < mTypeObjectList.Count; i++) {
			mTypeObjectList[i].SetActive(mCurTabId == i);
		}

		// For example, sort 0 shows "1" and sort -1 shows "-".
		mCurRankLabel.text = mScoreboradInfo.sort >= 0 ? (mScoreboradInfo.sort + 1).ToString() : "-";
		mFightValueLabel.text = GameInfo.UserInfo.FightValue.ToString();
		mLevelLabel.text = GameInfo.UserInfo.Level.ToString();
		mAchievementLabel.text = Single<AchievementData>.Instance.TotalCompPointNum.ToString();
		mUnionNameLabel.text = GameInfo.UserInfo.club != null && GameInfo.UserInfo.club.id > 0
			? GameInfo.UserInfo.club.name : string.Empty;

		mHintLabel.text = Localization.Get("ScoreboardHint" + mCurTabId.ToString());
		// Runs on every refresh, but the guard inside skips the request when the tab matches the
		// last requested one.
		OnSwitachTab(mCurTabId);
		// The union tab swaps the player panel for the union panel and sets the scrolling hint.
		// Other tabs clear the hint text, which stops Update from moving it.
		mPlayerInfoObj.SetActive(mCurTabId != (int)ScoreboardType.Union);
		mUnionInfoObj.SetActive(mCurTabId == (int)ScoreboardType.Union);
		if (mCurTabId == (int)ScoreboardType.Union) {
			mHintLabel2.text = Localization.Get("ScoreboardHint32");
		} else {
			mHintLabel2.text = string.Empty;
		}
	}

	private void Update()
	{
		if (string.IsNullOrEmpty(mHintLabel2.text)) {
			return;
		}
		mHintLabel2.transform.localPosition += Vector3.left * HintSpeed * Time.deltaTime;
		// Wraps once the label is fully past the left edge. With a view width of 400 and a label
		// width of 200, it wraps when x drops below -400 and restarts at x = 200.
		if (mHintLabel2.transform.localPosition.x < - mHintPanel.GetViewSize().x / 2 - mHintLabel2.width) {
			mHintLabel2.transform.localPosition = new Vector3(mHintPanel.GetViewSize().x / 2, mHintLabel2.transform.localPosition.y, mHintLabel2.transform.localPosition.z);
		}
	}

	private void OnSwitachTab(int tabId)
	{
		// A repeat of the same non-negative tab needs no new request.
		if (mCurTabId == mLastCurTabId && mCurTabId >= 0) {
			return;
		}

		if (tabId < 0) {
			tabId = 0;
		}

		mCurTabId = tabId;
		// Page 0 makes the response replace the list instead of appending to it.
		mCurPage = 0;

		if (mCurTabId != (int)ScoreboardType.Union) {
			NetworkArgument request1 = new NetworkArgument();
			request1.AddParam("$id", GameInfo.Cookie);
			request1.AddParam("key", mTypeArgMap[tabId]);
			request1.AddParam("start", "0");
			// The first page runs from row 0 to mPageSize-1, that is "0" to "19".
			request1.AddParam("end", (mPageSize - 1).ToString());
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_RANK, request1,
			                                OnRankListResponse);
		} else if (GameInfo.UserInfo.club == null) {
			RequestUnionFightValueScoreboard();
		} else {
			NetworkArgument request1 = new NetworkArgument();
			request1.AddParam("$id", GameInfo.Cookie);
			request1.AddParam("id", GameInfo.UserInfo.club.id);
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MAIN_DATA, request1,
			(id, msg) => {
				Single<UnionInfo>.Instance.union = (msg as UnionMainMsg).data;
				RequestUnionFightValueScoreboard();
			});
		}

		// This is recorded before any response arrives, so the RefreshView run by
		// OnRankListResponse returns at the guard above.
		mLastCurTabId = mCurTabId;
	}

	private void RequestUnionFightValueScoreboard()
	{
		if (Single<UnionInfo>.Instance.union != null) {
			mUnionFightValueLabel.text = Single<UnionInfo>.Instance.union.ap.ToString();
		} else {
			mUnionFightValueLabel.text = "-";
		}

		if (mCurTabId == (int)ScoreboardType.Union) {
			int lvIcon = 0;
			if (GameInfo.UserInfo.club != null && GameInfo.UserInfo.club.id > 0
				&& Single<UnionInfo>.Instance.union != null) {
				// When icon is not a number, TryParse leaves lvIcon at 0, and entry 0's icon is
				// loaded.
				int.TryParse(Single<UnionInfo>.Instance.union.icon, out lvIcon);
				Single<ResourceLoad.TextureHandler>.Instance.LoadTalentIcon(
					StaticDatar.GetSingle().m_NTalent_dic.GetElement(lvIcon).icon,
					(Texture2D texture) =>
				{
					mIcon.mainTexture = texture;
				});
			}
		}
			
		// One request for rows 0 to mClubSize-1, that is "0" to "9"; this tab has no further
		// paging.
		NetworkArgument request1 = new NetworkArgument();
		request1.AddParam("$id", GameInfo.Cookie);
		request1.AddParam("start", "0");
		request1.AddParam("end", (mClubSize - 1).ToString());
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_UNION_RANK, request1,
		                                OnRankListResponse);

	}

	private void OnRankListResponse(uint id, object msg)
	{
		ChallengersMsg rankMsg = msg as ChallengersMsg;
		// Empty data on page 0 clears the list and sets sort to -1, so the rank shows "-". On
		// later pages the list is left as it is.
		if (rankMsg.data == null) {
			if (mCurPage == 0) {
				this.mRankModelList.Clear();
				this.mScoreboradInfo = new ChallengersInfo();
				this.mScoreboradInfo.sort = -1;
			}
			
		} else {
			this.mScoreboradInfo = rankMsg.data;

			// Page 0 converts rows straight into mRankModelList. Later pages convert into a new
			// list and append it.
			if (mCurPage == 0) {
				rankMsg.data.rows.ConvertToList<ChallengerInfo, ScoreboardItemModel>(
					ref mRankModelList,
					RankModelConvertor);
			} else {
				List<ScoreboardItemModel> list = new List<ScoreboardItemModel>();
				rankMsg.data.rows.ConvertToList<ChallengerInfo, ScoreboardItemModel>(
					ref list,
					RankModelConvertor);
				this.mRankModelList.AddRange(list);
			}
		}
		// Sorted by ascending sort after every merge, so appended pages stay in rank order.
		mRankModelList.Sort((a, b) => 
		{
			return a.sort - b.sort;
		});

		// On the union tab, users with a club see their own rank and the first pool, and users
		// without one see only the second pool. Other tabs always use the first pool.
		if (mCurTabId == (int)ScoreboardType.Union) {
			bool hasUnion = GameInfo.UserInfo.club != null && GameInfo.UserInfo.club.id > 0;
			mSelfRankObj.SetActive(hasUnion);
			mRankListPool.gameObject.SetActive(hasUnion);
			mRankListPool2.gameObject.SetActive(!hasUnion);
		} else {
			mSelfRankObj.SetActive(true);
			mRankListPool.gameObject.SetActive(true);
			mRankListPool2.gameObject.SetActive(false);
		}

		// Both pools get the same list. Page 0 scrolls back to the top, and later pages keep the
		// current view.
		mRankListPool.Initialize(mRankModelList, 
		                         mCurPage == 0 ? UIPoolList.E_ScrollOption.ResetToZero 
		                         : UIPoolList.E_ScrollOption.KeepView);
		mRankListPool2.Initialize(mRankModelList, 
		                         mCurPage == 0 ? UIPoolList.E_ScrollOption.ResetToZero 
		                         : UIPoolList.E_ScrollOption.KeepView);
		// Updates the labels; the OnSwitachTab call inside returns early because mLastCurTabId
		// already matches.
		RefreshView();
	}

	private void OnScrollBarFinished()
	{
		// Pages only on non-union tabs, with the scroll bar at its end, and while the next page
		// ends below mMaxSize. From page 3, (4*20)+19 = 99 < 100, so rows 80-99 load; from page 4,
		// 119 fails, so loading stops.
		if (mCurTabId != (int)ScoreboardType.Union && mScrollBar.value >= 1f && (mCurPage+1) * mPageSize + mPageSize - 1 < mMaxSize) {
			++mCurPage;
			NetworkArgument request1 = new NetworkArgument();
			request1.AddParam("$id", GameInfo.Cookie);
			request1.AddParam("key", mTypeArgMap[mCurTabId]);
			// Min keeps start and end at or below mMaxSize-1.
			request1.AddParam("start", Math.Min(mCurPage * mPageSize, mMaxSize - 1).ToString());
			request1.AddParam("end", Math.Min(mCurPage * mPageSize + mPageSize - 1, mMaxSize - 1).ToString());
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_RANK, request1,
			                                OnRankListResponse);
		}
	}

	private void RankModelConvertor(ChallengerInfo data, ScoreboardItemModel target)
	{
		target.uid = data.uid;
		target.ap = data.ap;
		target.lv = data.lv;
		target.name = data.name;
		target.sort = data.sort;
		target.val = data.val;
		target.vip = data.vip;
		target.zhiye = data.zhiye;
		target.icon = data.icon;
		target.skin = data.skin;
		// Each item is tagged with the tab that was current when the response arrived.
		target.Type = mCurTabId;
	}

	private void OnDisable()
	{
		// Resets the tab state so the next showing starts at tab 0 with a fresh request, and
		// reselects the first tab model.
		mCurTabId = -1;
		mLastCurTabId = -2;

		for (int i = 0; i < mTypeTabModels.Count; i++) {
			mTypeTabModels[i].IsSelected = i == 0;
		}

		mTypePoolList.Initialize(mTypeTabModels,UIPoolList.E_ScrollOption.ResetToZero);
	}

	private void OnTabSelect(object data)
	{
		TabModel tempModle = data as TabModel;
		// Only records the id; RefreshView then requests data if this tab differs from the last
		// one requested.
		mCurTabId = tempModle.ID;
		RefreshView();
	}
}
