/*
 * Draws one row of the member list and handles that row's taps. SetInfo fills name, job, level,
 * VIP, ap and a colour-coded title, then picks the tip text from the shared UnionInfo.curState: 0
 * last login, 1 weekly club points, 2 weekly raid count, 3 an exit button on the local player's
 * own row. Tapping a row opens UnionMemberInfoPage in "normal" mode from UnionMemPage and in
 * "senior" mode from any other page. Quitting sends a request, stores the club data the server
 * returns, clears UnionInfo and returns to MainPage.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;
using System;

public class UnionMemberNode : Node
{

	public UILabel memVip;
    public GameObject vipObj;
	public UILabel memFight;
	public UILabel memTitle;
	public UILabel memTip;
	public PlayerInfoUnit playerInfoUnit;
	public GameObject btn;

	/// <summary>
	/// Member id kept from the last SetInfo call, used by OnMemInfo.
	/// </summary>
	private string _id;
    public UISprite bg;
    public UILabel onLineLable;
	/// 	  
	/// 退出边疆国王基础回调事件	  
	/// 	  
	public void OnExitUnion()
	{
		Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get(4312), (string s) =>
		{
			if (s.Equals("confirm"))
			{
				NetworkArgument arg = new NetworkArgument();
				arg.AddParam("$id", GameInfo.Cookie);
				NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_QUIT, arg, QuitSuc);
			}
		});
	}

    public void QuitSuc(uint id, object msg)
    {
        UnionQuitMsg quitMsg = msg as UnionQuitMsg;      
        // The reply's club data replaces the player's own before the shared club cache is cleared.
        GameInfo.UserInfo.club = quitMsg.data;
        Single<UnionInfo>.Instance.Clear();
        Single<UIHandler>.Instance.ShowPage("MainPage");
    }

	public void OnMemInfo()
	{
		// Tapping the local player's own row opens nothing.
		if (_id.Equals((string)GameInfo.UID))
		{
			return;
		}
		if (Single<UIHandler>.Instance.CurrentPageName.Equals("UnionMemPage"))
		{
			Single<UIHandler>.Instance.ShowPage("UnionMemberInfoPage&" + _id + "&normal");
		}
		else
		{
			Single<UIHandler>.Instance.ShowPage("UnionMemberInfoPage&" + _id + "&senior");
		}
	}

	/// 	  
	/// 显示数据节点信息	  
	/// 	  
	public override void SetInfo(object obj)
    {
		UnionMember clubMem = obj as UnionMember;
        if (clubMem.isOnLine)
        {
            onLineLable.text = Utility.GreenColor(Localization.Get(4957));

        }else
        {
            onLineLable.text = Utility.GreyColor(Localization.Get(4958));
        }

        // The -1 argument is passed unchanged; the skin is the first entry or 0 when the list is
        // empty.
        playerInfoUnit.SetInfo(clubMem.name, clubMem.zhiye, clubMem.lv, clubMem.vip, -1, clubMem.skin.Count > 0 ? clubMem.skin[0] : 0);
        _id = clubMem._id;
        vipObj.SetActive(clubMem.vip > 0);
        memVip.text = clubMem.vip.ToString();
		memFight.text = clubMem.ap.ToString();
		memTitle.text = Single<UnionInfo>.Instance.GetTitleDes(clubMem.club.level);
		if (clubMem.club.level == 9)
		{
			memTitle.gradientBottom = Utility.GetColorFrom255(255, 0, 179, 255);

		}
		else if (clubMem.club.level == 8)
		{
            memTitle.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Orange);
        }
        else
		{
            memTitle.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Green);
        }
        #region 列表底色根据玩家个人的状态而定
        // Every row gets the same background colour, whatever the member's status.
        bg.color = Utility.ListSelectColor;
        switch (Single<UnionInfo>.Instance.curState)
		{
			case 0:
				memTip.text = Utility.LastLoginToString(clubMem.login);
				break;
			case 1:
                memTip.text = Localization.Get(4310, " " + GameCore.Utility.GreenColor(clubMem.weekly.clubPoint.ToString() + " "));
				break;
			case 2:
				memTip.text = Localization.Get(4309, " " + GameCore.Utility.GreenColor(clubMem.weekly.clubRaid.ToString()) + " ");
				break;
			case 3:
				memTip.text = string.Empty;
                if (Single<UnionInfo>.Instance.isSelf(clubMem._id))
				{
					btn.SetActive(true);
					// A leader can't leave while other members remain: with memCount 3 the button
					// is disabled, with memCount 1 it is enabled.
					if (Single<UnionInfo>.Instance.isBoss && Single<UnionInfo>.Instance.memCount > 1)
					{
						Utility.SetBtnState(btn.GetComponent<UIButton>(), false);
					}
					else
					{
						Utility.SetBtnState(btn.GetComponent<UIButton>(), true);
					}
				}
				else
				{
					// Other members' rows never show the exit button.
					btn.SetActive(false);
				}
				break;
		}
        #endregion
        
    }
}
