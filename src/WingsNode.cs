/*
 * One entry in the wing scroll list: it draws a JDwingList row with item icon, name, description
 * and locked or in-use marks. A click sends FocusWing with its NodeIndex, which WingsPage handles
 * by selecting that index and refreshing.
 */
using UnityEngine;
using GameCore;

public class WingsNode : Node
{
	public Transform root; //item 挂载点

	public UILabel Title, tip, useingLbl, locked; //名称，描述，使用中,锁定
	ItemView iv;
	public UISprite bg;
	int _id;
	public UISprite mask;

	public override void SetInfo (object o)
	{
		JDwingList data = o as JDwingList;
		var isLock = !GameInfo.UserInfo.IsWingOpen(data.id);
		// The selected row always gets the select colour and no mask, even when locked; other rows
		// are masked only when the wing is locked.
		if (NodeIndex == viewHelper.SelectIndex)
		{
			bg.color = Utility.ListSelectColor;
			mask.enabled = false;
		}
		else
		{
			bg.color = Utility.ListUnselectColor;
			mask.enabled = isLock;
		}
		

		// The item view is created on first use and reused on later SetInfo calls.
		if (iv == null)
			iv = UIHandler.Instance.GetUnitInstance ("ItemUnit", root, Vector3.one).GetComponent<ItemView> ();
		
		ItemModel model = GameInfo.GetItemModeById(data.id);
		// Cleared so that the icon shows no count text.
		model.CountMsg = "";
		iv.Initialize (model);
		Title.text = data.name;
		tip.text = data.open_des;

		_id = data.id;

        //如果锁了，显示locked
        locked.enabled = isLock;
        //如果使用中，显示usering
        useingLbl.enabled = data.id == GameInfo.UserInfo.wing.id;
    }

	public void OnSelectClick ()
	{
		EventManager.Instance.SendEvent<int> ("FocusWing", NodeIndex);
	}
}
