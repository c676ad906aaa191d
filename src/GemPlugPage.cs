/*
 * Drives the gem-socketing screen for one armor part at a time. Awake builds the slot views, the
 * paged part selector and the template rows, and wires every click to a handler. RefreshView then
 * redraws everything from GameInfo.UserInfo (the GPos array of socketed gem item ids and the
 * inventory), driven by three pieces of state: the shown part (mArmorPartPos), the selected socket
 * (mSelectGemPos, 0 meaning none) and the selector page start (mStartIndex). Plug, unplug and
 * unplug-all requests write GPos locally in their response handlers, sync the returned cache,
 * clear the socket selection and redraw. The static ShowNotification works out the menu badge from
 * the same counting rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameCore;
using NetworkFrame;
using UnityEngine;

public class GemPlugPage : View {
	[UIComponent("UnplugButton", UIComponentAttribute.E_KeyType.Name, true)]
	private BtnView mUnplugButton;
	/// <summary>
	/// Separate from mUnplugBtnModel: this one drives the unplug-all button, whose IsEnabled
	/// RefreshView sets from the count of filled sockets.
	/// </summary>
	private BtnModel mUnplugButtonModel = new BtnModel();

	[UIComponent("GemSlot1", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform mGemSlotPos1;
	[UIComponent("GemSlot2", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform mGemSlotPos2;
	[UIComponent("GemSlot3", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform mGemSlotPos3;
	[UIComponent("GemSlot4", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform mGemSlotPos4;
	[UIComponent("BuffOverview/EmptyHintLabel", UIComponentAttribute.E_KeyType.Hierarchy, true)]
	private GameObject mGemEmptyHintObj;
	/// <summary>
	/// The four large socket views. RefreshView feeds view i the i-th entry of mSlotGemModelList.
	/// </summary>
	private List<GemSlotUnit> mGemSlotViewList = new List<GemSlotUnit>();
	private List<Transform> mGemSlotPosList = new List<Transform>();
	/// <summary>
	/// Rebuilt on every RefreshView from GPos. Both the large and the small slot loops index it up
	/// to four, so it needs at least four entries after filtering.
	/// </summary>
	private List<GemSlotModel> mSlotGemModelList = new List<GemSlotModel>();
	/// <summary>
	/// Sprite per gem position type. Type 0 uses a different sprite from types 1 to 4, which share
	/// one. GemSlotModelConverter looks these up by the position's type.
	/// </summary>
	public static Dictionary<int, string> TypeSpriteMap = new Dictionary<int, string> {
		{0, "Gem_colours"},
		{1, "Gem_colour"},
		{2, "Gem_colour"},
		{3, "Gem_colour"},
		{4, "Gem_colour"},
	};
	/// <summary>
	/// Tint per gem position type, parallel to TypeSpriteMap. Locked sockets get a grayed copy of
	/// this colour.
	/// </summary>
	public static Dictionary<int, Color> TypeColorMap = new Dictionary<int, Color> {
		{0, Color.white},
		{1, GameCore.Utility.GetColorFrom255(176, 178, 52, 255)},
		{2, GameCore.Utility.GetColorFrom255(255, 39, 39, 255)},
		{3, GameCore.Utility.GetColorFrom255(36, 255, 36, 255)},
		{4, GameCore.Utility.GetColorFrom255(1, 141, 255, 255)},
	};

	[UIComponent("PartLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mPartLabel;
	[UIComponent("PartSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private UISprite mPartSprite;
	/// <summary>
	/// Icon sprite per armor part. RefreshView indexes it directly with mArmorPartPos, so the shown
	/// part must be one of the keys 0 to 9.
	/// </summary>
	private Dictionary<int, string> mPartIconMap = new Dictionary<int, string> {
		{0, "000"},
		{1, "001"},
		{2, "002"},
		{3, "003"},
		{4, "004"},
		{5, "005"},
		{6, "006"},
		{7, "007"},
		{8, "008"},
		{9, "009"},
	};
	[UIComponent("LeftButton", UIComponentAttribute.E_KeyType.Name, true)]
	private UIButton mLeftButton;
	[UIComponent("RightButton", UIComponentAttribute.E_KeyType.Name, true)]
	private UIButton mRightButton;
	[UIComponent("PartSelector/LeftButton/TagUnit", UIComponentAttribute.E_KeyType.Hierarchy, true)]
	private GameObject mLeftButtonNotification;
	[UIComponent("PartSelector/RightButton/TagUnit", UIComponentAttribute.E_KeyType.Hierarchy, true)]
	private GameObject mRightButtonNotification;
	[UIComponent("GemPartNode", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mGemPartNodeObject;
	[UIComponent("ScrollView", UIComponentAttribute.E_KeyType.Name, true)]
	private UINodeList mArmorPartTypePoolList;
	private SelectableContainer mArmorPartTypeSelector;
	/// <summary>
	/// One entry per armor part that has gem position data. Entries keep their static-data order,
	/// and the selector pages through them mVisibleCount at a time.
	/// </summary>
	private List<GemPartNodeModel> mArmorPartModelList = new List<GemPartNodeModel>();

	/// <summary>
	/// Number of selector views used per page, and the step for OnPrev and OnNext.
	/// </summary>
	private int mVisibleCount = 5;
	private bool mPartListReposition = true;

	[UIComponent("GemSlotSmallUnit1", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform GemSlotSmallPos1;
	[UIComponent("GemSlotSmallUnit2", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform GemSlotSmallPos2;
	[UIComponent("GemSlotSmallUnit3", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform GemSlotSmallPos3;
	[UIComponent("GemSlotSmallUnit4", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform GemSlotSmallPos4;
	private List<Transform> mGemSlotSmallPosList = new List<Transform>();
	private List<GemSlotUnit> mGemSlotSmallViewList = new List<GemSlotUnit>();

	[UIComponent("AttrNode", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mAttrNodeObject;
	[UIComponent("AttributesPanel", UIComponentAttribute.E_KeyType.Name, true)]
	private UIPoolList mAttributesPoolList;
	private List<EffectNodeModel> mGemAttrEffectModelList = new List<EffectNodeModel>();

	[UIComponent("BuffOverview", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mBuffOverviewObj;

	/// <summary>
	/// Start index of the last page, a multiple of mVisibleCount. OnNext clamps to it, and
	/// RefreshView recomputes it.
	/// </summary>
	private int mEndIndex;

	[UIComponent("GemSelector", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mGemSelectorObj;
	[UIComponent("CurGemInfo", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mCurGemInfoObj;
	private ItemOperateNodeView mCurGemInfoView;
	private ItemOperateNodeModel mCurGemInfoModel = new ItemOperateNodeModel();
	[UIComponent("ItemOperateNodeList", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mItemOperateNodeListObj;
	[UIComponent("GemOperateInfoNode", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mGemOperateInfoNodeObj;
	[UIComponent("ItemPoolList", UIComponentAttribute.E_KeyType.Name, true)]
	private UIPoolList mItemPoolList;
	[UIComponent("ItemOperateNodeList2", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mItemOperateNodeListObj2;
	[UIComponent("GemOperateInfoNode2", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mGemOperateInfoNodeObj2;
	[UIComponent("ItemPoolList2", UIComponentAttribute.E_KeyType.Name, true)]
	private UIPoolList mItemPoolList2;
	/// <summary>
	/// Shared by both gem pick lists. Only the list matching whether the socket is filled gets
	/// initialized with it.
	/// </summary>
	private List<ItemOperateNodeModel> mGemPlugNodeList = new List<ItemOperateNodeModel>();
	private List<ItemOperateNodeModel> mGemPlugNodeList2 = new List<ItemOperateNodeModel>();
	[UIComponent("GemSelector/ItemOperateNodeList2/EmptyHintLabel", UIComponentAttribute.E_KeyType.Hierarchy, true)]
	private UILabel mEmptyHintLabel1;
	[UIComponent("GemSelector/ItemOperateNodeList/EmptyHintLabel", UIComponentAttribute.E_KeyType.Hierarchy, true)]
	private UILabel mEmptyHintLabel2;
	/// <summary>
	/// Row button models: unplug for the current gem, and plug/replace whose handler and label
	/// every candidate row copies.
	/// </summary>
	private BtnModel mUnplugBtnModel = new BtnModel();
	private BtnModel mPlugBtnModel = new BtnModel();

	[UIComponent("GuideBtn", UIComponentAttribute.E_KeyType.Name, true)]
	private GameObject mGuideBtnObj;

	private TopBar mTopBar;
	/// <summary>
	/// Index into mArmorPartModelList of the first visible selector entry.
	/// </summary>
	private int mStartIndex;
	/// <summary>
	/// GPos index of the selected socket. 0 means none is selected, which shows the buff overview
	/// instead of the gem picker.
	/// </summary>
	private int mSelectGemPos;
	/// <summary>
	/// Armor part ID whose sockets are shown. It is compared against gem position equip values and
	/// part model IDs.
	/// </summary>
	private int mArmorPartPos;
	/// <summary>
	/// When set, the next RefreshView scrolls the gem pick list back to the top. It is raised on a
	/// new socket or part and cleared after use.
	/// </summary>
	private bool mPlugListReposition;
	/// <summary>
	/// Gem item id sent by OnPlugGem, held so that OnPlugGemResponse can write it into GPos.
	/// </summary>
	private int mPlugGemId;

	public GemPlugPage() {

	}

	/// <summary>
	/// Badge flag for newly unlocked sockets. It stays true until ClearShowNewPlugFlag runs, from
	/// CloseView, OnLogin or selecting a part flagged new.
	/// </summary>
	public static bool ShowNewPlug = false;
	/// <summary>
	/// Last value seen from GemHelper.PlugUnlockedLevel. -1 means no baseline yet, so the next
	/// ShowNotification only records the level without raising ShowNewPlug.
	/// </summary>
	private static int LastUnlockLevel = -1;
	/// <summary>
	/// Count of inventory gems per gem type, shared by ShowNotification and RefreshView. Each one
	/// clears and refills it before use.
	/// </summary>
	private static Dictionary<int, int> TypeCountMap = new Dictionary<int, int>();

	/// <summary>
	/// InitComponents must run first, because everything below uses the fields it fills from the
	/// UIComponent attributes.
	/// </summary>
	void Awake() {
		UIComponentAttribute.InitComponents(this.gameObject, this);

		Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), this.transform, (int)UIHandler.TraceModeEnum.NotTrace, this.Components);

		this.mUnplugButtonModel.LabelMsg = Localization.Get("GemUnplugAllBtn");
		this.mUnplugButtonModel.EventHandler = new EventDelegate(this.OnUnplugAll);
		this.mUnplugButton.Initialize(this.mUnplugButtonModel);

		// slot
		this.mGemSlotPosList.Add(this.mGemSlotPos1);
		this.mGemSlotPosList.Add(this.mGemSlotPos2);
		this.mGemSlotPosList.Add(this.mGemSlotPos3);
		this.mGemSlotPosList.Add(this.mGemSlotPos4);
		for (int i = 0; i < this.mGemSlotPosList.Count; i++) {
			// Each large slot forwards clicks to OnSlotClick, which reads the clicked unit from
			// UIPoolListNode.s_current.
			var gemSlot = Single<UIHandler>.Instance.CreateUnit("GemSlotUnit", typeof(GemSlotUnit), this.mGemSlotPosList[i], (int)UIHandler.TraceModeEnum.Trace, this.Components) as GemSlotUnit;
			this.mGemSlotViewList.Add(gemSlot);
			EventDelegate.Set(this.mGemSlotViewList[i].m_onClick, new EventDelegate.Callback(this.OnSlotClick));
		}

		// part selector
		this.mArmorPartTypeSelector = this.mArmorPartTypePoolList.gameObject.GetComponent<SelectableContainer>();

		// slot small
		this.mGemSlotSmallPosList.Add(this.GemSlotSmallPos1);
		this.mGemSlotSmallPosList.Add(this.GemSlotSmallPos2);
		this.mGemSlotSmallPosList.Add(this.GemSlotSmallPos3);
		this.mGemSlotSmallPosList.Add(this.GemSlotSmallPos4);
		for (int i = 0; i < this.mGemSlotSmallPosList.Count; i++) {
			// Small slots reuse GemSlotUnit with a different prefab. Their clicks open the gem's
			// item info instead of selecting a socket.
			var gemSlot = Single<UIHandler>.Instance.CreateUnit("GemSlotSmallUnit", typeof(GemSlotUnit), this.mGemSlotSmallPosList[i], (int)UIHandler.TraceModeEnum.Trace, this.Components) as GemSlotUnit;
			this.mGemSlotSmallViewList.Add(gemSlot);
			EventDelegate.Set(this.mGemSlotSmallViewList[i].m_onClick, new EventDelegate.Callback(this.OnGemDetails));
		}

		// init armor part list
		for (int i = 0; i < StaticDatar.G.m_armorPart_list.Count; i++) {
			var armorPart = new GemPartNodeModel() {
				ID = StaticDatar.G.m_armorPart_list[i].id,
				IsSelected = false,
				ArmorPartIcon = StaticDatar.G.m_armorPart_list[i].icon,
				ArmorPartName = StaticDatar.G.m_armorPart_list[i].desc,
			};
			// A part is listed only if gem position data exists for its first socket. That
			// socket's ulv is the level the whole part needs to unlock.
			var gemPos = GemHelper.GetGemPosInfo(StaticDatar.G.m_armorPart_list[i].id, 1);
			if (gemPos != null) {
				var requireLevel = gemPos.ulv;
				if (GameInfo.UserInfo.Level < requireLevel) {
					// A non-empty LockedLevel marks the part as locked; ArmorPartSelect ignores
					// clicks on such parts.
					armorPart.LockedLevel = requireLevel.ToString();
				} else {
					armorPart.LockedLevel = string.Empty;
				}
				this.mArmorPartModelList.Add(armorPart);
			}
		}
		this.mArmorPartPos = 0;

		this.mArmorPartTypeSelector.SelectCallback = new Action<object>(this.ArmorPartSelect);

		// gem attr
		this.mAttrNodeObject.AddComponent<EffectNode>();
		this.mAttrNodeObject.SetActive(false);

		// gem plug part
		this.mCurGemInfoView = this.mCurGemInfoObj.AddComponent<ItemOperateNodeView>();
		var gemOperateInfoUnit = this.mGemOperateInfoNodeObj.AddComponent<ItemOperateNodeView>();
		// Drag listeners on the row's item and button pass drags to the list's scroll view, so a
		// row can still scroll the list when grabbed.
		var gemItemDrag = gemOperateInfoUnit.ItemUnit.gameObject.AddComponent<UIDragScrollView>();
		var gemOpBtnDrag = gemOperateInfoUnit.OpBtn.gameObject.AddComponent<UIDragScrollView>();
		gemItemDrag.scrollView = this.mItemPoolList.gameObject.GetComponent<UIScrollView>();
		gemOpBtnDrag.scrollView = gemItemDrag.scrollView;
		this.mGemOperateInfoNodeObj.SetActive(false);

		gemOperateInfoUnit = this.mGemOperateInfoNodeObj2.AddComponent<ItemOperateNodeView>();
		gemItemDrag = gemOperateInfoUnit.ItemUnit.gameObject.AddComponent<UIDragScrollView>();
		gemOpBtnDrag = gemOperateInfoUnit.OpBtn.gameObject.AddComponent<UIDragScrollView>();
		gemItemDrag.scrollView = this.mItemPoolList2.gameObject.GetComponent<UIScrollView>();
		gemOpBtnDrag.scrollView = gemItemDrag.scrollView;
		this.mGemOperateInfoNodeObj2.SetActive(false);

		this.mUnplugBtnModel.LabelMsg = Localization.Get("GemUnplugBtn");
		this.mUnplugBtnModel.EventHandler = new EventDelegate(this.OnUnplugGem);

		this.mPlugBtnModel.LabelMsg = Localization.Get("GemChangeBtn");
		this.mPlugBtnModel.EventHandler = new EventDelegate(this.OnPlugGem);

		Single<UIHandler>.Instance.AddControl(typeof(GemPlugPage).Name, "TopBar", (int)UIHandler.TraceModeEnum.NotStore, null);
		Single<UIHandler>.Instance.AddControl(typeof(GemPlugPage).Name, "TabMenu", (int)UIHandler.TraceModeEnum.Trace, delegate(GameObject go) {
			var tabMenu = go.GetComponent<TabMenu>();
			tabMenu.Initalize(GemHelper.TabModelList);
			// The tab menu opens with the Embed tab selected, since this page is that tab.
			tabMenu.Selector.Select((int)GemMenuItemType.Embed);
		});

		UIEventListener.Get(this.mGuideBtnObj).onClick = OnGuide;

		EventDelegate.Set(this.mLeftButton.onClick, new EventDelegate.Callback(this.OnPrev));
		EventDelegate.Set(this.mRightButton.onClick, new EventDelegate.Callback(this.OnNext));

		Single<EventManager>.Instance.AddListener("Login", this.OnLogin);
	}

	public override void RefreshView() {
		base.RefreshView();

		// refresh part
		this.mPartLabel.text = StaticDatar.G.m_armorPart_dic.GetElement(this.mArmorPartPos).desc;
		this.mPartSprite.spriteName = this.mPartIconMap[this.mArmorPartPos];

		TypeCountMap.Clear();
		Single<InventoryController>.Instance.UpdateItemModel(GameInfo.UserInfo.item);
		// Only entries of ModelType Item that carry JDgem data are counted. For example, two
		// type-2 gems and one type-3 gem give {2:2, 3:1}, and the badge checks below use these
		// counts.
		for (int i = 0; i < Single<InventoryController>.Instance.ItemModelList.Count; i++ ) {
			var gem = Single<InventoryController>.Instance.ItemModelList[i].Data as JDgem;
			if (gem != null && Single<InventoryController>.Instance.ItemModelList[i].ModelType == ItemModelType.Item) {
				if (!TypeCountMap.ContainsKey(gem.type)) {
					TypeCountMap.Add(gem.type, 0);
				}
				TypeCountMap[gem.type]++;
			}
		}

		// refresh slot
		CollectionExtensions.ConvertToListWithIndex(GameInfo.UserInfo.GPos, ref this.mSlotGemModelList, this.GemSlotModelConverter, this.GemSlotFilter);
		for (int i = 0; i < this.mGemSlotViewList.Count; i++) {
			this.mGemSlotViewList[i].Initialize(this.mSlotGemModelList[i]);
		}
		int gemCount = 0;
		for (int i = 0; i < this.mGemSlotSmallViewList.Count; i++) {
			// A socket counts as filled when its model Level is above 0. gemCount later enables
			// the unplug-all button.
			if (this.mSlotGemModelList[i].Level > 0) {
				gemCount++;
			}

			this.mGemSlotSmallViewList[i].Initialize(this.mSlotGemModelList[i]);
			// hiding sub level
			this.mGemSlotSmallViewList[i].LevelObject.SetActive(false);
		}

		//refresh part selector
		{
			var indicateBefore = false;
			var indicateAfter = false;
			// For each part, a badge is raised when any of its four sockets is unlocked, empty and
			// has a gem of its type in the inventory. Parts still under their unlock level never
			// get one.
			for (int i = 0; i < StaticDatar.G.m_armorPart_list.Count; i++) {
				var gemPos = GemHelper.GetGemPosInfo(StaticDatar.G.m_armorPart_list[i].id, 1);
				if (gemPos != null) {
					var requireLevel = gemPos.ulv;
					for (int j = 0; j < this.mArmorPartModelList.Count; j++) {
						if (gemPos.equip == this.mArmorPartModelList[j].ID) {
							var indicate = false;
							if (GameInfo.UserInfo.Level < requireLevel) {
								this.mArmorPartModelList[j].LockedLevel = requireLevel.ToString();
							} else {
								this.mArmorPartModelList[j].LockedLevel = string.Empty;
								// The part's sockets are taken to be four consecutive GPos indices
								// starting at its first socket's id. GPos entries past the array's
								// end count as empty.
								for (int k = gemPos.id; k < gemPos.id + 4; k++) {
									var gemPosData = GameInfo.UserInfo.GPos.Count > k ? GameInfo.UserInfo.GPos[k] : 0;
									var locked = GemHelper.IsLocked(k);
									var gemPosInfo = StaticDatar.G.m_gemPos_dic.GetElement(k);
									// 可开启、有对应类型宝石、未镶嵌
									if (!locked && CollectionExtensions.GetDataElement(TypeCountMap, gemPosInfo.type) > 0 && gemPosData == 0) {
										indicate = true;
									}	
								}
							}
							this.mArmorPartModelList[j].ShowNotification = indicate;
							if (indicate) {
								// A badge on a part outside the visible page lights the matching
								// left or right arrow badge.
								if (j < this.mStartIndex) {
									indicateBefore = true;
								}
								if (j >= this.mStartIndex + this.mVisibleCount) {
									indicateAfter = true;
								}
							}
						}
					}
				}
			}

			for (int i = 0; i < this.mArmorPartModelList.Count; i++) {
				// Selection compares the part ID, not the list index, against mArmorPartPos.
				this.mArmorPartModelList[i].IsSelected = this.mArmorPartModelList[i].ID == this.mArmorPartPos;
				this.mArmorPartModelList[i].ShowNew = GemHelper.ArmorShowNew(this.mArmorPartModelList[i].ID);
			}

			// With fewer parts than one page, paging resets to the start.
			if (this.mArmorPartModelList.Count < this.mVisibleCount) {
				this.mStartIndex = 0;
			}
			// Page slots past the end of the list are hidden rather than filled.
			for (int i = 0; i < this.mVisibleCount; i++) {
				var viewIndex = this.mStartIndex + i;
				if (viewIndex < this.mArmorPartModelList.Count) {
					this.mArmorPartTypePoolList.ViewList[i].gameObject.SetActive(true);
					this.mArmorPartTypePoolList.ViewList[i].Initialize(this.mArmorPartModelList[viewIndex]);
				} else {
					this.mArmorPartTypePoolList.ViewList[i].gameObject.SetActive(false);
				}
			}
			// Start index of the last page. With 12 parts it is floor(11/5)*5 = 10, and with 5 or
			// fewer parts it is 0, which also hides the right arrow.
			this.mEndIndex = Mathf.FloorToInt((float)Mathf.Max(0, this.mArmorPartModelList.Count - 1) / (float)this.mVisibleCount) * this.mVisibleCount;

			this.mArmorPartTypeSelector.SelecableList = this.mArmorPartModelList;

			this.mPartListReposition = false;

			this.mLeftButton.gameObject.SetActive(this.mArmorPartModelList.Count > this.mVisibleCount && this.mStartIndex > 0);
			this.mRightButton.gameObject.SetActive(this.mArmorPartModelList.Count > this.mVisibleCount && this.mStartIndex < this.mEndIndex);

			this.mLeftButtonNotification.SetActive(indicateBefore);
			this.mRightButtonNotification.SetActive(indicateAfter);
		}

		// refresh gem attr
		CollectionExtensions.ConvertToListWithIndex(GemHelper.ArmorGemAttrEffectList(GameInfo.UserInfo, this.mArmorPartPos), ref this.mGemAttrEffectModelList, this.EffectModelConvertor, null);
		// EffectModelConvertor numbers rows before this sort, so Index keeps the order in which
		// GemHelper returned the effects.
		this.mGemAttrEffectModelList = this.mGemAttrEffectModelList.OrderBy(att => att.EffecetId).ToList();
		this.mAttributesPoolList.Initialize(this.mGemAttrEffectModelList, UIPoolList.E_ScrollOption.ResetToZero);

		this.mGemEmptyHintObj.SetActive(this.mGemAttrEffectModelList.Count == 0);

		// refresh gem plug part

		this.mBuffOverviewObj.SetActive(this.mSelectGemPos == 0);
		this.mGemSelectorObj.SetActive(this.mSelectGemPos > 0);

		if (this.mSelectGemPos > 0) {
			this.mCurGemInfoModel.BtnModel = this.mUnplugBtnModel;
			this.mCurGemInfoModel.Hint = Localization.Get("GemCurGem");
			// The selected socket's gem id, where 0 means the socket is empty, decides both the
			// unplug row and which pick list is shown.
			this.mCurGemInfoModel.ItemModel.Initialize(GameInfo.UserInfo.GPos[this.mSelectGemPos], string.Empty, -1, 0);
			this.mCurGemInfoModel.ItemModel.CountMsg = string.Empty; 
			this.mCurGemInfoView.Initialize(this.mCurGemInfoModel);
			// List one (replace) is shown when the socket holds a gem, and list two (plug) when it
			// is empty.
			this.mItemOperateNodeListObj.SetActive(this.mCurGemInfoModel.ItemModel.ID > 0);
			this.mItemOperateNodeListObj2.SetActive(this.mCurGemInfoModel.ItemModel.ID == 0);

			Single<InventoryController>.Instance.UpdateItemModel(GameInfo.UserInfo.item);
			// This must run after mCurGemInfoModel is set, because both the filter and the row
			// label read the current gem id.
			CollectionExtensions.ConvertToList(Single<InventoryController>.Instance.ItemModelList, ref this.mGemPlugNodeList, this.GemPlugModelConvertor, this.GemPlugModelFilter);
			mGemPlugNodeList.Sort(this.GemCountModelCompareMethed);
			if (this.mCurGemInfoModel.ItemModel.ID > 0) {
				this.mItemPoolList.Initialize(this.mGemPlugNodeList, this.mPlugListReposition ? UIPoolList.E_ScrollOption.ResetToZero : UIPoolList.E_ScrollOption.None);
			} else {
				this.mItemPoolList2.Initialize(this.mGemPlugNodeList, this.mPlugListReposition ? UIPoolList.E_ScrollOption.ResetToZero : UIPoolList.E_ScrollOption.None);
			}
			var gemPosInfo = GemHelper.GetGemPosInfo(this.mSelectGemPos);
			// Both empty-state labels get the same text, naming the colour of the socket's gem
			// type.
			this.mEmptyHintLabel1.text = string.Format(Localization.Get("GemCombineEmptyHint"), Localization.Get("GemColor" + gemPosInfo.type));
			this.mEmptyHintLabel2.text = string.Format(Localization.Get("GemCombineEmptyHint"), Localization.Get("GemColor" + gemPosInfo.type));
			this.mEmptyHintLabel1.gameObject.SetActive(this.mGemPlugNodeList.Count == 0);
			this.mEmptyHintLabel2.gameObject.SetActive(this.mGemPlugNodeList.Count == 0);
			this.mPlugListReposition = false;
		}

		this.mUnplugButtonModel.IsEnabled = gemCount > 0;
		this.mUnplugButton.Initialize(this.mUnplugButtonModel);

		Single<EventManager>.Instance.SendEvent("TabMenuRefresh");

		World.GetSingle().SetMainCity(false);
	}

	/// <summary>
	/// data is the gem item id stored at GPos[index]. If it resolves to gem info, the socket is
	/// drawn as filled with its icon, level and name. Otherwise it is empty, showing its unlock
	/// level while locked and a badge under the same rule as RefreshView. Sprite and tint always
	/// follow the position's type, grayed when the socket is locked.
	/// </summary>
	private void GemSlotModelConverter(int data, GemSlotModel target, int index){
		var gemInfo = GemHelper.GetGemInfo(data);
		if (gemInfo != null) {
			var item = StaticDatar.G.m_item_dic.GetElement(data);
			var gemPosInfo = StaticDatar.G.m_gemPos_dic.GetElement(index);
			target.ID = index;
			target.GemId = data;
			target.IsSelected = this.mSelectGemPos == index;
			target.GemIcon = StaticDatar.G.m_item_dic.GetElement(data).icon;
			target.IsLocked = GemHelper.IsLocked(index);
			target.Level = gemInfo.lv;
			target.LimitLevel = 0;
			target.Name = Localization.Get("GemColorCode" + gemInfo.type) + InventoryController.GetName(data, string.Empty);
			target.TypeSprite = TypeSpriteMap[gemPosInfo.type];
			target.TypeColor = TypeColorMap[gemPosInfo.type];
			if (target.IsLocked) {
				target.TypeColor = Utility.Gray(target.TypeColor);
			}
			target.ShowNotification = false;
		} else {
			var gemPosInfo = StaticDatar.G.m_gemPos_dic.GetElement(index);
			target.ID = index;
			target.GemId = data;
			target.IsSelected = this.mSelectGemPos == index;
			target.GemIcon = string.Empty;
			target.IsLocked = GemHelper.IsLocked(index);
			target.Level = 0;
			target.LimitLevel = target.IsLocked ? gemPosInfo.ulv : 0;
			target.Name = Localization.Get("GemNotPlug");
			target.TypeSprite = TypeSpriteMap[gemPosInfo.type];
			target.TypeColor = TypeColorMap[gemPosInfo.type];
			if (target.IsLocked) {
				target.TypeColor = Utility.Gray(target.TypeColor);
			}

			var gemPosData = GameInfo.UserInfo.GPos.Count > gemPosInfo.id ? GameInfo.UserInfo.GPos[gemPosInfo.id] : 0;
			// 可开启、有对应类型宝石、未镶嵌
			var locked = GemHelper.IsLocked(gemPosInfo.id);
			target.ShowNotification = !locked && CollectionExtensions.GetDataElement(TypeCountMap, gemPosInfo.type) > 0 && gemPosData == 0;
		}
	}

	/// <summary>
	/// Returns true for position 0 and for positions whose equip differs from the shown part.
	/// </summary>
	private bool GemSlotFilter(int data, int index) {
		var gemPos = StaticDatar.G.m_gemPos_dic.GetElement(index);
		return index == 0 || gemPos.equip != this.mArmorPartPos;
	}

	/// <summary>
	/// Clicks on locked parts are ignored, and re-selecting the shown part does nothing. A switch
	/// resets the socket selection and the pick list scroll, and clears the new-socket badge if
	/// this part was flagged new.
	/// </summary>
	private void ArmorPartSelect(object data)
	{
		var model = data as GemPartNodeModel;
		if (!string.IsNullOrEmpty(model.LockedLevel))
		{
			return;
		}

		if (model.ID != this.mArmorPartPos) {
			this.mPlugListReposition = true;
			this.mArmorPartPos = model.ID;
			if (GemHelper.ArmorShowNew(model.ID)) {
				ClearShowNewPlugFlag();
			}
			this.mSelectGemPos = 0;
			this.RefreshView();
		}
	}

	/// <summary>
	/// Index is 1-based: the first effect gets 1.
	/// </summary>
	private void EffectModelConvertor(AttrEffect attrEffect, EffectNodeModel effectModel, int index) {
		effectModel.Index = index + 1;
		effectModel.EffecetId = attrEffect.id;
		effectModel.Effect = BasicHelper.AttrName(attrEffect);
		effectModel.Value = BasicHelper.EffectValue(attrEffect, true);
	}

	/// <summary>
	/// EventArgs carries the gem item id, which OnPlugGem reads back from the clicked button. The
	/// label reads as replace when the socket already holds a gem and as plug when it is empty.
	/// </summary>
	private void GemPlugModelConvertor(ItemModel data, ItemOperateNodeModel target) {
		target.Hint = string.Empty;
		target.ItemModel.Initialize(data.ID, string.Empty, -1, -1);
		target.BtnModel.EventArgs = data.ID;
		target.BtnModel.LabelMsg = this.mCurGemInfoModel.ItemModel.ID > 0 ? this.mPlugBtnModel.LabelMsg : Localization.Get("GemPlugBtn");
		target.BtnModel.EventHandler = this.mPlugBtnModel.EventHandler;
	}

	/// <summary>
	/// Returns true for gems whose type differs from a non-Default socket type, and for the gem
	/// already in the socket. It also returns true for items that are not gems or when no socket
	/// info is found.
	/// </summary>
	private bool GemPlugModelFilter(ItemModel data) {
		var gemPosInfo = GemHelper.GetGemPosInfo(this.mSelectGemPos);
		var gemInfo = GemHelper.GetGemInfo(data.ID);
		if (gemPosInfo != null && gemInfo != null) {
			return (gemPosInfo.type != (int)GemHelper.TypeColor.Default && gemInfo.type != gemPosInfo.type)
				|| gemInfo.id == this.mCurGemInfoModel.ItemModel.ID;
		}
		return true;
	}

	/// <summary>
	/// Sorts by gem type ascending, then by level descending. Types 1 and 2 give -1, so type 1
	/// comes first. Within a type, levels 3 and 5 give 5-3=2, so the level-5 gem comes first.
	/// </summary>
	private int GemCountModelCompareMethed(ItemOperateNodeModel model1, ItemOperateNodeModel model2) {
		if ((model1.ItemModel.Data as JDgem).type != (model2.ItemModel.Data as JDgem).type) {
			return (model1.ItemModel.Data as JDgem).type - (model2.ItemModel.Data as JDgem).type;
		} else if (model1.ItemModel.Lv != model2.ItemModel.Lv) {
			return model2.ItemModel.Lv - model1.ItemModel.Lv;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Toggles selection. Clicking an unlocked, unselected socket selects it and resets the list
	/// scroll. Clicking the selected socket or any locked one clears the selection.
	/// </summary>
	private void OnSlotClick() {
		var gemSlotUnit = UIPoolListNode.s_current as GemSlotUnit;
		if (!gemSlotUnit.Data.IsLocked && gemSlotUnit.Data.ID != this.mSelectGemPos) {
			this.mPlugListReposition = true;
			this.mSelectGemPos = gemSlotUnit.Data.ID;
			this.RefreshView();
		} else {
			this.mSelectGemPos = 0;
			this.RefreshView();
		}
	}

	private void OnGemDetails() {
		var gemSlotUint = UIPoolListNode.s_current as GemSlotUnit;
		// The small slot's GemId is the raw GPos value, so an empty socket yields an empty item
		// and nothing opens.
		var item = new ItemModel(gemSlotUint.Data.GemId, string.Empty);
		if (!item.IsEmpty) {
			Single<InventoryController>.Instance.ShowItemInfoPage(item, false, true, string.Empty, string.Empty, null, false);
		}
	}

	private void OnPlugGem() {
		var btnView = UIPoolListNode.s_current as BtnView;
		// mPlugGemId must be kept until the response arrives, because the response writes it into
		// GPos.
		this.mPlugGemId = (int)btnView.Data.EventArgs;
		var arg = new NetworkArgument();
		arg.AddParam("$id", GameInfo.Cookie);
		arg.AddParam("id", this.mPlugGemId.ToString());
		arg.AddParam("pos", this.mSelectGemPos.ToString());
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_GEM_EMBED, arg, this.OnPlugGemResponse);
	}

	/// <summary>
	/// gemPosInfo is read before mSelectGemPos is reset to 0, so it still names the socket that was
	/// plugged and the plug effect plays on that slot after the redraw.
	/// </summary>
	private void OnPlugGemResponse(uint id, object msg) {
		var gemPosInfo = GemHelper.GetGemPosInfo(this.mSelectGemPos);
		GameInfo.UserInfo.GPos[this.mSelectGemPos] = this.mPlugGemId;
		this.mPlugGemId = 0;

		var netMsg = msg as NetMsg;
		GameInfo.SyncUserDataAndGetResult(netMsg.cache, false, false);

		this.mSelectGemPos = 0;
		this.RefreshView();

		for (int i = 0; i < this.mGemSlotViewList.Count; i++) {
			if (this.mGemSlotViewList[i].Data.ID == gemPosInfo.id) {
				this.mGemSlotViewList[i].PlayPlugEffect();
			}
		}
		SoundMgr.GetSingle().play_se("ui_gemsput", false, 0f, false);
		FightValueChangeControl.ShowFightValueChange();
	}

	/// <summary>
	/// Uses the same embed command as plugging but sends no gem id, only the position.
	/// </summary>
	private void OnUnplugGem()
	{
		var btnView = UIPoolListNode.s_current as BtnView;

		var arg = new NetworkArgument();
		arg.AddParam("$id", GameInfo.Cookie);
		arg.AddParam("pos", mSelectGemPos.ToString());
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_GEM_EMBED, arg, this.OnUnplugGemResponse);
	}

	private void OnUnplugGemResponse(uint id, object msg)
	{
		// The selected socket is emptied locally before the server cache is synced, and the
		// selection is cleared only afterwards because it serves as the index here.
		GameInfo.UserInfo.GPos[this.mSelectGemPos] = 0;
		this.mPlugGemId = 0;

		var netMsg = msg as NetMsg;
		GameInfo.SyncUserDataAndGetResult(netMsg.cache, false, false);

		this.mSelectGemPos = 0;
		this.RefreshView();

		SoundMgr.GetSingle().play_se("ui_gemsput", false, 0f, false);
        FightValueChangeControl.ShowFightValueChange();
	}

	/// <summary>
	/// If every position of the shown part is already empty, no request is sent.
	/// </summary>
	private void OnUnplugAll() {
		var noGemEquipped = true;
		for (int i = 0; i < StaticDatar.G.m_gemPos_list.Count; i++) {
			if (StaticDatar.G.m_gemPos_list[i].equip == this.mArmorPartPos) {
				noGemEquipped = noGemEquipped && (GameInfo.UserInfo.GPos[StaticDatar.G.m_gemPos_list[i].id] == 0);
			}
		}
		if (noGemEquipped) {
			return;
		}

		var arg = new NetworkArgument();
		arg.AddParam("$id", GameInfo.Cookie);
		arg.AddParam("equ", this.mArmorPartPos.ToString());
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_GEM_UNPLUG_ALL, arg, this.OnUnplugAllGemResponse);
	}

	/// <summary>
	/// Every position belonging to the shown part is emptied locally, matching the whole-part
	/// request.
	/// </summary>
	private void OnUnplugAllGemResponse(uint id, object msg) {
		for (int i = 0; i < StaticDatar.G.m_gemPos_list.Count; i++) {
			if (StaticDatar.G.m_gemPos_list[i].equip == this.mArmorPartPos) {
				GameInfo.UserInfo.GPos[StaticDatar.G.m_gemPos_list[i].id] = 0;
			}
		}
		this.mPlugGemId = 0;

		var netMsg = msg as NetMsg;
		GameInfo.SyncUserDataAndGetResult(netMsg.cache, false, false);

		this.mSelectGemPos = 0;
		this.RefreshView();

		SoundMgr.GetSingle().play_se("ui_gemsput", false, 0f, false);
        FightValueChangeControl.ShowFightValueChange();
	}

	public override void CloseView() {
		ClearShowNewPlugFlag();
	}

	/// <summary>
	/// Badge check for the menu. It returns false while the page's feature is closed. Otherwise it
	/// is true if a new socket unlock was flagged, or if any unlocked, empty socket has an
	/// inventory gem of its type. Unlike RefreshView, this count does not check ModelType.
	/// </summary>
	public static bool ShowNotification() {

		var systemOpen = CollectionExtensions.GetElement(GameInfo.PageRightDic, typeof(GemPlugPage).Name);
		if (!BasicHelper.IsOpen(systemOpen)) {
			return false;
		}

		// check plug unlock status
		if (LastUnlockLevel >= 0 && LastUnlockLevel != GemHelper.PlugUnlockedLevel()) {
			ShowNewPlug = true;
		}
		LastUnlockLevel = GemHelper.PlugUnlockedLevel();
		
		// check has unequiped gems
		var showNotification = false;
		TypeCountMap.Clear();
		Single<InventoryController>.Instance.UpdateItemModel(GameInfo.UserInfo.item);
		for (int i = 0; i < Single<InventoryController>.Instance.ItemModelList.Count; i++) {
			var gem = Single<InventoryController>.Instance.ItemModelList[i].Data as JDgem;
			if (gem != null) {
				if (!TypeCountMap.ContainsKey(gem.type)) {
					TypeCountMap.Add(gem.type, 0);
				}
				TypeCountMap[gem.type]++;
			}
		}
		for (int i = 0; i < StaticDatar.G.m_gemPos_list.Count; i++) {
			var gemPosInfo = StaticDatar.G.m_gemPos_list[i];
			var gemPosData = GameInfo.UserInfo.GPos.Count > gemPosInfo.id ? GameInfo.UserInfo.GPos[gemPosInfo.id] : 0;

			// 可开启、有对应类型宝石、未镶嵌
			var locked = GemHelper.IsLocked(gemPosInfo.id);
			if (!locked && CollectionExtensions.GetDataElement(TypeCountMap, gemPosInfo.type) > 0 && gemPosData == 0) {
				showNotification = true;
				// The search stops at the first socket that needs the badge, because one is
				// enough.
				break;	// only need 1
			}
		}

		return ShowNewPlug || showNotification;
    }

	public static void ClearShowNewPlugFlag() {
		ShowNewPlug = false;
	}

	private void OnGuide(GameObject go){
        GuidePage.ShowGuide((int)GuideType.GemPlug);
    }

	/// <summary>
	/// Steps one page forward, never past mEndIndex. With 12 parts the start goes 0, 5, 10 and then
	/// stays at 10.
	/// </summary>
	private void OnNext() {
		this.mStartIndex = Mathf.Min(this.mEndIndex, this.mStartIndex + this.mVisibleCount);
		this.RefreshView();
	}

	/// <summary>
	/// Steps one page back, never below 0.
	/// </summary>
	private void OnPrev() {
		this.mStartIndex = Mathf.Max(0, this.mStartIndex - this.mVisibleCount);
		this.RefreshView();
	}

	void OnDestroy () {
		Single<EventManager>.Instance.RemoveListener("Login", OnLogin);
	}

	/// <summary>
	/// A new login drops the stored unlock level and the new-socket flag, so the next check starts
	/// a fresh baseline.
	/// </summary>
	private void OnLogin() {
		LastUnlockLevel = -1;
		ClearShowNewPlugFlag();
	}
}
