/*
 * Row view for one team-board room. SetInfo takes a RoomInfo and writes its title, occupancy and
 * owner. It shows a join button, or instead a tip text when the page check for that content
 * returns text. Join asks the server whether the room can still be joined. On success it sets the
 * fight type, accepts the room invitation and stores the room number in TeamBoardMgr.curMaskRoom
 * for later masking.
 */
using NetworkFrame;
using GameCore;
using UnityEngine;

public class TeamNode : Node
{
    public UISprite bgSprite;
    public UIButton mButton;
    public UILabel tipLabel;
    public UILabel countLabel;
    public PlayerInfoUnit mPlayerInfo;
    public UILabel RoomName;

    /// <summary>
    /// Set by SetInfo and read by Join, so SetInfo must run before the button can work.
    /// </summary>
    RoomInfo room;

    GameObject TipNode;
    GameObject joinNode;

    public void Join()
    {
        var arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("tuid", room._id);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ROOM_CHECK, arg, (id, msg) =>
        {
            CommonMsg message = msg as CommonMsg;
            // The server answers with the string "false" when the room can no longer be joined,
            // and popup 4977 is shown instead.
            if (message.data == "false")
            {
                UIHandler.Instance.ShowPopView(4977);
            }
            else
            {
                // The room's type number is cast straight to FightType before the room type is
                // fetched and the invitation is accepted.
                Single<FightState>.Instance.currentFightType = (FightType)room.type;
                RoomType targetRoomType = RoomPage.GetRtByFt();
                Single<InvitProxy>.Instance.AcceptB(targetRoomType, room.room.ToString(), room.gkid,0);
                TeamBoardMgr.Instance.curMaskRoom = room.room.ToString();
            }
        });
    }
    void Awake()
    {
        // Cached so SetInfo can toggle the tip and the join button by their game objects.
        TipNode = tipLabel.gameObject;
        joinNode = mButton.gameObject;
    }
    public override void SetInfo(object obj)
    {
        tipLabel.text = string.Empty;
        bgSprite.color = Utility.ListSelectColor;
        room = obj as RoomInfo;
        // Capacity defaults to 3. Battle rooms take it from the battle map's type field.
        int max = 3;
        string whereText = string.Empty;
        switch (room.type)
        {
            case 1:
                {
                    max = 3;
                    RoomName.text = Localization.Get(4137) + "[" + StaticDatar.GetSingle().m_raid_dic[room.gkid].name + "]";
                    whereText = UIHandler.Instance.CheckInPage(3, room.gkid.ToString());
                }
                break;
            case 5:
                {
                    max = 3;
                    RoomName.text = Localization.Get(4971) + "[3V3]";
                    whereText = UIHandler.Instance.CheckInPage(8, string.Empty);
                }
                break;
            case 9:
                {
                    max = StaticDatar.GetSingle().m_battleMap_dic[room.gkid].type;
                    JDbattleMatch match = Single<ZhanChangState>.Instance.GetMatch(room.owner.lv);
                    RoomName.text = StaticDatar.GetSingle().m_battleMap_dic[room.gkid].name + "(" + match.min + "-" + match.max + StaticDataMgr.GetStr("Ji") + ")";
                    whereText = UIHandler.Instance.CheckInPage("ZhanChangPage", room.gkid.ToString());
                }
                break;
            case 11:
                {
                    max = 3;
                    RoomName.text = StaticDatar.GetSingle().m_clubRaidChapter_dic.GetElement(StaticDatar.GetSingle().m_clubRaidStage_dic[room.gkid].story).title
                        + "[" + StaticDatar.GetSingle().m_clubRaidStage_dic[room.gkid].name + "]";
                    whereText = UIHandler.Instance.CheckInPage(57, string.Empty);
                }
                break;
        }

        // With no page-check text the join button shows; otherwise the tip text replaces it.
        if (string.IsNullOrEmpty(whereText))
        {
            TipNode.SetActive(false);
            joinNode.SetActive(true);
        }
        else
        {
            tipLabel.text = whereText;
            TipNode.SetActive(true);
            joinNode.SetActive(false);
        }

        // Occupancy below capacity shows in yellow. A full room shows the capacity in red, so num
        // 3 with max 3 reads "3/3" with the first 3 in red.
        if (room.num < max)
        {
            countLabel.text = room.num.ToString().YellowColor() + ("/" + max).GreyColor();
        }
        else
        {
            countLabel.text = max.ToString().RedColor() + ("/" + max).GreyColor();
        }
        // The first skin is passed when the owner has any, otherwise 0.
        mPlayerInfo.SetInfo(room.owner.name, room.owner.zhiye, room.owner.lv, room.owner.vip, -1, room.owner.skin.Count>0? room.owner.skin[0]:0);

    }

}
