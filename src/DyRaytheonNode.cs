/*
 * Shows one achievement reward tier: the tier's goal text, then either the player's progress
 * against the target or an icon, then the rewards in a row, and finally a claim button. SetInfo
 * looks up the achievement count and the claimed flag, and SetCommonInfo builds the whole layout
 * from them. Pressing the button only broadcasts the tier id as "Receive_DyRayNode".
 * DyRaytheonUnit listens for that event, sends the claim and refreshes the page.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class DyRaytheonNode : Node
{
	public UIButton btn;
	public Transform root;
	public GameObject TipObj;
	public UISprite rice;
	public UISprite title_bg;
	public UISprite bg;
	public UILabel btnLabel;
	public UISprite iconSprite;
	public UILabel uniTarVal; 
	
	int _id;
	/// <summary>
	/// Pooled reward views. The pool grows on demand and is reused on every SetInfo call, and views
	/// beyond the current reward count are hidden, not destroyed.
	/// </summary>
	List<ItemView> items = new List<ItemView>();

	public UILabel title;
	public UILabel tipLabel;
	
	void Awake()
	{
		EventDelegate.Set(btn.onClick, OnReceive);
	}
	
	public void SetCommonInfo(JDRaytheonTest data, long val, bool open, bool received)
	{
		this.name = "GyRayNode_" + data.id;
		_id = data.id;
		title.text = data.unitDes;
		
		if (string.IsNullOrEmpty(data.icon))
		{
			// The progress text is shown only when the tier has no icon. For example, val 3 and
			// tar 10 show "3" run through Utility.GreyColor, followed by "/10".
			uniTarVal.text = Utility.GreyColor(val.ToString())+"/"+data.tar;
			uniTarVal.enabled = true;
			iconSprite.enabled = false;
		}
		else
		{
			AtlasBank.Instance.SetSprite(iconSprite, data.icon, AtlasBank.ATALSTYPE.COMMON);
			uniTarVal.enabled = false;
			iconSprite.enabled = true;
		}
		
		List<ItemModel> ils = new List<ItemModel>();
		for (int i = 0; i < data.item.Count; i++)
		{
			// One reward group can expand into several items, so ils can be longer than data.item.
			ils.AddRange(InventoryController.ItemGroupContent(data.item[i]));
		}
		
		int j = 0;
		for (; j < ils.Count; j++)
		{
			if (items.Count <= j)
			{
				items.Add(Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp").GetComponent<ItemView>());
				items[j].CachedTrans.parent = root;
				items[j].gameObject.AddComponent<UIDragScrollView>();
			}
			items[j].gameObject.SetActive(true);
			items[j].Initialize(ils[j]);
			items[j].CachedTrans.localScale = Vector3.one * 0.9f;
			// Items are placed in one row, 80 units apart, at 0.9 scale, so the third item (j = 2)
			// sits at x = 160.
			items[j].CachedTrans.localPosition = Vector3.right * j * 80;
		}
		
		for (; j < items.Count; j++)
		{
			items[j].gameObject.SetActive(false);
		}
		
		if (open)
		{
			//success unit
			if (received)
			{//received
				TipObj.SetActive(false);
				tipLabel.enabled = true;
				btn.gameObject.SetActive(false);
				rice.spriteName = "common_lister_02_badge";
				bg.color = title_bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
			}
			else
			{//can receive
				tipLabel.enabled = false;
				TipObj.SetActive(true);
				btn.gameObject.SetActive(true);
				Utility.SetBtnState(btn, true, new Color(), LABELCOLOR.NORMAL);
				rice.spriteName = "common_lister_02_badge";
				bg.color = title_bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
			}
		}
		else
		{//normal unit
			tipLabel.enabled = false;
			TipObj.SetActive(false);
			btn.gameObject.SetActive(true);
			Utility.SetBtnState(btn, false, new Color(), LABELCOLOR.NORMAL);
			btnLabel.text = Localization.Get(4063);
			rice.spriteName = "common_lister_01_badge";
			bg.color = title_bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
		}
	}
	
	public override void SetInfo (object obj)
	{
		JDRaytheonTest data = obj as JDRaytheonTest;
		if(data == null) return;
		// The comparison is >=, so a count exactly equal to tar already counts as met.
		bool open = Single<AchievementData>.Instance.GetNumByAchieveType(data.achieve_id) >= data.tar;
		// Any positive value marks the tier as claimed. DyRaytheonUnit writes 1 here after a
		// successful claim.
		bool received = GameInfo.UserInfo.arenaKing[data.id] > 0;
		SetCommonInfo (data, Single<AchievementData>.Instance.GetNumByAchieveType(data.achieve_id), open, received);
	}

	public void OnReceive()
	{
		Single<EventManager>.Instance.SendEvent<int>("Receive_DyRayNode", _id);
		return;
	}
}
