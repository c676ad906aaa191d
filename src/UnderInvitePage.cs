/*
 * Invites players into the room: the club's members for a club raid, otherwise the friends whose
 * details are known, less those already in the room. Each entry's button sends the invitation;
 * an invited player's entry counts down a minute before it can be invited again.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;

/// <summary>
/// SetInfo fixes the room, its type and who is in it, then RefreshList builds one FriendInvitInfo
/// for each player who can be invited and hands the list to the pool list. InvitB sends one
/// invitation, and the server's reply stamps the time in sInvitTime and rebuilds the list so that
/// the entry picks up its new time.
/// </summary>
public class UnderInvitePage : View
{
    [UIComponent("Panel")]
    UIPoolList mPoolList;
    [UIComponent("FriendInvitNode")]
    GameObject mNodeObj;
    [UIComponent("CloseButton")]
    UIButton mCloseButton;

    /// <summary>
    /// Holds the Time.time of each player's last answered invitation, keyed by player id. It is
    /// static, so the stamps outlive this page and are still there when the page is opened again.
    /// </summary>
    static Dictionary<string, float> sInvitTime = new Dictionary<string, float>();

    RoomType mType;
    string mRoomId;
    List<string> mInRoom = new List<string>();
    List<FriendInvitInfo> mList = new List<FriendInvitInfo>();

    public override bool FullScreen
    {
        get { return false; }
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mNodeObj.SetActive(false);
        EventDelegate.Set(mCloseButton.onClick, () => Single<UIHandler>.Instance.ShowLastPage());
    }

    public void SetInfo(RoomType type, string roomId, List<string> inRoom)
    {
        mType = type;
        mRoomId = roomId;
        // The caller's list is kept as it is, not copied, so players added to it later are left
        // out at the next RefreshList.
        mInRoom = inRoom;
        RefreshList();
    }

    /// <summary>
    /// Returns -1 for a player with no answered invitation yet; a real stamp is a Time.time value,
    /// which is 0 or more.
    /// </summary>
    float InvitTime(string uid)
    {
        float time;
        return sInvitTime.TryGetValue(uid, out time) ? time : -1f;
    }

    void RefreshList()
    {
        mList.Clear();
        if (mType == RoomType.CLUBFUBEN)
        {
            foreach (UnionMember member in Single<UnionInfo>.Instance.members)
            {
                // Skips the player's own id and anyone already in the room.
                if (member._id != (string)GameInfo.UID && !mInRoom.Contains(member._id))
                    mList.Add(new FriendInvitInfo(this, member, InvitTime(member._id)));
            }
        }
        else
        {
            foreach (string uid in Single<FriendData>.Instance.FriendList)
            {
                FrinedRowData row;
                // A friend with no entry in RoleDtailInfoDic is left out, because the entry is
                // built from that row.
                if (!mInRoom.Contains(uid) && Single<FriendData>.Instance.RoleDtailInfoDic.TryGetValue(uid, out row))
                    mList.Add(new FriendInvitInfo(this, row, InvitTime(uid)));
            }
        }
        // With KeepCurrentPosition the first visible index stays where it was, clamped to the new
        // count. A rebuild after an invitation therefore doesn't jump back to the top.
        mPoolList.Initialize(mList, UIPoolList.E_ScrollOption.KeepCurrentPosition);
    }

    public void InvitB(string uid)
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("room", mRoomId);
        arg.AddParam("uid", uid);
        arg.AddParam("type", ((int)mType).ToString());
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_UNDER_INVIT_FRIEND, arg, (id, msg) =>
        {
            // The time is stamped only when the reply comes back, then the whole list is rebuilt
            // from the current data.
            sInvitTime[uid] = Time.time;
            RefreshList();
        });
    }
}
