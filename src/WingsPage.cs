/*
 * Wing page with two tabs chosen by arg: "0" shows the illusion list, where a wing is picked and
 * equipped, and any other value shows training, with level, exp bar, attributes and upgrade costs.
 * A level-up goes through DynLevelUp, which sends WINS_LEVELUP, then animates the exp bar in
 * Update through sProgress, tProgress and mTime and plays effects on timers. It calls itself again
 * while the new level's inc is nonzero. Blocker and btnRoot lock input for that whole chain.
 * FocusWing events from WingsNode select a row, and the static ShowNotification computes the
 * red-dot flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class WingsPage : View
{
	ModelView modelView;
	public UILabel wingTitleLbl;
	public UILabel palcementLbl;
	public UILabel wingLvLbl;
	public UILabel cost;

	public UISprite cost_icon;

	public Transform root;
	public UIButton TrainBtn;
	public UIButton LevelUpBtn;

	public Transform popmsg;
	public UISprite progressSprite;
	public UILabel progressValLbl;
	public GameObject costRoot;
	public UIGrid grid;
	public List<ItemView> items = new List<ItemView> ();
	public UILabel tip;

	public GameObject maxLevelNode, unLockNode, CostSubRoot;
	public Transform CostSubRoot2;
	public GameObject expProgressNdoe;
	public UILabel maxLevelLbl;
	public GameObject AttItem;
	public Transform attrRoot;
	int index = 0;
	public List<AttItem> attitems = new List<AttItem> ();
	public GameObject TrainRoot, IllusionRoot;
	public ScrollViewHelper viewHelper;
	public UIButton useBtn;
	public UILabel btnLbl;
	public GameObject wing_lvup_eff;
	public GameObject wing_new_eff;
	int max_exp;
	public UILabel unLockTip;
	public GameObject lvUpTiao;
	public TweenScale tween;
	public GameObject wing_jingjie_eff;
	public UIButton lvupBtn;
	public UILabel nextPlacement;
	public UISprite nextPlacementSprite;
	public GameObject tipNumber;
	public GameObject operationRoot;
	public GameObject BaoJi;

	WingsMenu menu;
	public GameObject btnRoot;
	public AutoLayout layout;
	void Awake ()
	{
		
		UIHandler.Instance.CreateUnit ("Menubar", typeof(Menubar), this.transform, 1, Components).GetComponent<Menubar> ();
		// Added at runtime when not assigned; RefreshView later points its model at the player
		// avatar.
		if (modelView == null)
			modelView = this.gameObject.AddComponent<ModelView> ();
		
		UIHandler.Instance.AddControl ("WingsPage", "TopBar", 4);
		// menu is set only inside this callback, and RefreshView calls menu.SetIndex, so it
		// depends on the callback having run.
		UIHandler.Instance.AddControl ("WingsPage", "WingsMenu", 4, (go) => {
			menu = go.GetComponent<WingsMenu> ();
		});


		// AttItem is only a template; RefrshTrainView clones visible copies of it under attrRoot.
		AttItem.SetActive (false);
		BaoJi.SetActive (false);

	}
	public void OnHelp ()
	{
		GuidePage.ShowGuide(30);
	}

	/// <summary>
	/// Set on every enable, so the first RefreshView after it resets the avatar and camera once,
	/// then clears the flag.
	/// </summary>
	bool showAvatar;

	void OnEnable ()
	{
		showAvatar = true;
		// -1 means no BaoJi timer is running.
		t = -1;

		popmsg.gameObject.SetActive (false);
		// Added here and removed in OnDisable, so FocusWing is handled only while the page is
		// active.
		EventManager.Instance.AddListener<int> ("FocusWing", ShowWing);
		
		wing_lvup_eff.SetActive (false);
		wing_new_eff.SetActive (false);
		lvUpTiao.SetActive (false);
		wing_jingjie_eff.SetActive (false);

		BaoJi.SetActive (false);
		tween.ResetToEnd ();

	}

	void ShowWing (int index)
	{
		viewHelper.SelectIndex = index;
		RefreshView ();
	}

	/// <summary>
	/// The flag becomes "!" only when the page check passes, a next level exists and every cost of
	/// the current level is affordable; the first cost that can't be paid clears it and ends the
	/// loop.
	/// </summary>
	public static bool ShowNotification ()
	{
		string flag = string.Empty;
		if (UIHandler.Instance.IsPageCheckIn ("WingsPage")) {
			if(StaticDatar.GetSingle ().m_wingLv_dic.ContainsKey (GameInfo.UserInfo.Wing.lv + 1)) {
				flag = "!";
				var data = StaticDatar.GetSingle ().m_wingLv_dic.GetElement(GameInfo.UserInfo.Wing.lv);
				if (data.cost != null && data.cost.Count > 0) {
					for (int i = 0; i < data.cost.Count; i++) {
						if (!GameInfo.CheckResourceWithoutDialog((CostResourceType)data.cost[i].id, data.cost[i].num)) {
							flag = string.Empty;
							break;
						}
					}
				}
			}
		}
		EventManager.Instance.SendEvent<string> ("TAG_WingsPage", flag);
		return flag == "!";
	}

	void OnDisable ()
	{
		EventManager.Instance.RemoveListener<int> ("FocusWing", ShowWing);

		MonoSingle<UIScene>.Instance.Release ();
	}


	#region 特效
	/// <summary>
	/// t counts seconds since BaoJi was shown and mTime counts the exp-bar animation; -1 means that
	/// one is idle.
	/// </summary>
	float t = -1;
	float mTime = -1;
	public void Update ()
	{
		// BaoJi is hidden one second after CheckBaoJi resets t to 0.
		if (t >= 0) {
			t += Time.deltaTime;
			if (t >= 1) {
				BaoJi.SetActive (false);
				t = -1;
			}
		}
		if (mTime >= 0) {
			mTime += Time.deltaTime;
			// Lerp clamps its factor to 1, so the bar reaches tProgress at 0.2 s, the same moment
			// the animation stops. E.g. sProgress 20, tProgress 70, max_exp 100: at mTime 0.1, val
			// is 45, fill is 0.45 and the label reads "45/100".
			float val = Mathf.Lerp (sProgress, tProgress, mTime * 5);
			Debug.Log ("val:" + val);
			progressSprite.fillAmount = val / max_exp;
			progressValLbl.text = (int)val + "/" + max_exp;
			if (mTime >= 0.2f) {
				popmsg.gameObject.SetActive (false);
				mTime = -1;
			}
		}
	}
	#endregion
	/// <summary>
	/// Scans m_wingList_list in order and returns the id of the first entry with open 1 and param
	/// equal to rank. It returns 0 as soon as an entry has open above 1, so only entries before
	/// that are searched, and it also returns 0 when nothing matches.
	/// </summary>
	int GetUnLockWing (int rank)
	{
		for (int i = 0; i < StaticDatar.GetSingle().m_wingList_list.Count; i++) {
			if (StaticDatar.GetSingle().m_wingList_list [i].open > 1)
				return 0;
			if (StaticDatar.GetSingle().m_wingList_list [i].open == 1 && StaticDatar.GetSingle().m_wingList_list [i].param == rank) {
				return StaticDatar.GetSingle().m_wingList_list [i].id;
			}
		}
		return 0;
	}

	/// <summary>
	/// Same ordered scan, but it returns the param of the first open-1 entry whose param exceeds
	/// rank. E.g. params 2, 5, 8 in that order and rank 3 give 5. It returns 0 when none is found
	/// or an entry with open above 1 comes first.
	/// </summary>
	int GetNextUnLockRank (int rank)
	{
		for (int i = 0; i < StaticDatar.GetSingle().m_wingList_list.Count; i++) {
			if(StaticDatar.GetSingle().m_wingList_list[i].open > 1)
				return 0;
			if (StaticDatar.GetSingle().m_wingList_list[i].open == 1 && StaticDatar.GetSingle().m_wingList_list[i].param > rank) {
				return StaticDatar.GetSingle().m_wingList_list[i].param;
			}
		}
		return 0;
	}

	void RefrshTrainView ()
	{
		// When the id is missing from the table, the title keeps its previous text.
		if(StaticDatar.GetSingle().m_wingList_dic.ContainsKey(GameInfo.UserInfo.Wing.id))
			wingTitleLbl.text = StaticDatar.GetSingle().m_wingList_dic.GetElement(GameInfo.UserInfo.Wing.id).name;

		Utility.SetBtnState(lvupBtn, true);

		bool canShowNotification = true;

		// With a negative level, nothing in the training tab is refreshed.
		if (GameInfo.UserInfo.Wing.lv >= 0) {
			var now_lv = StaticDatar.GetSingle().m_wingLv_dic.GetElement(GameInfo.UserInfo.Wing.lv);
			palcementLbl.text = Localization.Get (4990, now_lv.rank);

			// A missing lv + 1 key means the wing is at max level, and the else branch handles it.
			if (StaticDatar.GetSingle().m_wingLv_dic.ContainsKey(GameInfo.UserInfo.Wing.lv + 1)) {
				operationRoot.SetActive(true);
				var lv = StaticDatar.GetSingle().m_wingLv_dic.GetElement(GameInfo.UserInfo.Wing.lv + 1);
				wingLvLbl.text = "Lv." + now_lv.lv + ">>Lv." + lv.lv;
				int wingExp = GameInfo.UserInfo.Wing.exp;

				// Level exp values are totals, so progress is measured from the current level's
				// base. E.g. now_lv.exp 300, lv.exp 500 and wing exp 380 give "80/200" and a fill
				// of 0.4. Update reuses max_exp while animating.
				max_exp = lv.exp - now_lv.exp;
				progressValLbl.text = (wingExp - now_lv.exp) + "/" + max_exp;
				progressSprite.fillAmount = (float)(wingExp - now_lv.exp) / (float)max_exp;


				unLockNode.SetActive (true);

				// When the next level raises the rank, the level-up button replaces training, the
				// exp bar hides, and the next rank is shown with either the next unlock rank or
				// the attribute tip.
				if (now_lv.rank < lv.rank) {
					TrainBtn.gameObject.SetActive (false);
					LevelUpBtn.gameObject.SetActive (true);
					tip.text = Localization.Get (4993);
					int unlockId = GetNextUnLockRank (now_lv.rank);
					if (unlockId > 0) {
						unLockTip.text = Localization.Get (4997, unlockId);
					} else {
						unLockTip.text = Localization.Get("addAttribure");
					}
					maxLevelNode.SetActive (true);
					expProgressNdoe.SetActive (false);
					maxLevelLbl.text = Localization.Get (4994);
					nextPlacement.gameObject.SetActive(true);
					nextPlacementSprite.gameObject.SetActive(true);
					nextPlacement.text = Localization.Get(4990, lv.rank);

				} else {
					TrainBtn.gameObject.SetActive (true);
					LevelUpBtn.gameObject.SetActive (false);
					tip.text = Localization.Get (4989);
					unLockTip.text = Localization.Get("addAttribure");
					expProgressNdoe.SetActive (true);
					maxLevelNode.SetActive (false);

					nextPlacement.gameObject.SetActive(false);
					nextPlacementSprite.gameObject.SetActive(false);
				}
				// diffLists is read at the same index as now_lv.attr, one difference per current
				// attribute.
				var diffLists = BasicHelper.DiffEffects(lv.attr, now_lv.attr);
				
                // Fills the attitems pool in order, cloning AttItem only when the pool is too
                // short, then hides the leftover entries.
                int index = 0;
				for (int i = 0; i < now_lv.attr.Count; ++i) {
                    if (index >= attitems.Count)
						attitems.Add (UIHandler.Instance.Instantiate (AttItem, attrRoot).GetComponent<AttItem> ());
                    attitems[index].SetInfo(now_lv.attr[i], diffLists[i]);
                    ++index;
				}
                for (; index < attitems.Count; ++index)
                {
                    attitems[index].Go.SetActive(false);
				}
				// maxLevelNode sits at -90 under the operation controls, and at -140 when they are
				// hidden at max level.
				maxLevelNode.transform.localPosition = new Vector3 (0, -90, 0);
			} else {
				operationRoot.SetActive(false);
				maxLevelNode.SetActive (true);
				maxLevelNode.transform.localPosition = new Vector3 (0, -140, 0);
				unLockNode.SetActive (false);
				
				nextPlacement.gameObject.SetActive(false);
				nextPlacementSprite.gameObject.SetActive(false);
				maxLevelLbl.text = Localization.Get (4995);
                int index = 0;
				for (int i = 0; i < now_lv.attr.Count; ++i) {
                    if (index >= attitems.Count)
						attitems.Add (UIHandler.Instance.Instantiate (AttItem, attrRoot).GetComponent<AttItem> ());
                    attitems[index].SetInfo(now_lv.attr[i]);
                    ++index;
                }
                for (; index < attitems.Count; ++index)
                {
                    attitems[index].Go.SetActive(false);
				}

				// At max level there is nothing to upgrade, so the tip dot stays off.
				canShowNotification = false;
			}

			// cost[0] is a resource shown in cost_icon and cost, and it is hidden when its id or
			// num is 0. Each later entry is an item shown in items slot i - 1.
			if (now_lv.cost != null && now_lv.cost.Count > 0) {
				costRoot.SetActive (true);
				index = 0;
				for (int i = 0; i < now_lv.cost.Count; i++) {
					if (i == 0) {
						if(now_lv.cost[i].id == 0 || now_lv.cost[i].num == 0) {
							CostSubRoot.SetActive(false);
						} else {
							CostSubRoot.SetActive(true);
							cost_icon.spriteName = now_lv.cost[i].id.ToString ();
							// An unaffordable resource gets a gray icon and red text, and it also
							// turns off the tip dot.
							if (GameInfo.CheckResourceWithoutDialog ((CostResourceType)now_lv.cost[i].id, now_lv.cost[i].num)) {
								cost_icon.color = Color.white;
								cost.text = now_lv.cost[i].num.ToString ();
							} else {
								cost_icon.color = Color.gray;
								cost.text = Utility.RedColor (now_lv.cost[i].num.ToString ());
								canShowNotification = false;
							}
						}

					} else {
						// Sets the slot for this entry, then moves index past it. E.g. three costs
						// fill slots 0 and 1 and leave index at 2, so the loop below hides slots 2
						// and up. With only cost[0], every item slot is hidden.
						index = i - 1; 
						ItemModel item = GameInfo.GetItemModeById (now_lv.cost [i].id);
						if (index >= items.Count) {
							items.Add (UIHandler.Instance.GetUnitInstance ("ItemUnit", CostSubRoot2, Vector3.one).GetComponent<ItemView> ());
						}
						// Item counts show as owned/needed, yellow when enough and red with a
						// grayed icon when short.
						bool meetRequired = now_lv.cost[i].num <= item.Count;
						if (meetRequired) {
							item.CountMsg = Utility.YellowColor (item.Count.ToString () + "/" + now_lv.cost[i].num);
						} else {
							item.CountMsg = Utility.RedColor (item.Count + "/" + now_lv.cost[i].num);
							canShowNotification = false;
						}
						items[index].GemObj.SetActive(true);
						items[index].Initialize(item);
						items[index].CanOperate = false;
						items[index].IconTexture.color = meetRequired ? Color.white : Color.gray;
						index = i;

					}
				}
                while (index < items.Count)
                {
                    items[index].GemObj.SetActive(false);
                    ++index;
                }
				grid.Reposition ();
			} else {
				costRoot.SetActive (false);
			}
			// Shown only when a next level exists and every cost is met.
			tipNumber.SetActive (canShowNotification);
			// The layout is repositioned through TimerMgr with zero delay instead of inline.
			Single<TimerMgr>.Instance.Wait(0, () => {
                layout.Reposition();
            });
		}
	}

	void RefreshIllusionView ()
	{
		// Rebuilds the list from the table, skipping id 0 and entries with hide above 0, and keeps
		// the scroll offset.
		viewHelper.Data.Clear ();
		for (int i = 0; i < StaticDatar.GetSingle().m_wingList_list.Count; i++) {
			if(StaticDatar.GetSingle().m_wingList_list[i].id == 0 || StaticDatar.GetSingle().m_wingList_list[i].hide > 0)
				continue;
			viewHelper.Data.Add (StaticDatar.GetSingle().m_wingList_list [i]);
		}
		viewHelper.Init (ScrollViewHelper.ScrollType.KeepCurrentOffset);

		int id = 0;
		// SelectIndex -1 means no row is picked, so the use button hides and id stays 0. For a
		// picked row, the button is enabled only when that wing is open, and it is hidden when the
		// wing is already equipped.
		if (viewHelper.SelectIndex >= 0) {
			id = (viewHelper.Data [viewHelper.SelectIndex] as JDwingList).id;
			bool isopen = GameInfo.UserInfo.IsWingOpen (id);
			Utility.SetBtnState (useBtn, isopen);
			if (isopen && id == GameInfo.UserInfo.Wing.id) {
				btnLbl.text = Localization.Get ("CloseWing");
				useBtn.gameObject.SetActive (false);
			} else {
				btnLbl.text = Localization.Get ("OpenWing");
				useBtn.gameObject.SetActive (true);
			}


		} else {
			useBtn.gameObject.SetActive(false);
		}

		if(StaticDatar.GetSingle().m_wingList_dic.ContainsKey(id))
			wingTitleLbl.text = StaticDatar.GetSingle().m_wingList_dic.GetElement(id).name;

		// The avatar previews the picked wing, or id 0 when nothing is picked.
		MonoSingle<UIScene>.Instance.SelfAavatar.ShowWing (id, string.Empty);

		// Opening the illusion tab clears the new-wing flag.
		Single<WingsHelper>.Instance.SetNewWing (false);
	}

	public override void RefreshView ()
	{
		//大厅选人至此 向服务器请求用户数据
		GameInfo.LoadHall (true, () => {
			World.GetSingle().SetMainCity(true);
			World.GetSingle().SetWorld(false);
			Single<GuideCenter>.Instance.CheckPoint("EndAni");
		});

		if (showAvatar) {
			MonoSingle<UIScene>.Instance.ResetSelfAavatar ();
			modelView.model = MonoSingle<UIScene>.Instance.SelfAavatar.transform;
			MainCamera.GetSingle ().SetInfo (MonoSingle<UIScene>.Instance.SelfAavatar.gameObject, CameraMode.BAG);
			showAvatar = false;
		}

		// "0" selects the illusion tab; any other arg value selects training.
		if (arg == "0") {
			menu.SetIndex (0);
			TrainRoot.SetActive (false);
			IllusionRoot.SetActive (true);
			RefreshIllusionView ();
			
				
		} else {
			menu.SetIndex (1);
			TrainRoot.SetActive (true);
			IllusionRoot.SetActive (false);
			RefrshTrainView ();
			
			// The training tab always previews the equipped wing.
			MonoSingle<UIScene>.Instance.SelfAavatar.ShowWing (GameInfo.UserInfo.Wing.id, string.Empty);

		}
	}

	void CheckBaoJi (int val)
	{
		if (val >= 1) {
			
			// Turning it off before on restarts it when it is already showing, and t = 0 starts
			// the one-second hide in Update.
			BaoJi.SetActive (false);
			BaoJi.SetActive (true);
			t = 0;
			
		}
	}

	float sProgress;
	float tProgress;

	void DynLevelUp ()
	{
		// At max level or when any cost is short, input is unlocked and nothing is sent. Costs
		// here use CheckResource, not the WithoutDialog variant used for display.
		if (!StaticDatar.GetSingle ().m_wingLv_dic.ContainsKey (GameInfo.UserInfo.Wing.lv + 1)) {
			Blocker.Instance.Block = false;
			btnRoot.SetActive(true);
			return;
		}

		var now_lv = StaticDatar.GetSingle ().m_wingLv_dic.GetElement (GameInfo.UserInfo.Wing.lv);
		for (int i = 0; i < now_lv.cost.Count; i++) {
			if (!GameInfo.CheckResource (now_lv.cost [i].id, now_lv.cost [i].num)) {
				Blocker.Instance.Block = false;
				btnRoot.SetActive(true);
				return;
			}
		}
		// Input stays locked until the chain ends. Every response path below unlocks it, either
		// directly in a timer callback or through a recursive DynLevelUp that stops early.
		Blocker.Instance.Block = true;
		btnRoot.SetActive(false);
		NetworkArgument args = new NetworkArgument ();
		args.AddParam ("$id", (string)GameInfo.Cookie);
		args.AddParam ("id", GameInfo.UserInfo.Wing.lv);

		NetworkHandler.Instance.Request ((uint)NetworkCmd.WINS_LEVELUP, args, (msgId, msg) => {
			IntMsg im = msg as IntMsg;

			// sProgress is taken before the sync and tProgress after it, both relative to the old
			// level's base exp, so Update animates the bar between them.
			sProgress = GameInfo.UserInfo.Wing.exp - now_lv.exp;
			GameInfo.SyncUserDataAndGetResult (im.cache, false, false, true);
			FightValueChangeControl.ShowFightValueChange();
			tProgress = GameInfo.UserInfo.Wing.exp - now_lv.exp;

			CheckBaoJi (im.data);

			var new_lv = StaticDatar.GetSingle ().m_wingLv_dic.GetElement (GameInfo.UserInfo.Wing.lv);
			mTime = 0;
			int wing_id = GetUnLockWing (new_lv.rank);
			lvUpTiao.SetActive (true);
			Utility.SetBtnState(lvupBtn, false);
			// A new rank that unlocks a wing scales in the unlock tip, then after one second opens
			// GetPage with that wing item and sets the new-wing flag. A new rank without an unlock
			// plays the rank effect and refreshes.
			if (new_lv.rank > now_lv.rank) {
				SoundMgr.GetSingle().play_se("UI_fuhuo",false,0,false);
				if (wing_id > 0) {
					tween.ResetToOriginer ();
					unLockNode.transform.localScale = Vector3.one * 1.5f;
					tween.Play ();
					unLockTip.text = Localization.Get ("unLockNewWing");
					wing_new_eff.SetActive (true);
					Single<TimerMgr>.Instance.Wait(1, () => {
						wing_new_eff.SetActive (false);
						lvUpTiao.SetActive (false);
						Utility.SetBtnState(lvupBtn, false);
						List<ItemModel> items = new List<ItemModel> ();
						ItemModel item = GameInfo.GetItemModeById (wing_id);
						items.Add (item);
						if (items.Count > 0) {
							UIHandler.Instance.ShowPage ("GetPage", (go) => {
								go.GetComponent<GetPage>().SetInfo (items);
							});
						}
						tween.ResetToEnd();
						Single<WingsHelper>.Instance.SetNewWing (true);
						Blocker.Instance.Block = false;
		
						btnRoot.SetActive(true);
					});
				} else {
					wing_jingjie_eff.SetActive (true);
					Single<TimerMgr>.Instance.Wait(1, () => {
						wing_jingjie_eff.SetActive (false);
						lvUpTiao.SetActive (false);
						wing_jingjie_eff.SetActive (false);
						RefreshView ();
						Blocker.Instance.Block = false;
		
						btnRoot.SetActive(true);
					});
				}
                Single<AchievementData>.Instance.CheckGetNewAchieve(true);
            } else if (new_lv.lv > now_lv.lv) {
				SoundMgr.GetSingle().play_se("ui_equipQH",false,0,false);
				wing_lvup_eff.SetActive (true);
				
				Single<TimerMgr>.Instance.Wait(1, () => {
					wing_lvup_eff.SetActive (false);
					lvUpTiao.SetActive (false);
					RefreshView ();
					if (new_lv.inc == 0) {
						Blocker.Instance.Block = false;
						
						btnRoot.SetActive(true);
					} else {
						DynLevelUp ();
					}
				});
			} else {
				Single<TimerMgr>.Instance.Wait(0.2f, () => {
					lvUpTiao.SetActive (false);
					RefreshView ();
					if (new_lv.inc == 0) {
						Blocker.Instance.Block = false;
						
						btnRoot.SetActive(true);
					} else {
						DynLevelUp ();
					}
				});
			}

			// The red dot is recomputed right after the response, before the timer callbacks above
			// run.
			ShowNotification ();
		});
	}

	public void OnLevelUp ()
	{
		DynLevelUp ();
	}

	/// <summary>
	/// Training and level-up both go through the same request chain.
	/// </summary>
	public void OnTrain ()
	{
		OnLevelUp ();
	}

	public void OnUse ()
	{
		// When the picked wing is already equipped, the request sends "0" and clears the
		// selection. Otherwise it equips the picked id and shows that wing on the avatar after the
		// sync.
		int id = (viewHelper.Data [viewHelper.SelectIndex] as JDwingList).id;
		if (id == GameInfo.UserInfo.Wing.id) {
			NetworkArgument args = new NetworkArgument ();
			args.AddParam ("$id", (string)GameInfo.Cookie);
			args.AddParam ("id", "0");
			
			NetworkHandler.Instance.Request ((uint)NetworkCmd.WINGS_SELECT, args, (msgId, msg) => {
				NetMsg nm = msg as NetMsg;
				GameInfo.SyncUserDataAndGetResult (nm.cache, false, false, true);
				viewHelper.SelectIndex = -1;
				RefreshView ();
			});
		} else {
			NetworkArgument args = new NetworkArgument ();
			args.AddParam ("$id", (string)GameInfo.Cookie);
			args.AddParam ("id", id);
			NetworkHandler.Instance.Request ((uint)NetworkCmd.WINGS_SELECT, args, (msgId, msg) => {
				NetMsg nm = msg as NetMsg;
				GameInfo.SyncUserDataAndGetResult (nm.cache, false, false, true);
				int wingId = (viewHelper.Data [viewHelper.SelectIndex] as JDwingList).id;
				MonoSingle<UIScene>.Instance.SelfAavatar.ShowWing (wingId, string.Empty);		
				RefreshView ();
			});
		}
	}
    
}
