/*
 * Shows one invite-reward row in a scroll list. SetInfo fills the item grid from the row, picks a
 * status string and background color from the data's flags and counts, and keeps the row.
 * OnRecieve then passes that row's id back to the owning invite page.
 */
using UnityEngine;
using System;

public class InvitePageScrollNode : Node
{
	public InvitePage invitePage;
	public GridHelper itemViewGridHelper;
	public UILabel label_counter;
	public UIButton button_recieve;
	public GameObject counterInfo;
	public UILabel label_description;
	public UISprite sprite_bg;
	public UILabel label_hasBeenReceived;

	public Color COLOR_RECEIVEABLE;
	public Color COLOR_NORMAL;
	public Color COLOR_LOCKED;

	private JDinviteRewardCode row;

	public override void SetInfo(System.Object _data)
	{
		var data = _data as InvitePageScrollNodeData;
		var modlst = BasicHelper.UnfoldItemModelList(data.row.item, true);
		itemViewGridHelper.Init<ItemModel>(modlst);
		var statusHolder = GetComponent<StatusHolder>();

		// The locked case wins over the received flag and the counts, and it leaves the counter
		// and description labels untouched.
		if (data.showUnlock)
		{
			statusHolder.Status = "LOCKED";
			sprite_bg.color = COLOR_LOCKED;
		}
		else
		{
			if (!data.hasReceived)
			{
				label_counter.text = String.Format("{0}/{1}", data.completeCount, data.row.fnum);
				// For example, completeCount 3 with fnum 3 shows "3/3" and allows receiving, while
				// 2 stays in process.
				if (data.completeCount >= data.row.fnum)
				{
					statusHolder.Status = "CAN_RECEIVE";
					sprite_bg.color = COLOR_RECEIVEABLE;
				}
				else
				{
					statusHolder.Status = "IN_PROCESS";
					sprite_bg.color = COLOR_NORMAL;
				}
				label_description.text = Localization.Format("INVITE_PAGE_STR1", data.row.level);
				label_description.gameObject.SetActive(true);
			}
			else
			{
				statusHolder.Status = "RECEIVED";
				sprite_bg.color = COLOR_NORMAL;
			}
		}

		row = data.row;
	}

	public void OnRecieve()
	{
		// Uses the row stored by the most recent SetInfo call.
		invitePage.OnRecievedAward(row.id);
	}
}

public class InvitePageScrollNodeData
{
	public JDinviteRewardCode row;
	public int completeCount;
	public bool hasReceived;
	public bool showUnlock;
}
