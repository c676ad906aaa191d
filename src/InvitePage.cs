/*
 * Drives the invite screen from a shared static Model whose list is built from static reward rows,
 * with claimed rows moved to the end and server progress fetched for the first unclaimed row. When
 * the page is pushed, it draws at once from the current model, then rebuilds the FB invite model
 * and then this model, and redraws when both finish. Signing an inviter's code and claiming a
 * reward each run as coroutines that send a request, sync user data and refresh the affected
 * widgets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

using CodeStage.AntiCheat.ObscuredTypes;

public class InvitePage : View {
	public ScrollViewHelper scrollViewHelper;

	public UILabel label_myInviteCode;
	public ItemView itemView1;
	public ItemView itemView2;
	public ItemView itemView3;
	public UIInput input_othersInviteCode;
	public UIGrid grid_typeButtons;
	public GameObject button_fb_invite;
	public GameObject redDot_inviteCode;
	public GameObject redDot_fbInvite;
	public UILabel label_invitor;
	public UIButton button_sign;

	public class Model {
		/// <summary>
		/// Shared by every page instance, and Rebuild clears and refills it in place.
		/// </summary>
		public static Model instance = new Model();
		public List<InvitePageScrollNodeData> list = new List<InvitePageScrollNodeData>();

		/// <summary>
		/// True when any unclaimed row has reached its target, for example completeCount 3 with
		/// fnum 3; rows whose count was never fetched keep their default count.
		/// </summary>
		public bool ShowNotification() {
			foreach (var item in list) {
				if (item.hasReceived) {
					continue;
				}
				if (item.completeCount >= item.row.fnum) {
					return true;
				}
			}
			return false;
		}

		public void Rebuild(System.Action onComplete) {
			CoroutineService.Start(RebuildTask(onComplete));
		}

		/// <summary>
		/// After sorting, unclaimed rows come first, and only the first row whose progress request
		/// succeeds is queried. For example, with unclaimed rows A, B and C: if A's request fails,
		/// B is queried; if B succeeds, C only gets showUnlock.
		/// </summary>
		public IEnumerator RebuildTask(System.Action onComplete) {
			var staticDataList = StaticDatar.G.m_inviteRewardCode_list;
			list.Clear();
			foreach (var row in staticDataList) {
				list.Add(new InvitePageScrollNodeData() { row = row });
			}

			RefreshHasReceived();
			RefreshSort();

			var fillUnlock = false;
			foreach (var data in list.ToArray()) {
				if (data.hasReceived) {
					continue;
				}
				if (fillUnlock) {
					data.showUnlock = true;
					continue;
				}

				var d = data;
				var arg = new NetworkArgument();
				arg["$id"] = GameInfo.Cookie;
				arg["id"] = data.row.id.ToString();
				var request = new GameRequest(NetworkCmd.NC_MSG_INVITE_SPEED, arg, true);
				yield return request;
				if (request.error != null) {
					continue;
				}
				var response = request.response as IntMsg;
				d.completeCount = response.data;
				fillUnlock = true;
			}

			if (onComplete != null) {
				onComplete();
			}
		}

		/// <summary>
		/// Claims are looked up in DynamicData under "invite", keyed by the row id as a string.
		/// </summary>
		void RefreshHasReceived() {
			foreach (var item in list) {
				if (Single<DynamicData>.Instance.isReceivedExtend("invite", item.row.id.ToString())) {
					item.hasReceived = true;
				}
			}
		}

		/// <summary>
		/// Split into unclaimed then claimed, keeping the static-data order within each group.
		/// </summary>
		void RefreshSort() {
			var endList = new List<InvitePageScrollNodeData>();
			var startList = new List<InvitePageScrollNodeData>();
			foreach (var item in list) {
				if (item.hasReceived) {
					endList.Add(item);
				} else {
					startList.Add(item);
				}
			}
			list.Clear();
			list.AddRange(startList);
			list.AddRange(endList);
		}
	}

	public override void RefreshView() {
		if (Pop) {
			OnResult();
		} else {
			OnPush();
		}
	}

	/// <summary>
	/// Draws once with the existing model so the page is not empty, then redraws after both
	/// rebuilds so both red dots reflect fresh data.
	/// </summary>
	void OnPush() {
		OnPushDataLoaed();

		FBInvitePage.Model.instance.Rebuild(() => {
			InvitePage.Model.instance.Rebuild(OnPushDataLoaed);
		});
	}

	void OnPushDataLoaed() {
		SetTypeButtons();

		var itembox_id = StaticDatar.G.m_base_dic["InvitedReward"].val;
		// Indexes 0 to 2 need the unfolded item box to hold at least three items; fewer throws.
		var item_list = BasicHelper.UnfoldItemModelList(StaticDatar.G.m_itemBox_dic[itembox_id].item, true);
		itemView1.Initialize(item_list[0]);
		itemView1.SetDepth(5);
		itemView2.Initialize(item_list[1]);
		itemView2.SetDepth(5);
		itemView3.Initialize(item_list[2]);
		itemView3.SetDepth(5);

		var uid = GameInfo.UID;
		SetMyInviteCode(uid);

		scrollViewHelper.Init<InvitePageScrollNodeData>(Model.instance.list);
		RefreshRedDot();
		RefreshInvitor();
	}

	void RefreshRedDot() {
		redDot_inviteCode.SetActive(Model.instance.ShowNotification());
		redDot_fbInvite.SetActive(FBInvitePage.Model.instance.ShowNotification());
	}

	void OnResult() {

	}

	string GetStaticData(string key, string _defaultValue) {
		if (StaticDatar.G.m_base_dic.ContainsKey(key)) {
			return StaticDatar.G.m_base_dic[key].val;
		}
		return _defaultValue;
	}

	void SetTypeButtons() {
		// A missing key yields "true"; a value other than a boolean string makes bool.Parse throw.
		var open_fb_invite = bool.Parse(GetStaticData("open-fb-invite-code", "true"));
		button_fb_invite.gameObject.SetActive(open_fb_invite);
		grid_typeButtons.Reposition();
	}

	public void OnClose() {
		Single<UIHandler>.Instance.ShowLastPage();
	}

	void SetMyInviteCode(string code) {
		label_myInviteCode.text = code;
	}

	public void OnSign() {
		StartCoroutine(SignTask());
	}

	/// <summary>
	/// Empty input only shows a message. The confirm text is formatted with the typed code, and the
	/// request goes out only if the dialog returns "confirm". A null response leaves the view
	/// unchanged.
	/// </summary>
	IEnumerator SignTask() {
		var value = input_othersInviteCode.text.Trim();
		if (string.IsNullOrEmpty(value)) {
			yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmOnly, "INVITE_PAGE_STR14", null);
			yield break;
		}

		var confirm_str = Localization.Get("INVITE_PAGE_STR13");
		confirm_str = string.Format(confirm_str, value);
		var result = string.Empty;
		yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmCancel, confirm_str, delegate(string _result) {
			result = _result;
		});
		if (result != "confirm") {
			yield break;
		}

		var arg = new NetworkArgument();
		arg["$id"] = GameInfo.Cookie;
		arg["uid"] = value;
		IntMsg response = null;
		yield return CoroutineHelper.Request((uint)NetworkCmd.NC_MSG_INVITE_SIGN, arg, delegate(uint _msgid, object _msg) {
			response = _msg as IntMsg;
		});

		if (response != null) {
			GameInfo.SyncUserDataAndShow(response.cache, true);
			RefreshInvitor();
		}
	}

	/// <summary>
	/// An empty "invite" value in UserInfo means no inviter, so the sign button stays enabled;
	/// otherwise the inviter is shown and signing is disabled.
	/// </summary>
	void RefreshInvitor() {
		var invite_value = string.Empty;
		invite_value = GameInfo.UserInfo.TryGet("invite", string.Empty).ToString();
		if (string.IsNullOrEmpty(invite_value)) {
			GetComponent<StatusHolder>().Status = "NO_INVITOR";
			Utility.SetBtnState(button_sign, true);
		}
		else {
			GetComponent<StatusHolder>().Status = "HAS_INVITOR";
			label_invitor.text = Localization.Format("INVITE_PAGE_STR15", invite_value);
			Utility.SetBtnState(button_sign, false);
		}
	}


	public void OnRecievedAward(int id) {
		StartCoroutine(RecieveTask(id));
	}

	/// <summary>
	/// On error nothing changes. On success the claim is recorded locally before rebuilding, so
	/// RefreshHasReceived marks the row and RefreshSort moves it to the end.
	/// </summary>
	IEnumerator RecieveTask(int id) {
		var arg = new NetworkArgument();
		arg["$id"] = GameInfo.Cookie;
		arg["id"] = id.ToString();
		var request = new GameRequest(NetworkCmd.NC_MSG_INVITE_SUBMIT, arg, true);
		yield return request;
		if (request.error != null) {
			yield break;
		}
		var response = request.response as IntMsg;
		GameInfo.SyncUserDataAndShow(response.cache, true);
		Single<DynamicData>.Instance.SetReceivedExtend("invite", id + string.Empty);
		Model.instance.Rebuild(OnPushDataLoaed);
	}

	public void OnSwtichToFBInvite() {
		Single<UIHandler>.Instance.RemovePageInStack("InvitePage");
		Single<UIHandler>.Instance.ShowPage("FBInvitePage");
	}

	/// <summary>
	/// Copies the UID, the same value SetMyInviteCode shows as the player's own code.
	/// </summary>
	public void OnCopy() {
		var uid = GameInfo.UID;
		HosUtil.CopyTextToClipboard(uid);

		var msg = Localization.Get("invite_code_copied");
		Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, msg);
	}
}
