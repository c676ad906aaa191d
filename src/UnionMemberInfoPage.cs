/*
 * Shows one club member's details and the actions the viewer may take on them. RefreshView reads
 * the page argument "id&mode", finds the member in UnionInfo, and fills the portrait, name, VIP,
 * combat, level and a colour-coded title. Management buttons appear only in "senior" mode for a
 * leader or older, and each is gated by a named right. Otherwise an add-friend button is offered.
 * Promotion, demotion, leadership transfer and expulsion each send a club request and then update
 * local data: they redraw this page, open UnionMainPage or go back a page.
 */
using GameCore;
using NetworkFrame;
using System;

public class UnionMemberInfoPage : View
{
    public PortraitUnit portrait;
    public UILabel title;
    public UILabel level;
    public UILabel name;
    public UILabel vip;
    public UILabel combat;

    public UnityEngine.GameObject node1;
    public UnityEngine.GameObject node2;
    public UIButton btn1;
    public UIButton btn2;
    public UIButton btn3;
    /// <summary>
    /// The member shown; set by RefreshView and used by every action handler.
    /// </summary>
    private UnionMember unionMember;
    public UILabel btnLable;
    public UIButton AddFriendBtn;

    public UnionMemberInfoPage() : base() { }

    /// 	  
    /// 此函数在上一个面板将被覆盖时调用,在面板打开时最后一个调用,用于需要每次显示更新数据的面板	  
    /// 需和HideView 配对使用	  
    /// 	  
    public override void RefreshView()
    {
        // Nothing is drawn without an argument; when one is given it needs both an id and a mode,
        // because args[1] is read below for other members.
        if (string.IsNullOrEmpty(arg))
            return;
        String[] args = arg.Split('&');
        unionMember = Single<UnionInfo>.Instance.GetMember(args[0]);
        name.text = unionMember.name;
        vip.text = unionMember.vip.ToString();
        // The portrait uses the first skin entry, or 0 when the skin list is null or empty.
        portrait.SetInfo(unionMember.zhiye, unionMember.skin != null ? unionMember.skin.Count > 0 ? unionMember.skin[0] : 0 : 0);
        title.text = Single<UnionInfo>.Instance.GetTitleDes(unionMember.club.level);

        // Level 9 is the rank OnSetBoss gives the new leader, and level 8 the rank OnSetOlder
        // grants; all other levels get the green gradient.
        if (unionMember.club.level == 9)
        {
            title.gradientBottom = Utility.GetColorFrom255(255, 0, 179, 255);
        }
        else if (unionMember.club.level == 8)
        {
            title.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Orange);
        }
        else
        {
            title.gradientBottom = Utility.GetQualityColor(Utility.QualityColor.QC_Green);
        }
        combat.text = unionMember.ap.ToString();
        level.text = unionMember.lv.ToString();
        // The viewer's own entry shows neither action group.
        if (Single<UnionInfo>.Instance.isSelf(unionMember._id))
        {
            node1.SetActive(false);
            node2.SetActive(false);
        }
        else
        {
            if (args[1].Equals("senior") && (Single<UnionInfo>.Instance.isBoss || Single<UnionInfo>.Instance.isOlder))
            {
                node1.SetActive(true);
                node2.SetActive(false);
                Utility.SetBtnState(btn1, Single<UnionInfo>.Instance.HasRight("duty"));
                Utility.SetBtnState(btn2, Single<UnionInfo>.Instance.HasRight("resign"));
                // Expel also needs the viewer's club level to be strictly higher than the
                // target's.
                Utility.SetBtnState(btn3, Single<UnionInfo>.Instance.HasRight("expel") && GameInfo.UserInfo.club.level > unionMember.club.level);
				// The same checkMember test chooses the promote or demote branch in OnSetOlder, so
				// this label follows the action btn1 performs.
				if(Single<UnionInfo>.Instance.checkMember(unionMember.club.level))
				{
                    btnLable.text = Localization.Get(4314);
                }
				else
				{
                    btnLable.text = Localization.Get(4315);
                }
            }
            else
            {
                node1.SetActive(false);
                node2.SetActive(true);
                // Adding is disabled when the member is already a friend or already has a pending
                // request.
                if(Single<FriendData>.Instance.FriendList.Contains(unionMember._id) || Single<FriendData>.Instance.HasApplyList.Contains(unionMember._id))
                {
   
                    Utility.SetBtnState(AddFriendBtn, false);
                }
                else
                {
                   
                    Utility.SetBtnState(AddFriendBtn, true);
                }

            }
        }
    }

    #region 按钮点击事件
    /// 	  
    /// 关闭界面	  
    /// 	  
    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public override bool FullScreen => false;

    public void OnAddFriend()
    {
        Single<GameInfo>.Instance.AddFriend(unionMember._id, () =>
        {
            // Redraws so the add-friend button picks up the changed friend lists.
            RefreshView();
        });
    }

    public void OnDetail()
    {
		Single<UIHandler>.Instance.ShowPage("CharacterInfoPage&" + unionMember._id);
    }

    public void OnSetOlder()
    {
		// When checkMember is true the member is promoted to level 8 unless the older count has
		// reached its maximum, which only shows a dialog; otherwise the member is set back to
		// level 0.
		if(Single<UnionInfo>.Instance.checkMember(unionMember.club.level))
		{
			if (Single<UnionInfo>.Instance.CurOlderCount >= Single<UnionInfo>.Instance.MaxOlderCount)
			{
				Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4322));
				return;
			}
			NetworkArgument arg = new NetworkArgument();
			arg.AddParam("$id", GameInfo.Cookie);
			arg.AddParam("userid", unionMember._id);
			arg.AddParam("level", 8);
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_DUTY, arg, (uint msgId, object msg) =>
			{
				// The local record is updated only after the server replies, then the page redraws
				// from the same argument.
				unionMember.club.level = 8;
				RefreshView();
			});
		}else
		{
			NetworkArgument arg = new NetworkArgument();
			arg.AddParam("$id", GameInfo.Cookie);
			arg.AddParam("userid", unionMember._id);
			arg.AddParam("level", 0);
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_DUTY, arg, (uint msgId, object msg) =>
			{
				unionMember.club.level = 0;
				RefreshView();
			});
		}

    }

    public void OnSetBoss()
    {
        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty,
            Localization.Get(4824, Single<UnionInfo>.Instance.GetTitleDes(9), Utility.RedColor(unionMember.name)), (string message) =>
            {
                // Only the "confirm" reply sends the request; any other dialog result does
                // nothing.
                if (message.Equals("confirm"))
                {
                    NetworkArgument arg = new NetworkArgument();
                    arg.AddParam("$id", GameInfo.Cookie);
                    arg.AddParam("userid", unionMember._id);
                    NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_RESIGN, arg, (uint msgId, object msg) =>
                    {
                        // After the transfer the target becomes level 9, the viewer drops to 0,
                        // and the club's leader fields are copied from the target.
                        unionMember.club.level = 9;
                        GameInfo.UserInfo.club.level = 0;
                        Single<UnionInfo>.Instance.union.boss.uid = unionMember._id;
                        Single<UnionInfo>.Instance.union.boss.name = unionMember.name;
                        Single<UnionInfo>.Instance.union.boss.vip = unionMember.vip;
                        // Makes UnionMainPage's Refresh close its manager panel, since the viewer
                        // has just lost the leader role.
                        Single<UnionInfo>.Instance.dirty = true;
                        Single<UIHandler>.Instance.ShowPage("UnionMainPage");
                    });
                }
            });
    }

    public void OnExtend()
    {
        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty,
            Localization.Get(4975, Utility.RedColor(unionMember.name), StaticDatar.GetSingle().m_club_dic.GetElement("clubMaxExpel").val), (string message) =>
            {
                if (message.Equals("confirm"))
                {
                    NetworkArgument arg = new NetworkArgument();
                    arg.AddParam("$id", GameInfo.Cookie);
                    arg.AddParam("userid", unionMember._id);
                    NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_EXPEL, arg, ExpelSuc);
                }
            });
    }

    public void ExpelSuc(uint id, object msg)
    {
        // Lowers the local member count without re-requesting it, then returns to the previous
        // page.
        Single<UnionInfo>.Instance.memCount--;
        Single<UIHandler>.Instance.ShowLastPage();
    }
    #endregion
}
