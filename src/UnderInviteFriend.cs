/*
 * Holds and draws invite-list entries built from either a friend row or a club member row.
 * FriendInvitInfo copies either row into one shape, along with the owning UnderInvitePage and a
 * time stamp. FriendInvitNode draws one entry and wires its button to the page's InvitB method
 * with the entry's UID. Each frame it counts a 60-second cooldown from that stamp, switching
 * m_finish_go back to m_normal_go when the cooldown ends; a time of -1 means no cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;

public class FriendInvitInfo
{
    public UnderInvitePage page;
    public int favor;
    public string UID;
    public string Name;
    public int Level;
    public int score;//均衡力
    public int occ;
    public string gh_name;
    public bool IsOnLine;
    public List<int> skin;
    /// <summary>
    /// Compared against Time.time in Update: above 0 counts down, 0 ends the cooldown on the next
    /// frame, and -1 is idle.
    /// </summary>
    public float time = (float)-1;

    public FriendInvitInfo(UnderInvitePage _page, FrinedRowData _row, float _time)
    {
        page = _page;
        UID = _row._id;
        Name = _row.name;
        Level = _row.lv;
        occ = _row.zhiye;
        score = _row.ap;
        time = _time;
        IsOnLine = _row.isOnLine;
        // The club name is wrapped in angle brackets, or left empty when the row has no club name.
        if (!string.IsNullOrEmpty(_row.club.name))
        {
            gh_name = "<" + _row.club.name + ">";
        }
        else
        {
            gh_name = string.Empty;
        }
        skin = _row.skin;
    }

    public FriendInvitInfo(UnderInvitePage _page, UnionMember _row, float _time)
    {
        page = _page;
        UID = _row._id;
        Name = _row.name;
        Level = _row.lv;
        occ = _row.zhiye;
        score = _row.ap;
        time = _time;
        IsOnLine = _row.isOnLine;
        // Uses the player's own club name instead of a field of the member row.
        gh_name = "<" + GameInfo.UserInfo.club.name + ">";
        skin = _row.skin;
    }
}

public class FriendInvitNode : UIPoolListNode
{
    public UILabel mNameLabel;
    public UISprite mIcon;
    public UILabel mLvLabel;
    public UILabel mScoreLabel;
    public UIButton mButton;
    public GameObject m_finish_go;
    public GameObject m_normal_go;
    public UILabel mTimeLabel;
    public UILabel mGhLabel;
    public UISprite HeadFrame;
    public UILabel onLineState;//在线状态
    private float m_tick = (float)-1;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    public FriendInvitInfo Data
    {
        get
        {

            return m_data as FriendInvitInfo;
        }
    }

    void Update()
    {
        // Nothing runs until a FriendInvitInfo is bound.
        if (Data == null)
            return;
        if (Data.time > 0)
        {
            // Stamped at 100 with Time.time at 130, the label reads "30s". From 160 on, the time
            // resets to -1 and the normal view returns.
            float diffTime = Time.time - Data.time;
            if (diffTime >= 60)
            {
                Data.time = -1;
                m_finish_go.SetActive(false);
                m_normal_go.SetActive(true);
            }
            else
            {
                mTimeLabel.text = ((int)(60 - diffTime)).ToString() + "s";
            }
        }
        else if (Data.time == 0)
        {
            // A time of exactly 0 skips the countdown and restores the normal view at once.
            Data.time = -1;
            m_finish_go.SetActive(false);
            m_normal_go.SetActive(true);
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        mNameLabel.text = Data.Name;
        mLvLabel.text = Data.Level.ToString();
        mScoreLabel.text = Data.score.ToString();
        mGhLabel.text = Data.gh_name;
        // Binds the page's InvitB method by name, with the UID as its first argument. Set replaces
        // any earlier handler, so a recycled node does not keep a stale UID.
        EventDelegate ed = new EventDelegate(Data.page, "InvitB");
        ed.parameters[0] = new EventDelegate.Parameter(Data.UID);
        EventDelegate.Set(mButton.onClick, ed);
        // Both branches write the same online text; only which of the two views is visible
        // differs.
        if (Data.time > 0)
        {
            m_finish_go.SetActive(true);
            m_normal_go.SetActive(false);
            if (Data.IsOnLine)
            {
                onLineState.text = Utility.GreenColor(Localization.Get(4957));
            }
            else
            {
                onLineState.text = Utility.GreyColor(Localization.Get(4958));
            }
        }
        else
        {
            m_finish_go.SetActive(false);
            m_normal_go.SetActive(true);
            if (Data.IsOnLine)
            {
                onLineState.text = Utility.GreenColor(Localization.Get(4957));
            }
            else
            {
                onLineState.text = Utility.GreyColor(Localization.Get(4958));
            }
        }
        // The icon sprite name is the fixed prefix followed by the occ number.
        mIcon.spriteName = "zhiye0" + Data.occ;

        if (HeadFrame != null)//没有h角色头像框为null
        {
            // Only the first skin entry picks the frame, and a node without a HeadFrame or a null
            // or empty skin list keeps its current frame.
            if (Data.skin != null && 0 < Data.skin.Count)//旧版本没有皮肤参数，为null
            {
                HeadFrame.spriteName = StaticDatar.G.m_HeadFrame_dic[Data.skin[0]].icon;
            }
            
        }
    }
}
