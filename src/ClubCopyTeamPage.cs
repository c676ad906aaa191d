/*
 * Shows the chapter overview. RefreshView loads the club, sets the camera mode and requests the
 * union data; the reply fills the chapter tab list and the labels for raid count, activity points
 * and contribution. DKP is synced separately and written when its own callback fires. The activity
 * node is shown only to members with the "raid" right. CheckIn is a static helper that builds an
 * '&'-separated argument string from a chapter id.
 */
using System;
using GameCore;
using UnityEngine;
using NetworkFrame;

public class ClubCopyTeamPage : View
{
    public UILabel timeLable;
    public UILabel countLable;
    public UILabel DKPPoint;
    public UILabel AuctionTime;
    public Transform parent;
    public UIScrollBar bar;
    public UIButton DropBtn;
    public UILabel timeTip;
    public UILabel ActivityPoint;
    public TabViewHelper helper;
    public GameObject ActivityNode;
    public UILabel contributon_txt;
    public override bool FullScreen
    {
        get
        {
            return true;
        }
    }
    int curIndex;
    static CallBack apw = null;

    public void Awake()
    {
        UIHandler.Instance.CreateUnit("Menubar", typeof(Menubar),
                transform, 1, Components);
        timeTip.text = Localization.Get(4375);
        ActivityNode.SetActive(false);
    }

    private void Refresh()
    {
        // The tab data is cleared and rebuilt from the static chapter list on every reply, so
        // repeat visits do not add duplicate chapters.
        helper.Data.Clear();
        foreach (JDclubRaidChapter chapter in StaticDatar.GetSingle().m_clubRaidChapter_list)
        {
            helper.Data.Add(chapter);
        }
        helper.Init();
        RefreshState();
    }

    public override void RefreshView()
    {
        GameInfo.LoadClub(true, ()=> {
            World.GetSingle().SetMainCity();
        });
        MainCamera.GetSingle().SetInfo(null, CameraMode.CLUB_FUBEN, null, false,0.5f);
        NetworkArgument param = new NetworkArgument();
        param.AddParam("$id", GameInfo.Cookie);
        param.AddParam("id", GameInfo.UserInfo.club.id);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MAIN_DATA, param, (uint msgId, object msg) =>
        {
            UnionInfo.Instance.union = (msg as UnionMainMsg).data;
            Refresh();
        });
        UnionInfo.Instance.SyncDKP(RefreshDKP);

        // The right check runs at once and does not wait for the union reply.
        if (UnionInfo.Instance.HasRight("raid"))
        {
            ActivityNode.SetActive(true);
        }
        else
        {
            ActivityNode.SetActive(false);
        }
    }


    private void RefreshDKP()
    {
        DKPPoint.text = UnionInfo.Instance.DKP.ToString();
    }

    public void RefreshState()
    {
        countLable.text = UnionInfo.Instance.union.raid.Count.ToString();
        ActivityPoint.text = UnionInfo.Instance.union.point.ToString();
        contributon_txt.text = GameInfo.UserInfo.GXD.ToString();
    }

    public void OnHelp()
    {
        GuidePage.ShowGuide(20);
    }

    public void OnAuction()
    {
        UIHandler.Instance.ShowPage("ClubAuctionPage");
    }

    /// <summary>
    /// Only the first '&amp;' field is read, as the chapter id; a non-numeric field returns an
    /// empty string. A member gets "True&amp;&lt;title&gt; [FFC000][&lt;ClubTag&gt;]". A non-member
    /// gets "False&amp;&lt;ClubUnder&gt;&amp;&amp;&lt;NoClub&gt;", with an empty third field.
    /// </summary>
    static public string CheckIn(string arg)
    {
        string retArg = string.Empty;
        int ptr = 0;
        string[] args = arg.Split('&');

        if (args.Length > 0)
        {
            if (!int.TryParse(args[ptr], out ptr))
            {
                return retArg;
            }
        }

        JDclubRaidChapter chapter = StaticDatar.G.m_clubRaidChapter_dic.GetElement(ptr);
        bool inClub = GameInfo.UserInfo.club.id > 0;

        retArg += GameInfo.UserInfo.club.id > 0 ? "True" : "False";
        retArg += "&";
        if (inClub)
        {
            // NGUI colour markup that tints the tag text placed after it.
            string hero_img = "[FFC000]";
            string hero_name = Localization.Get("ClubTag");
            retArg += chapter.title;
            retArg += string.Format(" {0}[{1}]", hero_img, hero_name);
        }
        else
        {
            retArg += Localization.Get("ClubUnder");
        }
        retArg += "&";
        if (!inClub)
        {
            retArg += "&";
            retArg += Localization.Get("NoClub");
        }
        return retArg;
    }
}
