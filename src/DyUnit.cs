/*
 * Shows the current event tab from DynamicData: an optional header with the player's current
 * value, then the tab's reward entries, with unclaimed entries first. Entry nodes raise
 * "Receive_DyNode" with a key. If the event is no longer open, DyReceive shows a dialog and
 * refreshes the page. Otherwise ReveiveAward posts the claim and sets the key to 1 in the cached
 * tab's _val.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class DyUnit : View{
	
	public UILabel tipLabel;
	public UILabel valLabel;
	public UISprite icon;
	public UILabel head;
	public ScrollViewHelper viewHelper;
	public GameObject currentVal;
	
	public void Awake()
	{
		Single<EventManager>.Instance.AddListener<string>("Receive_DyNode", DyReceive);
	}
	private void OnDestroy()
	{
		Single<EventManager>.Instance.RemoveListener<string>("Receive_DyNode", DyReceive);
	}
	
	List<DynItem> dyItems = new List<DynItem>();
	/// <summary>
	/// Sorts unclaimed entries before claimed ones, then by val as an integer in ascending order,
	/// then by id as a string. For example, unclaimed "5" comes before unclaimed "20", and both
	/// come before any claimed entry. val must parse as an int, or the sort throws.
	/// </summary>
	int compare(DynItem _l, DynItem _r)
	{
		if(isReceived(_l) && !isReceived(_r))
		return 1;
		else if(!isReceived(_l) && isReceived(_r))
		return -1;
		
		if(int.Parse(_l.val) > int.Parse(_r.val))
		return 1;
		else if(int.Parse(_l.val) < int.Parse(_r.val))
		return -1;
		
		return string.Compare(_l.id, _r.id);
	}
	
	protected bool isReceived(DynItem item)
	{
		if(Single<DynamicData>.Instance.isReceived(Single<DynamicData>.Instance.current_id, item))
		return true;
		else
		return false;
	}
	
	void DyReceive(string key)
	{
		if(!Single<DynamicData>.Instance.IsOpen(Single<DynamicData>.Instance.current_id))
		{
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4574),  msg => {
				Single<UIHandler>.Instance.GetPageInfo("DynamicPage").view.RefreshView();
			}, string.Empty);
			return;
		}
		
		ReveiveAward(key);
	}

	void ReveiveAward(string key)
	{
		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", GameInfo.Cookie);
		arg.AddParam("id", Single<DynamicData>.Instance.current_id);
		arg.AddParam("k", key);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_REWARD_FETCH, arg, (msgId, msg) =>{
			NetMsg nmsg = msg as NetMsg;
			GameInfo.SyncUserDataAndShow(nmsg.cache);
			DynamicInfo info= Single<DynamicData>.Instance.DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);
			info._val[key]=1;
			Blocker.Instance.Block = false;
			return;
		});
	}
	
	public override void RefreshView()
	{
		DynamicInfo info = Single<DynamicData>.Instance.DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);
		tipLabel.text = info.usrtips;
		
		// The header row is hidden only when both the icon and the text are empty.
		if(string.IsNullOrEmpty(info.usricon) && string.IsNullOrEmpty(info.usrtext))
		{
			currentVal.SetActive(false);
		}
		else
		{
			currentVal.SetActive(true);
			
			if(!string.IsNullOrEmpty(info.usricon))
			{
				icon.enabled = true;
				AtlasBank.Instance.SetSprite(icon, info.usricon, AtlasBank.ATALSTYPE.COMMON);
				valLabel.text = Single<DynamicData>.Instance.GetCurrentVal(info.AVal).ToString();
				valLabel.transform.localPosition = new Vector3(256, 0, 0);
			}
			else
			{
				icon.enabled = false;
				// Without an icon, a unit name containing "{0}" is used as a format and the value
				// is inserted into it. Otherwise the value is followed by the unit name, so 25 and
				// "pts" give "25pts".
				if(Single<DynamicData>.Instance.currentUnitName.Contains("{0}"))
				valLabel.text = Utility.ToLocalize("StringDict", Single<DynamicData>.Instance.currentUnitName, Single<DynamicData>.Instance.GetCurrentVal(info.AVal));
				else
				valLabel.text = Single<DynamicData>.Instance.GetCurrentVal(info.AVal).ToString()+Single<DynamicData>.Instance.currentUnitName;
				
				valLabel.transform.localPosition = new Vector3(240, 0, 0);
			}
			
			// With StaticDatar.AUTO, the header is a localized prefix, then the event name, then a
			// colon.
			if(info.usrtext == StaticDatar.AUTO)
			{
				head.text = Utility.ToLocalize("StringDict", 4841) + Single<DynamicData>.Instance.currentName + ":";
			}
			else
			{
				head.text = info.usrtext;
			}
		}
		
		viewHelper.Data.Clear();
		dyItems.Clear();
		foreach (DynItem item in info.item.Values)
		{
			dyItems.Add(item);
		}
		dyItems.Sort(compare);
		foreach (DynItem item in dyItems)
		{
			viewHelper.Data.Add(item);
		}
		// When the page's pop flag is false, scrolling restarts at the first entry. Otherwise the
		// current offset is kept.
		if(!Single<UIHandler>.Instance.GetPageInfo("DynamicPage").pop)
		{
			viewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
		}
		else
		{
			viewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
		}
	}
}
