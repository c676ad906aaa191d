/*
 * Shows one owned gem beside the gem of its type one level up, with an owned/needed count, and
 * asks the server to combine it. Awake builds the menubar and both item units once and registers
 * the TopBar and TabMenu controls. RefreshView picks mGemId and redraws everything from it. The
 * combine response syncs the user data and refreshes again, so mGemId carries over unless the
 * argument names another gem.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore;
using NetworkFrame;
using UnityEngine;

// The gem combine tab: a gem of the bag (the page's argument, else the first that can be combined)
// beside the gem of its colour a level up; its sub gems make one of those (/gem/make).
public class GemCombinePage : View {
	[UIComponent("SourcePos", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform mSourcePos;
	[UIComponent("TargetPos", UIComponentAttribute.E_KeyType.Name, true)]
	private Transform mTargetPos;
	[UIComponent("CostLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mCostLabel;
	[UIComponent("EmptyHintLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mEmptyHintLabel;
	[UIComponent("CombineButton", UIComponentAttribute.E_KeyType.Name, true)]
	private BtnView mCombineButton;
	private BtnModel mCombineButtonModel = new BtnModel();
	private ItemView mSourceItem;
	private ItemView mTargetItem;
	private int mGemId;

	void Awake() {
		UIComponentAttribute.InitComponents(this.gameObject, this);

		Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), this.transform, (int)UIHandler.TraceModeEnum.NotTrace, this.Components);
		this.mSourceItem = Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), this.mSourcePos, 16, this.Components) as ItemView;
		this.mTargetItem = Single<UIHandler>.Instance.CreateUnit("ItemUnit", typeof(ItemView), this.mTargetPos, 16, this.Components) as ItemView;

		this.mCombineButtonModel.LabelMsg = Localization.Get("GemCombineBtn");
		this.mCombineButtonModel.EventHandler = new EventDelegate(this.OnCombine);

		Single<UIHandler>.Instance.AddControl(typeof(GemCombinePage).Name, "TopBar", (int)UIHandler.TraceModeEnum.NotStore, null);
		// Marks the Combine tab as selected in the shared gem tab list.
		Single<UIHandler>.Instance.AddControl(typeof(GemCombinePage).Name, "TabMenu", (int)UIHandler.TraceModeEnum.Trace, delegate(GameObject go) {
			var tabMenu = go.GetComponent<TabMenu>();
			tabMenu.Initalize(GemHelper.TabModelList);
			tabMenu.Selector.Select((int)GemMenuItemType.Combine);
		});
	}

	public override void RefreshView() {
		base.RefreshView();

		int argId;
		// A parsable argument that names a gem wins; otherwise the id from the last refresh stays.
		if (int.TryParse(this.arg, out argId) && GemHelper.GetGemInfo(argId) != null) {
			this.mGemId = argId;
		}
		// Owned gem ids in ascending order: entries with a count above zero whose key is a gem,
		// e.g. {"1203":2,"1101":0,"1102":5} gives [1102, 1203].
		List<int> gems = GameInfo.UserInfo.item.Where(i => i.Value > 0 && GemHelper.GetGemInfo(int.Parse(i.Key)) != null).Select(i => int.Parse(i.Key)).OrderBy(id => id).ToList();
		if (GemHelper.GetGemInfo(this.mGemId) == null) {
			// When the kept id is not a gem, take the lowest gem that can be combined and has a
			// next level; FirstOrDefault gives 0 when none does, which the next check catches.
			this.mGemId = gems.FirstOrDefault(id => InventoryController.CanCombine(id) && NextGem(GemHelper.GetGemInfo(id)) != null);
			if (this.mGemId == 0) {
				// Falls back to the lowest owned gem so it is still shown; an empty list leaves 0.
				this.mGemId = gems.FirstOrDefault();
			}
		}

		var gem = GemHelper.GetGemInfo(this.mGemId);
		var next = NextGem(gem);
		int count = (int)GameInfo.GetCount(this.mGemId);
		this.mEmptyHintLabel.gameObject.SetActive(gem == null);
		this.mSourceItem.gameObject.SetActive(gem != null);
		this.mTargetItem.gameObject.SetActive(next != null);
		if (gem != null) {
			var source = new ItemModel();
			source.Initialize(this.mGemId, string.Empty, -1, count);
			this.mSourceItem.Initialize(source);
			// e.g. 3 owned of a gem whose sub is 5 reads 3/5.
			this.mCostLabel.text = string.Format("{0}/{1}", count, gem.sub);
		} else {
			this.mEmptyHintLabel.text = Localization.Get("GemMenuCombine");
			this.mCostLabel.text = string.Empty;
		}
		if (next != null) {
			var target = new ItemModel();
			target.Initialize(next.id, string.Empty, -1, 1);
			this.mTargetItem.Initialize(target);
		}
		// next is null whenever gem is, so the && stops before gem.CanCombine could run on null.
		this.mCombineButtonModel.IsEnabled = next != null && gem.CanCombine(count);
		this.mCombineButton.Initialize(this.mCombineButtonModel);
	}

	// The gem of the colour of gem a level up, or null.
	private static JDgem NextGem(JDgem gem) {
		// If several definitions share the type and the next level, the first one the dictionary
		// yields is taken.
		return gem == null ? null : StaticDatar.G.m_gem_dic.Values.FirstOrDefault(g => g.type == gem.type && g.lv == gem.lv + 1);
	}

	private void OnCombine() {
		var arg = new NetworkArgument();
		arg.AddParam("$id", GameInfo.Cookie);
		arg.AddParam("id", this.mGemId.ToString());
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_GEM_MAKE, arg, this.OnCombineResponse);
	}

	private void OnCombineResponse(uint id, object msg) {
		// Syncs first so RefreshView reads the new counts; mGemId is unchanged, so the same gem is
		// shown again.
		GameInfo.SyncUserDataAndShow((msg as NetMsg).cache, true, string.Empty);
		this.RefreshView();
		SoundMgr.GetSingle().play_se("ui_gemsput", false, 0f, false);
	}
}
