/*
 * Holds client-side fight state in one shared instance reached through
 * Single<FightState>.Instance, alongside plain records for damage and skill data, per-player
 * tallies that round-trip through '~'-joined strings, and buff entries copied from ButffItem. Most
 * members are public flags and values that other code sets and reads; many use the anti-cheat
 * Obscured types, which convert implicitly to and from plain int, bool, float and double. The
 * methods map currentFightType to feature switches such as auto play, camera height, PvE, socket
 * use, multi-player and countdown. They also build a tag for the current fight, hand out rising
 * ids, and check per-mode wait times before a queued fight is entered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Plain record of one damage entry with no logic; unset fields stay 0 or null.
/// </summary>
public class FsDamageInfo
{
    public int id;
    public string sid;
    public int hit;
    public int crit;
    public int top_damage;
    public int miss;
    public int damage;
}

/// <summary>
/// Groups damage entries under a skill; damage_list starts empty rather than null, so entries can
/// be added straight away.
/// </summary>
public class FrSkillInfo
{
    public int id;
    public int num;
    public List<FsDamageInfo> damage_list = new List<FsDamageInfo>();
}

/// <summary>
/// Lists the skills for one player keyed by a string id; skill_list also starts empty.
/// </summary>
public class FrPlayerInfo
{
    public string id;
    public List<FrSkillInfo> skill_list = new List<FrSkillInfo>();
}

/// <summary>
/// Per-player tally for a fight that can be built from, and written back to, a single '~'-joined
/// string.
/// </summary>
public class FightTongjiInfo
{
    public ObscuredInt id;
    public string name;
    public ObscuredInt occ;
    public ObscuredInt hurt;
    public ObscuredInt zhi_liao;
    /// <summary>
    /// Only head_frame has an explicit default; the other obscured fields keep their type defaults
    /// when the empty constructor is used.
    /// </summary>
    public ObscuredInt head_frame = 0;
    public FightTongjiInfo()
    {

    }

    /// <summary>
    /// Reads the six parts in the order ToMsg writes them: id~name~occ~hurt~zhi_liao~head_frame.
    /// Fewer than six parts throws IndexOutOfRangeException, a non-integer number part throws
    /// FormatException, and extra parts are ignored. For example, "7~a~2~1500~300~1" gives id 7,
    /// name "a", occ 2, hurt 1500, zhi_liao 300 and head_frame 1.
    /// </summary>
    public FightTongjiInfo(string _str)
    {
        string[] strs = _str.Split('~');
        id = int.Parse(strs[0]);
        name = strs[1];
        occ = int.Parse(strs[2]);
        hurt = int.Parse(strs[3]);
        zhi_liao = int.Parse(strs[4]);
        head_frame = int.Parse(strs[5]);
    }

    /// <summary>
    /// Joins the same six fields in the order the string constructor parses them, so the two must
    /// always change together.
    /// </summary>
    public string ToMsg()
    {
        return id.ToString() + "~" + name + "~" + occ.ToString() + "~" + hurt.ToString() + "~" + zhi_liao.ToString() + "~" + head_frame.ToString();
    }
}

/// <summary>
/// Buff entry holding the four values of a ButffItem in obscured form; the empty constructor leaves
/// all four at their defaults.
/// </summary>
public class ButffInfoItem
{
    public ObscuredInt id;
    public ObscuredInt val;
    public ObscuredInt type;
    public ObscuredInt sub;
    public ButffInfoItem()
    {

    }

    public ButffInfoItem(ButffItem item)
    {
        id = item.id;
        val = item.val;
        type = item.type;
        sub = item.sub;
    }
}

public class FightState:Single<FightState>
{
    public ObscuredBool EditModel = false;
    public ObscuredBool ShowPArea = false;
    public ObscuredBool EditLowQua = false;

    //////////EditModel 为false////////

    //当前战斗类型
    public FightType currentFightType = FightType.IDLE;
    //当前测试场景 
    public GamePlayeMode currentGamePlay;
    //当前资源池数量
    public ObscuredInt GamePlayResMax = 200;
    //当前场景 临时
    public string Scene = "GD";
    //当前地图 临时
    public string Map = "M001";
    //我是不是主玩家（控制者）
    public ObscuredBool isMaster = false;
    //我是否为mvc 输赢方
    public ObscuredBool MyTeam = true;
    //我是否为 赢方
    public ObscuredBool MyIsWin = false;
    //左方玩家列表
    public List<R3HeroInfo> LeftHeroList;
    //右方玩家列表
    public List<R3HeroInfo> RightHeroList;
    //右方怪物列表
    public List<R3HeroInfo> RightMonsterList;
    //记录胜利的队伍
    public ObscuredBool WinTeam;
    //战斗boss的血量
    public ObscuredInt BossInitHp = -1;
    //第一场战斗boss的总血量
    public ObscuredInt BossMaxHp = -1;
    //第一场boss的等级
    public ObscuredInt Bosslevel = -1;
    //第二场结束时候记录血量
    public ObscuredInt BossFinishHp = 0;
    //战斗输出伤害数字
    public ObscuredInt BossDmg = 0;
    //当前显示的星级
    public ObscuredInt CurrentStar = 3;
    //左方玩家id
    public int LeftPlayerId;
    //右方玩家id
    public int RightPlayerId;
    //限时战斗的时间限制
    public ObscuredInt LimitTime = -1;
    //队伍播报
    public List<ButffInfoItem> buffer;

    /// <summary>
    /// These three lists have no initializer and start null, unlike the lists further down, so they
    /// must be assigned before any code adds to them.
    /// </summary>
    public List<int> starList;
    public List<List<int>> roll_award_list;
    public List<FightTongjiInfo> tongji_list;

    //扫荡之前的剧情战斗时间告诉对方终服
    public ObscuredInt UsedTime;

    //战斗同步错误的数量
    public int MoveSyncErrorNum;
    public int NetSyncErrorNum;

    public bool NeedReconnect;

    //侠客岛记录界面传来的
    public RecInfo RecInfo;

    //当前的目标
    public ClientSprite CurrentTarget;
    //当前的专注目标
    public ClientSprite CurrentFocus;
    //当前挑战的Boss
    public GameObject LastBoss;
    //战斗房间Id
    public string FightRoomID;
    public uint RoomID;
    //匹配队列的类型
    public QueueType QueType;

    //记录房主id
    public string RoomMasterId;

    //侠客岛记录时间戳
    public DateTime Lbtime = new DateTime(1);
    ///快速重新连线
    public ObscuredBool NeedQuickReconnect = false;

    //////状态锁
    public ObscuredBool NeedLobby = false;
    public ObscuredBool InFightRoom = false;
    public ObscuredDouble SocketFightTimeChaju = 0;
    public ObscuredDouble NodeFightTimeChaju = 0;
    public ObscuredBool CanOver = false;
    public FightReport FightReport;

    public ObscuredBool InFight = false;
    public ObscuredBool FightDitry = false;
    public ObscuredFloat m_ctime = -1;

    public List<ItemModel> GetBaoXiangList = new List<ItemModel>();

    #region AI
    //我想自动战斗
    public ObscuredBool IsWantAutoFight = false;
    //是否是新手玩法的自动战斗
    public ObscuredBool IsGuideAuto = false;
    //是否开启自动战斗
    public ObscuredBool IsAutoFight=false;
    /// <summary>
    /// Starts true, unlike the other auto-fight flags, which all start false.
    /// </summary>
    public ObscuredBool IsHalfAuto = true;
    //玩家控制流程
    public ObscuredBool IsPlayerControl = false;
    //玩家想使用某个技能
    public ObscuredInt PlayerWantUseSkill = -1;
    public ObscuredBool PlayerWantUseGod = false;
    //Auto时间
    public ObscuredFloat AutoTick = -1;
    //AutoMax等级
    public ObscuredFloat AutoTime = 0.5f;
    //房间内人数
    public ObscuredInt RoomPlayerNum = 0;

    public List<string> RoomPlayerList = new List<string>();

    //AI人数
    public ObscuredInt AiPlayerNum = 0;
    #endregion

    #region 摄像机
    /// <summary>
    /// 镜头是否正在晃动
    /// </summary>
    public ObscuredBool CameraIsShaking = false;
    #endregion

    #region 房主模式
    /// <summary>
    /// 是否是大自己的房间
    /// </summary>
    public ObscuredBool IsRoomMaster = false;
    #endregion

    #region 新手玩法
    //新手玩法怪物Id
    public ObscuredInt GoblinId = 0;
    //是否击杀了金蝴蝶
    public ObscuredBool KillGoblin = false;
    //引导的任务id
    public ObscuredInt GuideGblId = 0;
    //存放当前挑战的怪物是否是精英怪
    public ObscuredBool GoblinIsZs = false;
    #endregion

    #region 赏赐打宝
    /// <summary>
    /// 赏赐打宝当前怪物的资源
    /// </summary>
    public const int BzdxGoldId = 10002;
    public const int BzdxWeaponId = 20006;
    public ObscuredInt BzdxGetResNum = 0;
    public Dictionary<int, int> BzdxGetList = new Dictionary<int, int>();
    #endregion

    #region 调试结束战斗
    public ObscuredInt DebugRunMapId = 0;
    public ObscuredInt DebugRunMapInitId = 101;
    #endregion

    public List<int> MosnterGroupIdList = new List<int>();

    public List<GameObject> FightResGoList = new List<GameObject>();

    public Dictionary<string, EFight.Player> PlayerBankDic = new Dictionary<string, EFight.Player>();

    /// <summary>
    /// 战斗服务器
    /// </summary>
    public ClientEngine ClientEngine;

    /// <summary>
    /// Counter behind GetFxGId; because it starts at 0, the first id handed out is 1.
    /// </summary>
    public ObscuredInt mc_fx_gid = 0;

    /// <summary>
    /// Builds "&lt;fight type name&gt;_&lt;tag&gt;". The tag is a stage or id for STORY and UNDER,
    /// and WorldTreeHelper.CurFightStageId for both WORLD_TREE and CLUB_TASK. For example, a STORY
    /// fight on stage 1203 gives "STORY_1203", and an ARENA fight gives "ARENA_0".
    /// </summary>
    public string CurrentFightTag
    {
        get{
            // Starting at 0 means types without a case still get a numeric suffix rather than an
            // empty one.
            int tag = 0;
            switch (currentFightType)
            {
                case FightType.STORY:
                    tag = Single<RiskState>.Instance.CurrentStageID;
                    break;
                case FightType.UNDER:
                    tag = Single<UnderState>.Instance.current_under_id;
                    break;
                case FightType.WORLD_TREE:
                    tag = WorldTreeHelper.CurFightStageId;
                    break;
                case FightType.CLUB_TASK:
                    tag = WorldTreeHelper.CurFightStageId;
                    break;
                default:
                    break;
            }
            return currentFightType.ToString() + "_" + tag;
        }
    }
    
    /// <summary>
    /// True only for OFFLINE_PVP. It reads the shared instance, not this object's own field, so any
    /// other FightState object still reports the shared value.
    /// </summary>
    public bool ForceSkillFight
    {
        get { return Single<FightState>.Instance.currentFightType == FightType.OFFLINE_PVP; }
    }

    /// <summary>
    /// Clears only IsWantAutoFight; every other field keeps its value.
    /// </summary>
    public void ResetState()
    {
        IsWantAutoFight=false;
    }

    /// <summary>
    /// Increments the shared counter before returning it, so successive calls in a run return 1, 2,
    /// 3 and so on.
    /// </summary>
    public int GetFxGId()
    {
        mc_fx_gid += 1;
        return mc_fx_gid;
    }

    public DateTime mBeginTime;

    /// <summary>
    /// Each Quit/Rec pair stores the moment until which one queued mode cannot be entered, and
    /// CanEnterMulFight reads these pairs. new DateTime(1) is one tick after DateTime.MinValue and
    /// so always lies in the past, which means nothing is blocked until a later time is stored.
    /// </summary>
    public DateTime QuitFobirdTime1v1 = new DateTime(1);
    public DateTime RecFobirdTime1v1 = new DateTime(1);

    public DateTime QuitFobirdTime3v3 = new DateTime(1);
    public DateTime RecFobirdTime3v3 = new DateTime(1);

    public DateTime QuitFobirdTimeUnder = new DateTime(1);
    public DateTime RecFobirdTimeUnder = new DateTime(1);

    public DateTime QuitFobirdTimeClub = new DateTime(1);
    public DateTime RecFobirdTimeClub = new DateTime(1);

    public DateTime QuitFobirdTimeZc = new DateTime(1);
    public DateTime RecFobirdTimeZc = new DateTime(1);

    /// <summary>
    /// This pair is the one checked for FightType.CLUB_POINT.
    /// </summary>
    public DateTime QuitFobirdTimeClubPoint1v1 = new DateTime(1);
    public DateTime RecFobirdTimeClubPoint1v1 = new DateTime(1);

    /// <summary>
    /// True for STORY, UNDER, CLUB_TASK and FIRSTBATTLE; every other type leaves the switch and
    /// gets false.
    /// </summary>
    public bool ShowGuideArrow()
    {
        switch (currentFightType)
        {
            case FightType.STORY:
            case FightType.UNDER:
            case FightType.CLUB_TASK:
            case FightType.FIRSTBATTLE:
                return true;
        }
        return false;
    }

    /// <summary>
    /// UNDER and CLUB_FUBEN count as PvE in IsPve but are not allowed here, so being PvE alone does
    /// not enable auto fight.
    /// </summary>
    public bool CanAuto()
    {
        switch (currentFightType)
        {
            case FightType.JUEDOU:
            case FightType.TREASURE_CAVE:
            case FightType.WORLDBOSS:
            case FightType.CLUB_TASK:
            case FightType.WORLD_TREE:
            case FightType.STORY:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Arena, battlefield and club modes plus UNDER and OFFLINE_PVP use the high camera; STORY,
    /// WORLDBOSS and the other PvE types return false.
    /// </summary>
    public bool IsHighCamera()
    {
        switch (currentFightType)
        {
            case FightType.UNDER:
            case FightType.OFFLINE_PVP:
            case FightType.ARENA:
            case FightType.ARENA_ROBOT:
            case FightType.ARENA3:
            case FightType.ZHANCHANG:
            case FightType.CLUB_TASK:
            case FightType.CLUB_FUBEN:
            case FightType.CLUB_POINT:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Arena types, OFFLINE_PVP, ZHANCHANG, CLUB_POINT and IDLE are not listed, so they return
    /// false.
    /// </summary>
    public bool IsPve()
    {
        switch (currentFightType)
        {
            case FightType.STORY:
            case FightType.UNDER:
            case FightType.JUEDOU:
            case FightType.TREASURE_CAVE:
            case FightType.WORLDBOSS:
            case FightType.CLUB_TASK:
            case FightType.CLUB_FUBEN:
            case FightType.WORLD_TREE:
            case FightType.AMBIT:
            case FightType.TALENT:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Five types always need the socket. CLUB_FUBEN needs it unless the union's fubenState.single
    /// flag is set, in which case it returns false.
    /// </summary>
    public bool NeedSocket()
    {
        switch (currentFightType)
        {
            case FightType.UNDER:
            case FightType.ARENA:
            case FightType.ARENA3:
            case FightType.ZHANCHANG:
            case FightType.CLUB_POINT:
                return true;
            case FightType.CLUB_FUBEN:
                // Reads Single<UnionInfo>.Instance.fubenState, so that state must already exist
                // whenever the type is CLUB_FUBEN.
                if (Single<UnionInfo>.Instance.fubenState.single)
                {
                    return false;
                }
                return true;
        }

        return false;
    }

    /// <summary>
    /// Only ARENA3 and ZHANCHANG count as multi-player here; plain ARENA returns false.
    /// </summary>
    public bool MulPlayerMode()
    {
        switch (currentFightType)
        {
            case FightType.ARENA3:
            case FightType.ZHANCHANG:
                return true;
        }
        return false;
    }

    /// <summary>
    /// The countdown is shown for the socket-based types, whether or not CLUB_FUBEN is in single
    /// mode, and also for ARENA_ROBOT.
    /// </summary>
    public bool NeedShowTimeDown()
    {
        switch (currentFightType)
        {
            case FightType.UNDER:
            case FightType.ARENA:
            case FightType.ARENA_ROBOT:
            case FightType.ARENA3:
            case FightType.ZHANCHANG:
            case FightType.CLUB_FUBEN:
            case FightType.CLUB_POINT:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Static gate used before entering a queued mode. For CLUB_POINT, ARENA, ARENA3, UNDER,
    /// CLUB_FUBEN and ZHANCHANG it compares local DateTime.Now with that mode's Quit time and then
    /// its Rec time. If now is earlier, it shows a confirm-only dialog with the remaining whole
    /// seconds and returns false. Any other type returns true without a check.
    /// </summary>
    public static bool CanEnterMulFight(FightType _type)
    {
        switch (_type)
        {
            case FightType.CLUB_POINT:
                // The Quit time is tested first, so when both times lie ahead the dialog reports
                // the Quit wait even if the Rec wait is longer.
                if (DateTime.Now < Single<FightState>.Instance.QuitFobirdTimeClubPoint1v1)
                {
                    double tempDouble = (Single<FightState>.Instance.QuitFobirdTimeClubPoint1v1 - DateTime.Now).TotalSeconds;
                    // The cast truncates, so 90.7 seconds left shows as 90, and 0.4 seconds left
                    // shows as 0 while still blocking.
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                if (DateTime.Now < Single<FightState>.Instance.RecFobirdTimeClubPoint1v1)
                {
                    double tempDouble = (Single<FightState>.Instance.RecFobirdTimeClubPoint1v1 - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                break;
            case FightType.ARENA:
                if (DateTime.Now < Single<FightState>.Instance.QuitFobirdTime1v1)
                {
                    double tempDouble = (Single<FightState>.Instance.QuitFobirdTime1v1 - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                if (DateTime.Now < Single<FightState>.Instance.RecFobirdTime1v1)
                {
                    double tempDouble = (Single<FightState>.Instance.RecFobirdTime1v1 - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                break;
            case FightType.ARENA3:
                if (DateTime.Now < Single<FightState>.Instance.QuitFobirdTime3v3)
                {
                    double tempDouble = (Single<FightState>.Instance.QuitFobirdTime3v3 - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                if (DateTime.Now < Single<FightState>.Instance.RecFobirdTime3v3)
                {
                    double tempDouble = (Single<FightState>.Instance.RecFobirdTime3v3 - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                break;
            case FightType.UNDER:
                if (DateTime.Now < Single<FightState>.Instance.QuitFobirdTimeUnder)
                {
                    double tempDouble = (Single<FightState>.Instance.QuitFobirdTimeUnder - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                if (DateTime.Now < Single<FightState>.Instance.RecFobirdTimeUnder)
                {
                    double tempDouble = (Single<FightState>.Instance.RecFobirdTimeUnder - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                break;
            case FightType.CLUB_FUBEN:
                if (DateTime.Now < Single<FightState>.Instance.QuitFobirdTimeClub)
                {
                    double tempDouble = (Single<FightState>.Instance.QuitFobirdTimeClub - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                if (DateTime.Now < Single<FightState>.Instance.RecFobirdTimeClub)
                {
                    double tempDouble = (Single<FightState>.Instance.RecFobirdTimeClub - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                break;
            case FightType.ZHANCHANG:
                if (DateTime.Now < Single<FightState>.Instance.QuitFobirdTimeZc)
                {
                    double tempDouble = (Single<FightState>.Instance.QuitFobirdTimeZc - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                if (DateTime.Now < Single<FightState>.Instance.RecFobirdTimeZc)
                {
                    double tempDouble = (Single<FightState>.Instance.RecFobirdTimeZc - DateTime.Now).TotalSeconds;
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, string.Format(StaticDataMgr.GetStr("ReFightNeedWait"), (int)tempDouble));
                    return false;
                }
                break;
        }

        // Reached by unlisted types and by listed types whose two wait times have both passed.
        return true;
    }
}
