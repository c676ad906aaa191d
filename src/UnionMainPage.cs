/*
 * Builds the club main screen: labels for name, ID, member count, leader, announcement, the
 * player's contribution and the club's active points, plus six floating buttons pinned over lobby
 * buildings. Awake fills placeholders and wires the buttons. RefreshView then returns to MainPage
 * if the player is not in a club; otherwise it sets notification dots, places the buttons, starts
 * a one-second auction countdown and requests the club data, whose reply feeds Refresh. A manager
 * panel opens and closes through the shared state flag, which always moves boxCollider.enabled and
 * the tween direction together. Refresh closes that panel when UnionInfo.dirty is set, for example
 * after a leadership transfer on UnionMemberInfoPage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;
using Math = System.Math;

public class UnionMainPage : View
{
    public UnionFlag uFlag;
    public UILabel uName;
    public UILabel uID;
    public UILabel uMemCount;
    public UILabel uBoss;
    public UILabel uAnnounce;
    /// <summary>
    /// Slides the manager panel; Play(true) opens it, Play(false) closes it, and ResetToOriginer
    /// snaps it back to the closed position.
    /// </summary>
    public TweenPosition tween;
    public UILabel uContrabution;
    public UILabel uActivePoints;
    public List<FloatButton> FloatBtns = new List<FloatButton>();
    /// <summary>
    /// True while the manager panel is open; CLoseManager, OnClubManager and OnDisable each copy it
    /// into boxCollider.enabled so the two never disagree.
    /// </summary>
    private bool state = false;
    /// <summary>
    /// Horizontal nudge for some floating buttons; stays 0 unless Awake sets it to 20.
    /// </summary>
    private float offset;
    public UIButton btn;
    public List<UIButton> Btns;
    private float t =0;
    /// <summary>
    /// Awake sizes this collider to the whole view, and it is enabled only while the manager panel
    /// is open.
    /// </summary>
    public BoxCollider boxCollider;
    public TipNumer mgrTag;
    public TipNumer approvalTag;
    public UnionMainPage() : base() { }


    public void Awake()
    {
        tween.ResetToOriginer();
        state = false;
        // Adds the shared Menubar unit under this page's transform.
        Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), this.transform, 1, Components);
        uAnnounce.text = string.Empty;

        uName.text = string.Empty;
        uID.text = GameInfo.UserInfo.club.id.ToString();
        // Until the server answers, the count shows dashes against the cap, e.g. "(--/50)" when
        // MaxMemberCount is 50.
        uMemCount.text = "(--/" + Single<UnionInfo>.Instance.MaxMemberCount + ")";
        uBoss.text = string.Empty;
        Single<UIHandler>.Instance.RemovePageInStack("UnionCreatePage");
        uContrabution.text = "--";
        uActivePoints.text = "--";
        uFlag.SetInfo(0);

        // The button indices are fixed and reused by UpdateBtns and RefreshView: 0 pray, 1 shop, 2
        // task, 3 point fight, 4 team copy, 5 auction.
        FloatBtns[0].BtnLabel.text = Localization.Get(4346);
        EventDelegate.Set(FloatBtns[0].Btn.onClick, OnPrayPage);
        FloatBtns[1].BtnLabel.text = Localization.Get(4347);
        EventDelegate.Set(FloatBtns[1].Btn.onClick, OnClubShop);
        FloatBtns[2].BtnLabel.text = Localization.Get(4348);
        EventDelegate.Set(FloatBtns[2].Btn.onClick, OnTaskPage);
        FloatBtns[3].BtnLabel.text = Localization.Get("ClubPointFight");
        EventDelegate.Set(FloatBtns[3].Btn.onClick, OnClubChallenge);
        FloatBtns[4].BtnLabel.text = Localization.Get(4350);
        EventDelegate.Set(FloatBtns[4].Btn.onClick, OnClubCopy);
        FloatBtns[5].BtnLabel.text = Localization.Get(4862);
        EventDelegate.Set(FloatBtns[5].Btn.onClick, OnAuction);
        Vector3 size = boxCollider.size;
        // Only x and y come from Config.ViewSize; the collider's depth is set to 0.
        size.Set(Config.ViewSize.x, Config.ViewSize.y, 0);
        boxCollider.size = size;
        mgrTag.Show(string.Empty);
        approvalTag.Show(string.Empty);

        // When the layout is not based on height, the shop and task buttons are pushed 20 units
        // right and the two fight buttons 20 units left.
        if(Config.isBaseOnHeight == false)
        {
            offset = 20;
        }



    }

    void OnEnable()
    {
        // Matches the collider to the panel state on each enable; OnDisable has already reset
        // state to false.
        boxCollider.enabled = state;
    }

    public void OnAuction()
    {
        Single<UIHandler>.Instance.ShowPage("ClubAuctionPage");
    }

    public override bool FullScreen => true;

    private void UpdateBtns()
    {
        // Each button is placed at the view point of a named lobby building anchor, so calling
        // this again after the camera changes moves the buttons to match.
        FloatBtns[0].mTransform.localPosition = Single<Utility>.Instance.WordToViewPoint(LobbyConfig.GetSingle().BuildDic.GetDataElement("ClubPrayPos").position, null);
        FloatBtns[1].mTransform.localPosition = Single<Utility>.Instance.WordToViewPoint(LobbyConfig.GetSingle().BuildDic.GetDataElement("ClubShopPos").position, null) + Vector3.right * offset;
        FloatBtns[2].mTransform.localPosition = Single<Utility>.Instance.WordToViewPoint(LobbyConfig.GetSingle().BuildDic.GetDataElement("ClubTaskPos").position, null) + Vector3.right * offset;
        // Unlike the others, this anchor reads localPosition and the button is also lowered by 50
        // units.
        FloatBtns[3].mTransform.localPosition = Single<Utility>.Instance.WordToViewPoint(LobbyConfig.GetSingle().BuildDic.GetDataElement("ClubFightPos").localPosition, null) + Vector3.left * offset + Vector3.down * 50;
        FloatBtns[4].mTransform.localPosition = Single<Utility>.Instance.WordToViewPoint(LobbyConfig.GetSingle().BuildDic.GetDataElement("ClubTeamFightPos").position, null) + Vector3.left * offset;
        FloatBtns[5].mTransform.localPosition = Single<Utility>.Instance.WordToViewPoint(LobbyConfig.GetSingle().BuildDic.GetDataElement("ClubAuction").position, null);
    }

    /// 	  
    /// 此函数在上一个面板将被覆盖时调用,在面板打开时最后一个调用,用于需要每次显示更新数据的面板	  
    /// 需和HideView 配对使用	  
    /// 	  
    public override void RefreshView()
    {
        // Without a club the page hands over to MainPage and skips every request below.
        if (!Single<UnionInfo>.Instance.InClub)
        {
            Single<UIHandler>.Instance.ShowPage("MainPage");
            return;
        }

        // Queues a scene task that switches the world to the main city and then calls the
        // continuation cb if one is given.
        Single<SceneMgr>.Instance.PushTask((cb) =>
        {
            World.GetSingle().SetMainCity(true);
            if (cb != null)
                cb();
        });
        GameInfo.LoadClub();
        t = 0;
        // Each dot follows the static ShowNotification result of its target page and is reset on
        // every refresh.
        if (UnionPrayPage.ShowNotification())
        {
            FloatBtns[0].tipInfo.SetActive(true);
        }
        else
        {
            FloatBtns[0].tipInfo.SetActive(false);
        }
        if (UnionTaskPage.ShowNotification())
        {
            FloatBtns[2].tipInfo.SetActive(true);
        }
        else
        {
            FloatBtns[2].tipInfo.SetActive(false);
        }
        if (UnionPointFightPage.ShowNotification())
        {
            FloatBtns[3].tipInfo.SetActive(true);
        }
        else
        {
            FloatBtns[3].tipInfo.SetActive(false);
        }
        // The camera is switched to union mode before UpdateBtns so the button positions are
        // computed from that camera setup.
        MainCamera.GetSingle().SetInfo(null, CameraMode.UNION, null, true);
        UpdateBtns();
        // Only players with the apply right ask for pending applications; everyone else has both
        // markers cleared straight away.
        if (Single<UnionInfo>.Instance.HasRight("apply"))
        {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYLIST, arg, GetApplyList);
        }
        else
        {
            mgrTag.Show(string.Empty);

            approvalTag.Show(string.Empty);
        }
        // Runs every second under the "CountDown" key and rewrites the auction button's time and
        // tip labels.
        Single<TimerMgr>.Instance.Loop("CountDown", 1, () =>
        {
            DateTime now = ServerTime.Now;
            // The window counts from the start hour up to, but not including, the end hour; with
            // start 12 and end 14, 13:30 counts toward the end hour and 15:00 counts toward the
            // next start hour.
            if (now.Hour >= Single<UnionInfo>.Instance.AuctionStartTime && now.Hour < Single<UnionInfo>.Instance.AuctionEndTime)
            {
                TimeSpan span = Single<ServerTime>.Instance.Countdown(Single<UnionInfo>.Instance.AuctionEndTime);
                FloatBtns[5].timeLabel.text = span.ToStringHour(TimeFormatType.Digital);
                FloatBtns[5].tipLabel.text = Localization.Get(4375);
            }
            else
            {
                TimeSpan span = Single<ServerTime>.Instance.Countdown(Single<UnionInfo>.Instance.AuctionStartTime);
                FloatBtns[5].timeLabel.text = span.ToStringHour(TimeFormatType.Digital);
                FloatBtns[5].tipLabel.text = Localization.Get(4357);
            }
        });
        NetworkArgument arg1 = new NetworkArgument();
        arg1.AddParam("$id", GameInfo.Cookie);
        arg1.AddParam("id", GameInfo.UserInfo.club.id);
        // The reply replaces the shared UnionInfo.union record before Refresh reads it.
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MAIN_DATA, arg1, (uint msgId, object msg) =>
        {
            UnionMainMsg unionMainMsg = msg as UnionMainMsg;
            Single<UnionInfo>.Instance.union = unionMainMsg.data;
            Refresh();
        });
    }

    private void GetApplyList(uint id, object msg)
    {
        UnionMemApplyMsg data = msg as UnionMemApplyMsg;
        // The markers show "!" only when the list is non-empty and the player still has the apply
        // right when the reply arrives.
        if (data.data != null && data.data.Count > 0 && Single<UnionInfo>.Instance.HasRight("apply"))
        {
            mgrTag.Show("!");
            approvalTag.Show("!");
        }
        else
        {
            mgrTag.Show(string.Empty);

            approvalTag.Show(string.Empty);
        }
    }

    private void GetList(uint id, object msg)
    {
        UnionMemApplyMsg data = msg as UnionMemApplyMsg;
    }

    /// 	  
    /// 打开Point战界面	  
    /// 	  
    public void OnClubChallenge()
    {
        Single<UIHandler>.Instance.ShowPage("UnionPointFightPage");
    }

    public void OnPrayPage()
    {
        Single<UIHandler>.Instance.ShowPage("UnionPrayPage");
    }

    public void OnTaskPage()
    {
        Single<UIHandler>.Instance.ShowPage("UnionTaskPage");
    }

    public void OnClubShop() => Single<UIHandler>.Instance.ShowPage("ShopPage&" + 8);

    public void OnClubCopy() => Single<UIHandler>.Instance.ShowPage("ClubCopyTeamPage");

    #region 数据刷新
    /// 	  
    /// 刷新页面数据	  
    /// 	  
    public void Refresh()
    {
        // An empty or null announcement shows a localized default text instead.
        if (string.IsNullOrEmpty(Single<UnionInfo>.Instance.union.news))
            uAnnounce.text = Localization.Get(4578);
        else
            uAnnounce.text = Single<UnionInfo>.Instance.union.news;

        uName.text = Single<UnionInfo>.Instance.union.name;
        uID.text = GameInfo.UserInfo.club.id.ToString();
        // Shows members against the cap, e.g. "(12/50)".
        uMemCount.text = "(" + Single<UnionInfo>.Instance.memCount.ToString() + "/" + Single<UnionInfo>.Instance.MaxMemberCount + ")";
        uBoss.text = Single<UnionInfo>.Instance.union.boss.name;
        // Removes UnionCreatePage from the page stack, as Awake does.
        Single<UIHandler>.Instance.RemovePageInStack("UnionCreatePage");
        uContrabution.text = GameInfo.UserInfo.GXD.ToString();
        uActivePoints.text = Single<UnionInfo>.Instance.union.point.ToString();
        // The icon arrives as a string and must parse as an integer, or int.Parse throws.
        uFlag.SetInfo(int.Parse(Single<UnionInfo>.Instance.union.icon));
        // Each management button is enabled by one named right; btn needs leader or older rank and
        // Btns[5] needs the leader alone.
        Utility.SetBtnState(btn, Single<UnionInfo>.Instance.isBoss || Single<UnionInfo>.Instance.isOlder);
        Utility.SetBtnState(Btns[0], Single<UnionInfo>.Instance.HasRight("apply"));
        Utility.SetBtnState(Btns[1], Single<UnionInfo>.Instance.HasRight("member"));
        Utility.SetBtnState(Btns[2], Single<UnionInfo>.Instance.HasRight("news"));
        Utility.SetBtnState(Btns[3], Single<UnionInfo>.Instance.HasRight("edit"));
        Utility.SetBtnState(Btns[4], Single<UnionInfo>.Instance.HasRight("mail"));
        Utility.SetBtnState(Btns[5], Single<UnionInfo>.Instance.isBoss);
        // Clears the dirty flag after closing the panel so the close happens once per change.
        if (Single<UnionInfo>.Instance.dirty)
        {
            CLoseManager();
            Single<UnionInfo>.Instance.dirty = false;
        }
    }
    #endregion

    void OnDisable()
    {
        // Leaves the panel closed and the tween at its start, so the page always reopens with the
        // manager panel shut.
        state = false;
        tween.ResetToOriginer();
        boxCollider.enabled = state;
    }

    #region 按钮点击事件
    public void CLoseManager()
    {
        state = false;
        boxCollider.enabled = state;
        tween.Play(state);
    }

    public void OnClubManager()
    {
        // Flips the panel open or closed and keeps the collider in step with it.
        state = !state;
        boxCollider.enabled = state;
        tween.Play(state);
    }

    /// 	  
    /// 打开国王团队页面	  
    /// 	  
    public void OnClubMemList()
    {
        // 打开国王团队页面
        Single<UIHandler>.Instance.ShowPage("UnionMemPage");
    }

    public void OnClubMemApproval()
    {
        Single<UIHandler>.Instance.ShowPage("UnionApprovalPage");
    }

    public void OnClubMemManager()
    {
        Single<UIHandler>.Instance.ShowPage("UnionMemberPage");
    }

    /// 	  
    /// 打开国王公告页面	  
    /// 	  
    public void OnClubAnnounce()
    {
        // 打开国王公告页面
        Single<UIHandler>.Instance.ShowPage("UnionAnnouncePage");
    }

    public void OnClubSetting()
    {
        Single<UIHandler>.Instance.ShowPage("UnionSettingPage");
    }

    public void OnClubMail()
    {
        Single<UIHandler>.Instance.ShowPage("UnionMailPage");
    }

    public void OnClubDisband()
    {
        Single<UIHandler>.Instance.ShowPage("UnionDisbandPage");
    }

    public void OnHelp()
    {
        GuidePage.ShowGuide(18);
    }
    #endregion
}
