/*
 * Keeps the client-side state of the player's club as a singleton. This covers server data fetched
 * by requests, per-session flags, and many read-only settings looked up by key in the static
 * config tables. SyncUnionData and SyncDKP send requests, store the replies here or on the shared
 * user info, then call back. Members, page state and raid results are written into these fields by
 * callers and by ClubCopyFightOver. Club-war timing combines config strings with ServerTime, and
 * the challenge cooldown is kept in PlayerPrefs per user.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using System.Linq;

/// <summary>
/// 非post请求返回值 公会动态信息存储类
/// </summary>
public class UnionInfo : Single<UnionInfo>
{

    #region 服务器数据

    /// <summary>
    /// Main club record from NC_MSG_CLUB_MAIN_DATA; null until synced and again after Clear.
    /// MaxChapter and memCount read it without a null check.
    /// </summary>
    public UnionMainData union = null;
    /// <summary>
    /// Backing list for members; assign through the property so each member is also registered with
    /// FriendData.
    /// </summary>
    private List<UnionMember> _members = null;
    public List<string> invited = null;
    /// <summary>
    /// Key into the club task table; curTask resolves it on every read.
    /// </summary>
    public int taskID = 0;

    public int reidsLogPage;//2公会副本相关
    public int totalClubTask;

    public int PointGKID;//公会占点BossID

	#endregion



	#region 内存数据

    /// <summary>
    /// Ids of clubs the player has applied to; join-list rows hide their button when their club id
    /// is here. Clear empties it in place rather than replacing it.
    /// </summary>
    public List<int> applyList = new List<int>();
    /// <summary>
    /// End of the club-war challenge cooldown, on the same millisecond scale as ServerTime.Tickets;
    /// loaded only by ReadNextTime.
    /// </summary>
    private long nextTime;
    public int curState = 3;     //所在请求页面状态

    public FubenState fubenState = new FubenState();

    /// <summary>
    /// Starts at 1 and is reset to 1 by Clear, while reidsLogPage resets to 0.
    /// </summary>
    public int reidsLogMaxPage = 1;

    public ClubArenaData clubPointData;

    public bool notificationClubPointOpen = true;

    #endregion

    /// <summary>
    /// Clear sets this list to null rather than emptying it, so ClubCopyFightOver checks for null
    /// before appending loot.
    /// </summary>
    public List<RaidItem> raids = new List<RaidItem>();
    public List<RaidItem> raidsLog = new List<RaidItem>();

    public bool dirty = false;    //脏数据标记，数据需要刷新

    /// <summary>
    /// Values match GameInfo.UserInfo.club.level and the keys of the club duty table;
    /// GetTitleWithColor gives any other level the green colour.
    /// </summary>
    public enum UNION_TITLE
    {
        MEMBER = 0,
        OLDER = 8,
        BOSS = 9,
    };

    
    #region 属性
    //是否有工会
    public bool InClub
    {
        get
        {
            // A club counts as joined only when the user's club object exists and its id is
            // positive.
            return GameCore.GameInfo.UserInfo.club != null && GameCore.GameInfo.UserInfo.club.id > 0;
        }
    }

    /// <summary>
    /// 公会总贡献度，从服务端拉
    /// </summary>
    /// <param name="cb"></param>
    public void SyncDKP(GameCore.CallBack cb)
    {
        // The reply goes to GameCore.GameInfo.UserInfo.DKP, which the DKP property reads back. The
        // callback may be null, but the user must have a club, since its id is sent.
        var arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameCore.GameInfo.Cookie);
        arg.AddParam("id", GameCore.GameInfo.UserInfo.club.id);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_RAID_DKP_INFO, arg, delegate(uint msgId, object msg)
        {
            GameCore.GameInfo.UserInfo.DKP = (msg as IntMsg).data;
            if (cb != null) cb();
        });
    }

    //工会总贡献度
    public int DKP { get { return GameCore.GameInfo.UserInfo.DKP; } }

    public List<UnionMember> members
    {
        get
        {
            return _members;
        }
        set
        {
            // Each member is put in FriendData.RoleDtailInfoDic under its _id, overwriting an
            // earlier entry with that id. Assigning null clears the list but leaves those entries.
            _members = value;
            if (value != null)
            {
                for (int i = 0; i < _members.Count; i++)
                {
                    Single<FriendData>.Instance.RoleDtailInfoDic[_members[i]._id] = _members[i];
                }
            }
        }
    }

    public JDclubTask curTask
    {
        get
        {
            return StaticDatar.GetSingle().m_clubTask_dic.GetElement(Single<UnionInfo>.Instance.taskID);
        }
    }

    public List<int> GetStagesByChapterID(int id)
    {
        return StaticDatar.GetSingle().m_clubRaidChapter_dic.GetElement(id).stage;
    }

    //清数据
    public void Clear()
    {
        // Fields not reset here, such as taskID, fubenState, clubPointData and curState, keep
        // their values. members goes through its setter, so FriendData entries remain.
        union = null;
        members = null;
        raids = null;
        applyList.Clear();
        invited = null;
        raidsLog.Clear();
        GameCore.GameInfo.UserInfo.DKP = 0;
        reidsLogPage = 0;
        reidsLogMaxPage = 1;
    }

    public int MaxChapter
    {
        get
        {
            // Takes the stage stored in union.raidRec, so union must be loaded, and uses its story
            // as the chapter. A stage that is not found gives MinChapter, and a lower story is
            // raised to it: story 1 with MinChapter 2 returns 2.
            Debug.Log("UnionInfo.Instance.union.raidRec" + Single<UnionInfo>.Instance.union.raidRec);
            var s = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(Single<UnionInfo>.Instance.union.raidRec);
            return s == null ? MinChapter : Math.Max(s.story, MinChapter);
        }
    }

    /// <summary>
    /// 工会拍卖起始时间
    /// </summary>
    public int AuctionStartTime
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("auctionStartTime").val;
        }
    }

    /// <summary>
    /// 工会拍卖结束时间
    /// </summary>
    public int AuctionEndTime
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("auctionEndTime").val;
        }
    }
    
    
    //m_clubRaidChapter_list最小的id  开始第一次没有章节数据时候自动报错
    public int MinChapter
    {
        get
        {
            // The order of the chapter list decides the result, since only its first entry is
            // read.
            return StaticDatar.GetSingle().m_clubRaidChapter_list[0].id;
        }
    }



    //工会副本关闭时间
    public bool IsClubCopyClose
    {
        get
        {
            // Closed when RaidClose <= server hour < RaidOpen. With RaidClose 2 and RaidOpen 8,
            // hours 2 to 7 are closed. The test does not wrap past midnight, so if RaidClose is
            // not below RaidOpen it is always false.
            return (ServerTime.Now.Hour >= RaidClose && ServerTime.Now.Hour < RaidOpen);
        }
    }



    /// <summary>
    /// 同步工会数据
    /// </summary>
    public void SyncUnionData(CallBack cb, bool force = false)
    {
        // Unless force is set, a loaded union is reused and cb runs at once, synchronously.
        // Otherwise cb runs after the reply is stored. cb is called without a null check.
        if (union != null && !force)
        {
            cb();
            return;
        }
        var arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameCore.GameInfo.Cookie);
        arg.AddParam("id", GameCore.GameInfo.UserInfo.club.id);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MAIN_DATA, arg, delegate(uint msgId, object msg)
        {
            Single<UnionInfo>.Instance.union = (msg as UnionMainMsg).data;
            cb();
        });
    }

    /// <summary>
    /// 请求帮派援助消耗的锁定
    /// </summary>
    public int TaskHelpCost
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("taskHelpCost").val;
        }
    }

    //每日开启的副本次数
    public int DailyRaid
    {
        get
        {
            // m_vip_list is indexed directly by VIP level, so it needs an entry for every level;
            // MaxPrayCount reads it the same way.
            return StaticDatar.GetSingle().m_vip_list[GameCore.GameInfo.UserInfo.Vip].clubRaid;
        }
    }

    //副本每天开始时间
    public int RaidOpen
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("raidOpen").val;
        }
    }

    //工会公告发布限制
    public int AnnounceLimit
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("announceLimit").val;
        }
    }

    //副本每天结束时间
    public int RaidClose
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("raidClose").val;
        }
    }

    //副本战斗寻找玩家时间间隔
    public int RaidMateTime
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("raidMateTime").val;
        }
    }

    //副本战斗持续时间
    public int RaidFightTime
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("raidFightTime").val;
        }
    }

    //每个玩家请求帮派援助的次数
    public int TaskHelpCount
    {
        get
        {
            // Fixed at 1 rather than read from the config table like the neighbouring limits.
            return 1;
        }
    }

    //允许工会人数
    public int MaxMemberCount
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("maxMember").val;
        }
    }

    //工会名字长度
    public int NamLength
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("nameLength").val;
        }
    }

    /// <summary>
    /// 根据ID获取公会成员数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public UnionMember GetMember(string id)
    {
        // Linear search returning the first member whose _id matches; null when members is unset
        // or nothing matches.
        if (members == null) return null;
        foreach (var m in members)
        {
            if (m._id == id) return m;
        }
        return null;
    }

    //给帮会玩家祈福的最大数
    public int MaxPrayCount
    {
        get
        {
            return StaticDatar.GetSingle().m_vip_list[GameCore.GameInfo.UserInfo.Vip].QiFu;
        }
    }
    #endregion

    #region 公会战相关

    /// <summary>
    /// 公会战时间开启
    /// </summary>
    public DateTime ClubPointStartTime
    {
        get
        {
            // clubWarStart is a config string turned into a DateTime by ServerTime;
            // GetNextOpenTime shifts the same value by whole days.
            return Single<ServerTime>.Instance.StringToDateTime(StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarStart").val);
        }
    }

    /// <summary>
    /// 公会战时间截至可挑战时间
    /// </summary>
    public DateTime ClubPointEndTime
    {
        get
        {
            return Single<ServerTime>.Instance.StringToDateTime(StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarEnd").val);
        }
    }

    /// <summary>
    /// 检查占点是否是归属帮会
    /// </summary>
    /// <param name="point_id"></param>
    /// <returns></returns>
    public bool isOwnerPoint(string point_id)
    {
        // True only when war data is loaded, the point has a log entry, and that entry's owner _id
        // equals the player's club id.
        return clubPointData != null && clubPointData.log.ContainsKey(point_id) && 
            clubPointData.log[point_id]._id == GameCore.GameInfo.UserInfo.club.id;
    }

    /// <summary>
    /// 公会战是否在开启时间
    /// </summary>
    public bool isClubPointOpen
    {
        get
        {
            // Open means now lies between the configured start and end times and today is a
            // configured war weekday. isReceiveLockTime runs the same test with clubWarRewardTime
            // as the end.
            string startTime_str = StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarStart").val;
            string endTime_str = StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarEnd").val;
            string weekday_str = StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarDate").val;
            return Single<ServerTime>.Instance.isNowValidTime(startTime_str, endTime_str) && Single<ServerTime>.Instance.IsWeekday(weekday_str, true);
        }
    }

    /// <summary>
    /// 工会战锁定可领取奖励时间
    /// </summary>
    public bool isReceiveLockTime
    {
        get
        {
            string startTime_str = StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarStart").val;
            string endTime_str = StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarRewardTime").val;
            string weekday_str = StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarDate").val;
            return Single<ServerTime>.Instance.isNowValidTime(startTime_str, endTime_str) && Single<ServerTime>.Instance.IsWeekday(weekday_str, true);
        }
    }

    public void ReadNextTime()
    {
        // The key carries the user tag, so each account on the device has its own cooldown, and a
        // missing key reads as 0, meaning no wait. WriteNextTime does not update nextTime, so call
        // this after it for NextTimeWaits to see the new cooldown.
        nextTime = long.Parse(PlayerPrefs.GetString("NextPointChallengeTime" + GameCore.Utility.UIDTag, "0"));
    }

    public void WriteNextTime()
    {
        int cd = StaticDatar.GetSingle().m_club_dic.GetElement("clubWarBattleCd").val;
        // clubWarBattleCd is multiplied by 1000 to match the tick scale: cd 300 at Tickets
        // 1,000,000 stores 1,300,000.
        PlayerPrefs.SetString("NextPointChallengeTime" + GameCore.Utility.UIDTag, (ServerTime.Tickets + cd * 1000).ToString());
    }

    public int NextTimeWaits
    {
        get
        {
            // Remaining whole seconds, truncated: nextTime 1,300,000 at 1,100,500 gives 199. Zero
            // once the stored time has passed.
            long now = ServerTime.Tickets;
            if (nextTime > now)
            {
                return (int)((nextTime - now) / 1000);
            }
            return 0;
        }
    }

    public string GetNextOpenTime()
    {
        string startTime_str = StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarStart").val;
        DateTime startTime = Single<ServerTime>.Instance.StringToDateTime(startTime_str);
        // If the start time has already passed, the weekday search begins tomorrow (GetNextDays),
        // otherwise today (GetDays). Example: start 20:00, now 21:00, next war weekday two days
        // away, so days is 2 and the start moves two days on. -1 means no weekday matched and
        // returns "--".
        int days = 0;
        if (ServerTime.Now >= startTime) days = GetNextDays();
        else days = GetDays();
        if (days > 0) startTime = startTime.AddDays(days);
        else if (days < 0) return "--";
        // Sets an alarm one second after the computed start, so the club-war page refreshes when
        // the war opens. Every call registers it again under the same name.
        Single<ServerTime>.Instance.SetAlarmClock("ClubPointOpen", startTime.AddSeconds(1), RefreshClubPointPage);
        return GameCore.Utility.GetFormatRemainTime(startTime);
    }

    private void RefreshClubPointPage()
    {
        // Refreshes only when UnionPointFightPage is the current page; otherwise does nothing.
        if (Single<UIHandler>.Instance.CurrentPageName == "UnionPointFightPage")
        {
            Single<UIHandler>.Instance.GetCurrentPageInfo().view.RefreshView();
        }
    }

    /// <summary>
    /// 返回下次公会战开启还剩多少天
    /// </summary>
    /// <returns></returns>
    public int GetNextDays()
    {
        string weekday_str = StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarDate").val;
        // Tries days 1 to 7, so today is never returned; -1 only when no day in a full week
        // matches clubWarDate.
        for (int i = 1; i <= 7; i++)
        {
            if (Single<ServerTime>.Instance.IsWeekday(weekday_str, ServerTime.Now.AddDays(i), true)) return i;
        }
        return -1;
    }

    /// <summary>
    /// 返回距今还剩多少天
    /// </summary>
    /// <returns></returns>
    public int GetDays()
    {
        string weekday_str = StaticDatar.GetSingle().m_clubBase1_dic.GetElement("clubWarDate").val;
        // Same search as GetNextDays but over days 0 to 6, so a war weekday today returns 0.
        for (int i = 0; i < 7; i++)
        {
            if (Single<ServerTime>.Instance.IsWeekday(weekday_str, ServerTime.Now.AddDays(i), true)) return i;
        }
        return -1;
    }

    #endregion

    #region 当前长者人数
    public int CurOlderCount
    {
        get
        {
            int count = 0;
            // Counts members at the OLDER level; members must be set.
            foreach (var m in members)
            {
                if (checkOlder(m.club.level)) count++;
            }
            return count;
        }
    }
    /// <summary>
    /// One fifth of the member limit, rounded down: 52 allowed members gives 10.
    /// </summary>
    public int MaxOlderCount { get { return MaxMemberCount / 5; } }
    #endregion

    #region 公会副本相关

    /// <summary>
    /// Club raid state. Stage and curStageBoss read gkid through the singleton's fubenState, not
    /// through this instance.
    /// </summary>
    public class FubenState
    {
        public int current_fid = 0;
        public int gkid = 0;
        public int logs = 0;
        public List<RaidItem> loot = null;

        public bool single = true;

        public int dmg
        {
            get
            {
                // Lazy total: while FightState.BossDmg is 0, sums the hurt of every tongji_list
                // entry, each truncated to int, and caches the sum there. Hurt 120.7 and 80.2
                // gives 200. A zero sum is recomputed on every read.
                if ((int)Single<FightState>.Instance.BossDmg == 0)
                {
                    int n = 0;
                    for (int i = 0; i < Single<FightState>.Instance.tongji_list.Count; i++)
                    {
                        FightTongjiInfo item = Single<FightState>.Instance.tongji_list[i];
                        n += (int)item.hurt;
                    }
                    Single<FightState>.Instance.BossDmg = n;
                }
                return Single<FightState>.Instance.BossDmg;
            }
        }
        public JDclubRaidStage Stage
        {
            get
            {
                return StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(Single<UnionInfo>.Instance.fubenState.gkid);
            }
        }
        public JDMonster curStageBoss
        {
            get
            {
                // The boss is the first id in the stage's boss_list, looked up in the monster
                // dictionary.
                return StaticDatar.G.m_Monster_dic[Single<UnionInfo>.Instance.fubenState.Stage.boss_list[0]];
            }
        }
    }

    #endregion

    #region 修改公会信息
    /// <summary>
    /// 编辑公会消耗
    /// </summary>
    public int EditCost
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("editCost").val;
        }
    }

    /// <summary>
    /// 新公会减免贡献,
    /// </summary>
    public int NewClubSubNum
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("newClubSubNum").val;
        }
    }

    /// <summary>
    /// 离开帮派锁定的时间
    /// </summary>
    public int LevelLockTime
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("leaveLockTime").val;
        }
    }

    /// <summary>
    /// 新公会减免贡献时间,小时
    /// </summary>
    public int NewClubSubID
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("newClubSubID").val;
        }
    }

    /// <summary>
    /// 玩家创建公会的等级要求
    /// </summary>
    public int NewClubUserLv
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("newClubUserLv").val;
        }
    }


    public int JoinClubLv
    {
        get
        {
            return StaticDatar.GetSingle().m_club_dic.GetElement("joinClubLv").val;
        }
    }

    public string GetTitleDes(int title_lv)
    {
        return StaticDatar.GetSingle().m_clubDuty_dic.GetElement(title_lv).des;
    }

    public string GetTitleWithColor(int title_lv)
    {
        string des = GetTitleDes(title_lv);
        // The title text comes from the duty table; "[-]" closes the colour opened by the tag
        // placed before it.
        if (title_lv == 9)//帮主 = 漂亮粉
        {
            des = GameCore.Utility.Convert255toString((byte)255, (byte)0, (byte)179) + des + "[-]";
        }
        else if (title_lv == 8)//长者 = 橙色
        {
            des = GameCore.Utility.OrangeColor(des);
        }
        else
        {
            des = GameCore.Utility.GreenColor(des);
        }
        return des;
    }

    public JDclubDuty Duty
    {
        get
        {
            return StaticDatar.GetSingle().m_clubDuty_dic.GetElement(GameCore.GameInfo.UserInfo.club.level);
        }
    }

    public bool checkMember(int level)
    {
        return (level == (int)UNION_TITLE.MEMBER);
    }

    public bool checkBoss(int level)
    {
        return (level == (int)UNION_TITLE.BOSS);
    }

    public bool checkOlder(int level)
    {
        return (level == (int)UNION_TITLE.OLDER);
    }
    #endregion

    #region 任务相关
    public int GetNextAwardLevel(int curCount)    //领取奖励用
    {
        // Walks the reward list from the last entry back. canget moves down while an entry is
        // still ahead of curCount, or exactly reached but not claimed today. The walk stops at the
        // first passed or reached-and-claimed entry. With times 5, 10, 20 and curCount 10: an
        // unclaimed 10 entry is returned, a claimed one yields the 20 entry. If every entry is
        // passed, the last one is returned.
        int last = StaticDatar.GetSingle().m_clubTaskReward_list.Count - 1;
        int canget = last;
        for (int i = last; i >= 0; i--)
        {
            if (StaticDatar.GetSingle().m_clubTaskReward_list[i].times > curCount)
            {
                canget = i;
            }
            else if (StaticDatar.GetSingle().m_clubTaskReward_list[i].times == curCount &&        //如果次数达到可领，但是领了，则不可再领
            !GameCore.GameInfo.UserInfo.record.dayCLubTaskReward.Contains(StaticDatar.GetSingle().m_clubTaskReward_list[i].id))
            {
                canget = i;
            }
            else
            {
                break;
            }
        }
        return StaticDatar.GetSingle().m_clubTaskReward_list[canget].id;
    }

    /// <summary>
    /// 扫荡次数
    /// </summary>
    /// <param name="curCount"></param>
    /// <returns></returns>
    public int GetNextAwardId(int curCount)
    {
        // Scans from the first entry while curCount has reached its times and returns the first
        // such reward not yet in dayCLubTaskReward. It stops at the first unreached entry and
        // returns 0 when nothing is claimable. With times 5, 10, 20, curCount 12 and the 5 reward
        // claimed, it returns the 10 entry's id.
        int last = StaticDatar.GetSingle().m_clubTaskReward_list.Count - 1;
        for (int i = 0; i <= last; i++)
        {
            if (curCount >= StaticDatar.GetSingle().m_clubTaskReward_list[i].times)
            {
                if (!GameCore.GameInfo.UserInfo.record.dayCLubTaskReward.Contains(StaticDatar.GetSingle().m_clubTaskReward_list[i].id))
                {
                    return StaticDatar.GetSingle().m_clubTaskReward_list[i].id;
                }
            }
            else
            {
                break;
            }
        }
        return 0;
    }
    #endregion

    #region 副本相关
    /// <summary>
    /// 工会副本排名发奖
    /// </summary>
    /// <param name="result"></param>
    /// 
    public void ClubCopyFightOver(RaidResultMsg result,bool quick=false)
    {
        // The loot page is shown whenever the result has loot, regardless of the union check
        // below; each loot item becomes one ItemModel with count 1.
        if (result.data != null && result.data.loot != null && result.data.loot.Count > 0)            //有掉落
        {
            Single<GameCore.UIHandler>.Instance.ShowPage("GetPage&" + Localization.Get(4588), (go) =>
            {
                GetPage gp = go.GetComponent<GetPage>();

                List<ItemModel> listm = new List<ItemModel>();

                foreach (var item in result.data.loot)
                {
                    ItemModel temp = GameInfo.GetItemModeById(item.item, 1);
                    listm.Add(temp);
                }
                gp.SetInfo(listm);
            });
        }

        if (Single<UnionInfo>.Instance.union != null)           //更新副本信息
        {
            // Without result data only the dialog is shown and the raid record stays unchanged.
            if (result.data == null)
            {
                Single<GameCore.UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, "data is empty");
                return;
            }
            // raidRec only moves forward: it becomes the larger of the fought stage gkid and the
            // stored record.
            Single<UnionInfo>.Instance.union.raidRec = Math.Max(Single<UnionInfo>.Instance.fubenState.gkid, Single<UnionInfo>.Instance.union.raidRec);
            // The returned raid is stored in union.raid under its stage's story number as a
            // string, replacing that chapter's previous entry.
            int story = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(result.data.raid.gkid).story;
            Single<UnionInfo>.Instance.union.raid[story.ToString()] = result.data.raid;
            if (Single<UnionInfo>.Instance.raids != null && result.data.loot != null) Single<UnionInfo>.Instance.raids.AddRange(result.data.loot);
        }
    }
    #endregion

    public bool HasRight(string name)
    {
        // Reads the duty row for the player's club level and grants a right when its flag is 1 or
        // more. Names not listed return true.
        switch (name)
        {
            case "edit":
                return (StaticDatar.GetSingle().m_clubDuty_dic[GameInfo.UserInfo.club.level].edit >= 1);
            case "apply":
                return (StaticDatar.GetSingle().m_clubDuty_dic[GameInfo.UserInfo.club.level].apply >= 1);
            case "news":
                return (StaticDatar.GetSingle().m_clubDuty_dic[GameInfo.UserInfo.club.level].news >= 1);
            case "expel":
                return (StaticDatar.GetSingle().m_clubDuty_dic[GameInfo.UserInfo.club.level].expel >= 1);
            case "resign":
                return (StaticDatar.GetSingle().m_clubDuty_dic[GameInfo.UserInfo.club.level].resign >= 1);
            case "duty":
                return (StaticDatar.GetSingle().m_clubDuty_dic[GameInfo.UserInfo.club.level].duty >= 1);
            case "mail":
                return (StaticDatar.GetSingle().m_clubDuty_dic[GameInfo.UserInfo.club.level].mail >= 1);
            case "raid":
                return (StaticDatar.GetSingle().m_clubDuty_dic[GameInfo.UserInfo.club.level].raid >= 1);
            case "member":
                return (StaticDatar.GetSingle().m_clubDuty_dic[GameInfo.UserInfo.club.level].raid >= 1);
        }
        return true;
    }

    public bool isBoss
    {
        get
        {
            return GameInfo.UserInfo.club.level == (int)UNION_TITLE.BOSS;
        }
    }

    public bool isOlder
    {
        get
        {
            return GameInfo.UserInfo.club.level == (int)UNION_TITLE.OLDER;
        }
    }

    public bool isSelf(string id)
    {
        // Compares with the player's UID as a string; id must not be null, since Equals is called
        // on it.
        return id.Equals((string)GameInfo.UID);
    }
    #region 工会人数
    public int memCount
    {
        get
        {
            // Reads and writes union.member directly, so union must be loaded.
            return union.member;
        }
        set
        {
            union.member = value;
        }
    }
    #endregion
}
