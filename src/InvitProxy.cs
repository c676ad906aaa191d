/*
 * Accepts an invitation into a multiplayer room in two stages that share m_room_id. AcceptB stores
 * the room id and type and sets the fight state for that room type. It then runs level and
 * eligibility checks, each of which ends in a popup or a silent return, and finally asks
 * SockertMgr to connect to the PvP or PvE queue server with ConnectDel as the callback. On
 * success, ConnectDel builds a player record from GameInfo and sends a JOIN_ROOM_REQ for the
 * stored room id. On failure it shows an error popup.
 */
using System;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using NetworkFrame;

public class InvitProxy : Single<InvitProxy>
{
    private string m_room_id;
    private RoomType m_room_type = RoomType.UNDER;
    private void ConnectDel(bool _suc)
    {
        Debug.Log("dd" + _suc);
        if (_suc)
        {
            ElnoDor.Player tempPlaer = new ElnoDor.Player();
            tempPlaer.playerid = Single<SelectServerState>.Instance.CurUID;
            tempPlaer.name = GameInfo.Name;
            tempPlaer.zhiye = (uint)GameInfo.UserInfo.Occupation;
            tempPlaer.lv = (uint)GameInfo.UserInfo.Level;
            tempPlaer.power = (uint)GameInfo.UserInfo.FightValue;
            tempPlaer.skin = GameInfo.UserInfo.skin;
            // With no skin data, the request carries a one-element list holding 0, so skin is
            // never sent as null.
            if (tempPlaer.skin == null)
            {
                tempPlaer.skin = new List<int>();
                tempPlaer.skin.Add(0);
            }

            // Club name and club id are only filled in when the player belongs to a club;
            // otherwise they keep their defaults.
            if (GameInfo.UserInfo.club!=null)
            {
                tempPlaer.club = GameInfo.UserInfo.club.name;
            }

            Debug.Log("room_id:" + m_room_id);

            ElnoDor.Message_JOIN_ROOM_REQ temp_msg = new ElnoDor.Message_JOIN_ROOM_REQ();

            temp_msg.player = tempPlaer;
            // uint.Parse throws if the stored id is not a non-negative integer that fits a uint,
            // so AcceptB must be given a numeric room id.
            temp_msg.roomid = uint.Parse(m_room_id);
            temp_msg.type = 1;
            if (GameInfo.UserInfo.club != null) temp_msg.clubid = (uint)GameInfo.UserInfo.club.id;
            SockertMgr.GetSingle().Send(SocketMsgType.JOIN_ROOM_REQ, temp_msg);
        }
        else
        {
            Single<UIHandler>.Instance.ShowPopView("Socket connet Error!", -1);
        }
    }
    /// <summary>
    /// _mid is read per room type: a club raid stage id for CLUBFUBEN, a raid id for UNDER, a
    /// battle map key for ZHANCHANG, and it is unused for ARENA. owner_lv matters only for
    /// ZHANCHANG, where 0 skips the level-band check.
    /// </summary>
    public void AcceptB(RoomType _type, string _id, int _mid,int owner_lv=0)
    {
            // The queue type and, in each case, currentFightType are set before any check, so they
            // stay changed even when the accept is refused.
            Single<FightState>.Instance.QueType= QueueType.NORMAL;
        m_room_type = _type;
        m_room_id = _id;
        Debug.Log("Room Id:" + m_room_id);

        switch (_type)
        {
            case RoomType.ARENA:
                Single<FightState>.Instance.currentFightType = FightType.ARENA3; 
                if (StaticDatar.G.m_SystemOpen_dic[8].lv > GameInfo.UserInfo.Level)
                {
                    Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("WeiKaiQi"));
                    return;
                }
                if (!FightState.CanEnterMulFight(FightType.ARENA3))
                {
                    return;
                }
                // ARENA and ZHANCHANG connect through pvp_queue; CLUBFUBEN and UNDER use
                // pve_queue.
                SockertMgr.GetSingle().TryConnect(Single<SelectServerState>.Instance.CurServer.pvp_queue, new SocketSucDel(ConnectDel));
                break;
            case RoomType.CLUBFUBEN:
                Single<FightState>.Instance.currentFightType = FightType.CLUB_FUBEN;
                // The chained assignment sets both current_fid and gkid to the same stage id.
                Single<UnionInfo>.Instance.fubenState.current_fid = Single<UnionInfo>.Instance.fubenState.gkid=_mid;

                // The open level comes from the chapter that the stage's story field points to,
                // not from the stage itself.
                int storyId = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(_mid).story;
                if (StaticDatar.GetSingle().m_clubRaidChapter_dic.GetElement(storyId).openLv > GameInfo.UserInfo.Level)
                {
                    Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("WeiKaiQi"));
                    return;
                }
                if (!FightState.CanEnterMulFight(FightType.CLUB_FUBEN))
                {
                    return;
                }
                JDclubRaidStage stage = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(_mid);
                // Entry is refused once today's count for this story reaches the DailyRaid cap;
                // for example, with a cap of 3, a count of 3 is blocked and a count of 2 passes.
                if (GameInfo.UserInfo.record.dayClubRaid.GetDataElement(stage.story.ToString()) >= Single<UnionInfo>.Instance.DailyRaid)
                {
                    Single<UIHandler>.Instance.ShowPopView(Localization.Get(4905));
                    return;
                }
                 JDMonster monster = StaticDatar.G.m_Monster_dic[stage.boss_list[0]];
                // The boss HP is taken from the first entry of boss_list, so the stage needs at
                // least one boss.
                Single<FightState>.Instance.BossMaxHp = Single<GameInfo>.Instance.GetMonsterHP(stage.boss_list[0],0);
                SockertMgr.GetSingle().TryConnect(Single<SelectServerState>.Instance.CurServer.pve_queue, new SocketSucDel(ConnectDel));
                break;
            case RoomType.UNDER:
                Single<FightState>.Instance.currentFightType = FightType.UNDER;
                Single<FightState>.Instance.AiPlayerNum = 0;
                Single<UnderState>.Instance.current_under_id = _mid;
                if (!UnderUnitNode.CanEnter(StaticDatar.GetSingle().m_raid_dic[_mid]))
                {
                    Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("WeiKaiQi"));
                    return;
                }

                if (!FightState.CanEnterMulFight(FightType.UNDER))
                {
                    return;
                }
                SockertMgr.GetSingle().TryConnect(Single<SelectServerState>.Instance.CurServer.pve_queue, new SocketSucDel(ConnectDel));
                break;
            case RoomType.ZHANCHANG:
                Single<FightState>.Instance.currentFightType = FightType.ZHANCHANG;
                Single<ZhanChangState>.Instance.current_map = StaticDatar.G.m_battleMap_dic[_mid];
                if (Single<ZhanChangState>.Instance.current_map.ulv > GameInfo.UserInfo.Level)
                {
                    Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("WeiKaiQi"));
                    return;
                }
                if (owner_lv > 0)
                {
                    // The match band is chosen from the room owner's level, and the player's level
                    // must lie within min..max inclusive; with a band of 30..39, a level-40 player
                    // is refused.
                    JDbattleMatch match = Single<ZhanChangState>.Instance.GetMatch(owner_lv);
                    if (GameInfo.UserInfo.Level < match.min || GameInfo.UserInfo.Level > match.max)
                    {
                        Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("room_mot_match"));
                        return;
                    }
                }
                if (!FightState.CanEnterMulFight(FightType.ZHANCHANG))
                {
                    return;
                }
                SockertMgr.GetSingle().TryConnect(Single<SelectServerState>.Instance.CurServer.pvp_queue, new SocketSucDel(ConnectDel));
                break;
        }
    }
}
