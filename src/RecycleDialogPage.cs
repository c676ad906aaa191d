/*
 * Shows a non-fullscreen confirmation dialog for recycling equipment, built from an '&'-separated
 * page argument. Awake binds the named child components and wires the two buttons. RefreshView
 * reads up to seven fields: message, count, sprite, equipment keys, resource text, trailing text
 * and an optional second count. Then it lays out the message and resource rows. Confirm sends an
 * equipment-sell request with the stored keys; the reply closes the dialog, syncs user data and
 * sends "SwitchOffBatch". Cancel goes back and calls OnSwitchOffBatch on CharacterPage.
 * SetConfirmDelegate and SetDefaultTemplate switch the title and confirm handler between a
 * caller's own action and the sell request.
 */
using System;
using UnityEngine;
public class RecycleDialogPage : GameCore.View
{
	[UIComponentAttribute("TitleLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mTitleLabel;
	[UIComponentAttribute("MsgLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mMsgLabel;
	[UIComponentAttribute("LineOffset", UIComponentAttribute.E_KeyType.Name, true)]
	private CenterizedWidgetContainer mLineOffsetObj;
	[UIComponentAttribute("RecycleResource", UIComponentAttribute.E_KeyType.Name, true)]
	private UIWidget mRecycleResourceWidget;
	[UIComponentAttribute("RecycleResourceLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mRecycleResourceLabel;
	[UIComponentAttribute("RecycleResourcePostLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mRecycleResourcePostLabel;
	[UIComponentAttribute("ResourceSprite", UIComponentAttribute.E_KeyType.Name, true)]
	private UISprite mResourceSprite;
	[UIComponentAttribute("CountLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mCountLabel;
	[UIComponentAttribute("ConfirmButton", UIComponentAttribute.E_KeyType.Name, true)]
	private UIButton mConfirmButton;
	[UIComponentAttribute("CancelButton", UIComponentAttribute.E_KeyType.Name, true)]
	private UIButton mCancelButton;
	[UIComponentAttribute("ConfirmLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mConfirmLabel;
	[UIComponentAttribute("CancelLabel", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mCancelLabel;
	[UIComponentAttribute("Resource2", UIComponentAttribute.E_KeyType.Name, true)]
	private UIWidget mResourceObj2;
	[UIComponentAttribute("ResourceSprite2", UIComponentAttribute.E_KeyType.Name, true)]
	private UISprite mResourceSprite2;
	[UIComponentAttribute("CountLabel2", UIComponentAttribute.E_KeyType.Name, true)]
	private UILabel mCountLabel2;
	/// <summary>
	/// Changed only when the argument has a fourth field; otherwise the keys from an earlier
	/// refresh are the ones OnConfirm sends.
	/// </summary>
	private string equipIds = string.Empty;
	public override bool FullScreen
	{
		get
		{
			return false;
		}
	}
	private void Awake()
	{
		// Must run first: it fills every attributed field by child name before any label or button
		// is used.
		UIComponentAttribute.InitComponents(base.gameObject, this);
		this.mTitleLabel.text = Localization.Get("EquipRecycleDialogTitle");
		this.mRecycleResourceLabel.text = Localization.Get("EquipRecycleGetMsg");
		EventDelegate.Set(this.mConfirmButton.onClick, new EventDelegate.Callback(this.OnConfirm));
		EventDelegate.Set(this.mCancelButton.onClick, new EventDelegate.Callback(this.OnCancel));
		this.mConfirmLabel.text = Localization.Get(10000, true);
		this.mCancelLabel.text = Localization.Get(10001, true);
	}
	public override void RefreshView()
	{
		// E.g. "Sell?&120&gold&k1" gives message "Sell?", count "120", sprite "gold" and keys
		// "k1". The default resource text is used, and there is no second row.
		string arg = Single<GameCore.UIHandler>.Instance.GetPageInfo("RecycleDialogPage").arg;
		string[] parts = arg.Split(new char[]
		{
			'&'
		});
		string message = string.Empty;
		string countText = string.Empty;
		string spriteName = string.Empty;
		if (parts.Length > 0)
		{
			message = parts[0];
		}
		if (parts.Length > 1)
		{
			countText = parts[1];
		}
		if (parts.Length > 2)
		{
			spriteName = parts[2];
		}
		if (parts.Length > 3)
		{
			this.equipIds = parts[3];
		}
		string resourceText = Localization.Get("EquipRecycleTotalGetMsg");
		string postText = string.Empty;
		int secondCount = -1;
		if (parts.Length > 4)
		{
			resourceText = parts[4];
		}
		if (parts.Length > 5)
		{
			postText = parts[5];
		}
		if (parts.Length > 6)
		{
			// If parsing fails, TryParse sets secondCount to 0, so a non-numeric seventh field
			// still shows the second row with 0.
			int.TryParse(parts[6], out secondCount);
		}
		this.mMsgLabel.text = message;
		// Prepares NGUIText with this label's settings, so finalLineHeight below matches the
		// message.
		this.mMsgLabel.UpdateNGUIText();
		int lineHeight = Mathf.RoundToInt(NGUIText.finalLineHeight);
		// Rounds an odd line height up to even, e.g. 23 becomes 24 and 24 stays the same.
		lineHeight = (((lineHeight & 1) != 1) ? lineHeight : (lineHeight + 1));
		// Text up to two lines tall is centered, taller text is left-aligned; with line height 24,
		// a height of 48 centers and 72 aligns left.
		this.mMsgLabel.pivot = ((this.mMsgLabel.height <= lineHeight * 2) ? UIWidget.Pivot.Center : UIWidget.Pivot.Left);
		this.mCountLabel.text = "[FFFF00]" + countText;
		this.mResourceSprite.spriteName = spriteName;
		this.mRecycleResourceLabel.text = resourceText;
		this.mRecycleResourcePostLabel.text = postText;
		this.mRecycleResourceWidget.UpdateAnchors();
		this.mResourceObj2.UpdateAnchors();
		// secondCount starts at -1, so the second resource row shows only when a seventh field is
		// given.
		this.mResourceObj2.gameObject.SetActive(secondCount >= 0);
		this.mResourceSprite2.spriteName = spriteName;
		this.mCountLabel2.text = "[FFFF00]" + secondCount;
		// Re-centers the container after the label and sprite sizes change.
		this.mLineOffsetObj.Reposition();
	}
	/// <summary>
	/// Restores the recycle title and the sell handler after SetConfirmDelegate has replaced them.
	/// </summary>
	public void SetDefaultTemplate()
	{
		this.mTitleLabel.text = Localization.Get("EquipRecycleDialogTitle");
		EventDelegate.Set(this.mConfirmButton.onClick, new EventDelegate.Callback(this.OnConfirm));
		EventDelegate.Set(this.mCancelButton.onClick, new EventDelegate.Callback(this.OnCancel));
	}
	public void SetConfirmDelegate(string title, EventDelegate.Callback onConfirm)
	{
		this.mTitleLabel.text = title;
		// Set replaces the existing onClick delegates instead of adding to them, so the sell
		// request no longer runs.
		EventDelegate.Set(this.mConfirmButton.onClick, onConfirm);
	}
	private void OnCancel()
	{
		// Goes back first, then shows CharacterPage and turns off its batch mode directly.
		Single<GameCore.UIHandler>.Instance.ShowLastPage();
		Single<GameCore.UIHandler>.Instance.ShowPage("CharacterPage", delegate(GameObject go)
		{
			CharacterPage characterPage = go.GetComponent<CharacterPage>();
			characterPage.OnSwitchOffBatch();
		});
	}
	private void OnConfirm()
	{
		NetworkFrame.NetworkArgument networkArgument = new NetworkFrame.NetworkArgument();
		networkArgument.AddParam("$id", GameCore.GameInfo.Cookie);
		networkArgument.AddParam("ekey", this.equipIds);
		NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_EQUIP_SELL, networkArgument, new NetworkFrame.NetworkCallback(this.OnEquipSellResponse));
	}
	private void OnEquipSellResponse(uint id, object msg)
	{
		NetworkFrame.NetMsg netMsg = msg as NetworkFrame.NetMsg;
		// Closes the dialog before syncing the returned cache, then tells listeners to leave batch
		// mode.
		Single<GameCore.UIHandler>.Instance.ShowLastPage();
		GameCore.GameInfo.SyncUserDataAndShow(netMsg.cache, true, string.Empty);
		Single<GameCore.EventManager>.Instance.SendEvent("SwitchOffBatch");
	}
}
