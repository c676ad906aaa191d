/*
 * Fixes the numeric code for each request type, grouped by feature into blocks that mostly start
 * at a multiple of 1000 and count up by one per member. NetworkErrorCallback reports a failure as
 * a uint id plus an untyped error object, and ROUTINE_STATE names four states numbered 0 to 3. Any
 * side that matches these codes matches their numbers, not their names, so a member's value must
 * stay put once in use.
 */
namespace NetworkFrame
{
    /// <summary>
    /// No underlying type is given, so members are int. C# gives each member without an initializer
    /// the previous value plus one. Inserting a member mid-block therefore renumbers every later
    /// member up to the next explicit value, and C# accepts two members sharing a value without
    /// warning. New codes are best appended at a block's end or given explicit values.
    /// </summary>
    public enum NetworkCmd
    {
        /// <summary>
        /// Counts 100000 to 100012: REGISTER is 100001 and PING, the thirteenth member, is 100012.
        /// </summary>
        NC_MSG_LOGIN = 100000,
        NC_MSG_REGISTER,
        NC_MSG_CHECKIN,
        NC_MSG_CREATE,
        NC_MSG_REFRESH_EVENT,
        NC_MSG_USER_ORDER,
        NC_MSG_USER_SET,
        NC_MSG_USER_TEST,
        NC_MSG_PLATFROM_LOGIN,
        NC_MSG_PLATFROM_REGISTER,
        NC_MSG_PLATFROM_CHANGE_PASSWORD,
        NC_MSG_SYNC_LOG,
        NC_MSG_PING,

        /// <summary>
        /// Runs 101000 to 101007, ending with NC_MSG_SWITCH.
        /// </summary>
        NC_MSG_SERVER_LIST = 101000,
        NC_MSG_LAST_SERVER,
        NC_MSG_SERVER_ROLE_LIST,
        NC_MSG_SERVER_ROLE_DEL,
        NC_MSG_ONLINE_LIST,
        NC_MSG_GUIDE,
        NC_MSG_NEWS,
        NC_MSG_SWITCH,

        /// <summary>
        /// NC_MSG_SHOPLIST here is 102001, a different code from NC_MSG_SHOP_LIST (302006) further
        /// down.
        /// </summary>
        NC_MSG_BUY_GIFTPACK = 102000,
        NC_MSG_SHOPLIST,
        NC_MSG_BUY_SHOPITEM,
        NC_MSG_SHOP_REFRESH,
        NC_MSG_BUY_STATICSHOPITEM,
        NC_MSG_BUY_ARENASHOP,

        NC_MSG_SELL_ITEM = 103000,
        NC_MSG_USE_ITEM,

        NC_MSG_ACTIVE_TALENT = 104000,
        NC_MSG_RESET_TALENT,
        NC_MSG_TALENT_CHALLENGE,
        NC_MSG_TALENT_RESULT,

        NC_MSG_AMBIT_BLESSING = 105000,
        NC_MSG_AMBIT_START,
        NC_MSG_AMBIT_RESULT,

        NC_MSG_TITLE_ACTIVE = 106000,

        NC_MSG_ELEMENT_ADD = 107000,

        NC_MSG_SKILL_ACTIVE = 108000,
        NC_MSG_SKILL_LEVELUP,
        NC_MSG_SKILL_RUNE,
        NC_MSG_SKILL_DATA,
        NC_MSG_SKILL_RESET,

        /// <summary>
        /// NC_MSG_GET_USER_DATA is 109001, distinct from NC_MSG_USER_DATA, which counts to 300011
        /// in the friend block.
        /// </summary>
        NC_MSG_GET_ATTRIBUTES = 109000,
        NC_MSG_GET_USER_DATA,
        NC_MSG_USER_RECORDS,
        NC_MSG_USER_EXPIRE,

        NC_MSG_MAIL_LIST = 110000,
        NC_MSG_MAIL_INFO,
        NC_MSG_GET_ATTACHMENT,
        NC_MSG_MAIL_GET_ALL,
        NC_MSG_MAIL_DELETE,

        NC_MSG_EQUIP_EQUIP = 111000,
        NC_MSG_EQUIP_LEVELUP,
        NC_MSG_EQUIP_POWERUP,
        NC_MSG_EQUIP_EVOLVE,
        NC_MSG_EQUIP_RANDATTR,
        NC_MSG_EQUIP_INHERT,
        NC_MSG_EQUIP_SELL,

        /// <summary>
        /// Eight codes, 112000 to 112007; NC_MSG_STORY_WISH takes the last.
        /// </summary>
        NC_MSG_RISK_STAGE_INFO = 112000,
        NC_MSG_RISK_STAGE_AWARD,
        NC_MSG_RISK_STAGE_FAST,
        NC_MSG_RISK_STAGE_CHALLENGE,
        NC_MSG_RISK_STAGE_FINISH,
        NC_MSG_RISK_STAGE_RESET,
        NC_MSG_RISK_ROLL,
        NC_MSG_STORY_WISH,

        /// <summary>
        /// First block in the 200000 range; its three members are 200000, 200001 and 200002.
        /// </summary>
        NC_MSG_DATA_ATTR = 200000,
        NC_MSG_DATA_RANK,
        NC_MSG_DATA_UNION_RANK,

        /// <summary>
        /// The first four members are 300000 to 300003; NC_MSG_DEL_FRIEND (300001) and
        /// NC_MSG_FRIEND_DEL (300010) are separate codes.
        /// </summary>
        NC_MSG_GET_FRIEND_LIST = 300000,
        NC_MSG_DEL_FRIEND,
        NC_MSG_APLLY_BY_ID,
        NC_MSG_APLLY_BY_NAME,
        /// <summary>
        /// The explicit 300007 leaves 300004 to 300006 unassigned; counting resumes from here, so
        /// NC_MSG_USER_DATA ends at 300011.
        /// </summary>
        NC_MSG_GET_RECOMMEND_LIST = 300007,
        NC_MSG_SEARCH_FRIEND_BY_NAME,
        NC_MSG_FRIEND_APPLY_HANDLE,
        NC_MSG_FRIEND_DEL,
        NC_MSG_USER_DATA,

        /// <summary>
        /// Starts at 301001 rather than a round thousand, so no member holds 301000;
        /// NC_MSG_LOG_CHEAT is 301006.
        /// </summary>
        NC_MSG_UNDER_INVIT_FRIEND = 301001,
        NC_MSG_UNDER_INFO,
        NC_MSG_UNDER_COMMIT_RESULT,
        NC_MSG_UNDER_SPEED_AWARD,
        NC_MSG_UNDER_BOX_AWARD,
        NC_MSG_LOG_CHEAT,

        /// <summary>
        /// Also starts one past the thousand and runs 302001 to 302009, with NC_MSG_SHOP_LIST at
        /// 302006.
        /// </summary>
        NC_MSG_MARKET_CHARGE = 302001,
        NC_MSG_MARKET_GIFT,
        NC_MSG_MARKET_MONTH,
        NC_MSG_MARKET_RECEIVE_MONTH,
        NC_MSG_SHOP_DATA,
        NC_MSG_SHOP_LIST,
        NC_MSG_REWARD_CODE,
        NC_MSG_MOBAGE_PAYMENT,
        NC_MSG_PAYMENT_ORDER_DATA,

        NC_MSG_OFFLINE_PVP_STATE = 303000,
        NC_MSG_OFFLINE_PVP_PLAYERS,
        NC_MSG_OFFLINE_PVP_FIGHT,
        NC_MSG_OFFLINE_PVP_RESULT,
        NC_MSG_OFFLINE_PVP_CLEAR_CD,

        /*
         * hero
         */
        NC_MSG_GEM_EMBED = 304000,      // 镶嵌宝石
        NC_MSG_GEM_MAKE,                // 宝石合成
        NC_MSG_GEM_UNPLUG_ALL,          // 一键卸下镶嵌的宝石

        // 勋章系统
        NC_MSG_MEDAL_LEVELUP = 305000,  // 勋章升级
        NC_MSG_MEDAL_GET_REWARD,        // 领取勋章奖励

        // 成就系统
        NC_MSG_ACHIEVEMENT_INFO = 306000,        // 获取成就系统信息
        NC_MSG_ACHIEVEMENT_RECEIVE,              // 领取信息奖励

        // 修炼系统
        NC_MSG_TOPLEVEL_POINT = 307000,      // 上交途径等级
        NC_MSG_TOPLEVEL_RESET,               // 重置途径现有加点

        //任务
        NC_MSG_TASK_INFO = 308000,
        NC_MSG_TASK_RECEIVE,

        // 聊天
        NC_MSG_CHAT_LIST = 309000,           // 聊天消息列表
        NC_MSG_CHAT_SUBMIT,                  // 聊天消息提交
        NC_MSG_CHAT_MEDIA,                   // 聊天消息多媒体

        // 奖励
        NC_MSG_REWARD_DATA = 310000,
        NC_MSG_REWARD_FPAY,                  // 首充
        NC_MSG_REWARD_TPAY,
        NC_MSG_REWARD_DPAY,
        NC_MSG_REWARD_TLOGIN,                // 登录奖励
        NC_MSG_REWARD_CLOGIN,
        NC_MSG_REWARD_LEVEL,                 // 升级奖励
        NC_MSG_REWARD_ONLINE,                // 在线奖励
        NC_MSG_REWARD_ROWS,
        NC_MSG_REWARD_FETCH,
        NC_MSG_REWARD_FUND,                  // 成长基金

        /// <summary>
        /// The blank line above does not restart numbering; this member is 310011, one past
        /// NC_MSG_REWARD_FUND.
        /// </summary>
        NC_MSG_REWARD_RECEIVE_FUND,          // 领取成长基金
        NC_MSG_REWARD_VIP,

        // 竞技场
        NC_MSG_ARENA_INFO = 311000,
        NC_MSG_AREAN_REPORT,
        NC_MSG_ARENA_REWARD,
        NC_MSG_ZC_INFO,
        NC_MSG_ZC_REPORT,
        NC_MSG_ARENA_ROBOT,
        NC_MSG_ARENA_INFO_NONBLOCK,

        // 日常任务
        NC_MSG_DAY_TASK_DATA = 312000,
        NC_MSG_DAY_TASK_SUBMIT,
        NC_MSG_WEEK_TASK_DATA,

        // 活动
        NC_MSG_ACTIVE_ROWS = 313000,
        NC_MSG_ACTIVE_DATA,
        NC_MSG_ACTIVE_FETCH,
        NC_MSG_ACTIVE_VIPDAY,
        NC_MSG_ACTIVE_PAYDAY,
        NC_MSG_ACTIVE_PAYDAY_ROLL,
        NC_MSG_ACTIVE_GOLD_MINES,

        // 远征
        NC_MSG_ADVENTURE_JD_RESET = 314000,
        NC_MSG_ADVENTURE_JD_PLAYER,
        NC_MSG_ADVENTURE_JD_SELECT,		// 队员选择
        NC_MSG_ADVENTURE_JD_BUFF,		// 额外BUFF
        NC_MSG_ADVENTURE_JD_START,		// 开始关卡
        NC_MSG_ADVENTURE_JD_RESULT,		// 关卡结果
        NC_MSG_ADVENTURE_JD_AWARD,		// 关卡首杀结果
        NC_MSG_ADVENTURE_JD_FAST,		// 快速副本
        NC_MSG_ADVENTURE_JD_BOX,		// 宝箱领取

        // 远征事件
        NC_MSG_ADV_EVENT_DATA = 315000,
        NC_MSG_ADV_EVENT_START,
        NC_MSG_ADV_EVENT_RESULT,

        // 世界boss
        NC_MSG_WORD_BOSS_START = 316000,
        NC_MSG_WORD_BOSS_RESULT,
        NC_MSG_WORD_BOSS_DATA,
        NC_MSG_WORD_BOSS_BUFF,
        NC_MSG_WORD_BOSS_REBORN,

        // 公会
        NC_MSG_CLUB_MAIN_LIST = 317000,
        NC_MSG_CLUB_MAIN_SEARCH,
        NC_MSG_CLUB_MAIN_MEMBER,
        NC_MSG_CLUB_MAIN_CREATE,
        NC_MSG_CLUB_MAIN_DATA,

        /// <summary>
        /// Five codes, 317010 to 317014, then a jump to the explicit 317030.
        /// </summary>
        NC_MSG_CLUB_MANAGE_QUIT = 317010,
        NC_MSG_CLUB_MANAGE_NEWS,
        NC_MSG_CLUB_MANAGE_EXPEL,
        NC_MSG_CLUB_MANAGE_RESIGN,
        NC_MSG_CLUB_MANAGE_DUTY,

        /// <summary>
        /// Counts 317030 to 317035, so the explicit 317036 below follows NC_MSG_CLUB_MANAGE_MAIL
        /// directly. A member added after MAIL would also get 317036 and silently duplicate
        /// NC_MSG_CLUB_AWARD_PRAY.
        /// </summary>
        NC_MSG_CLUB_MANAGE_EDIT = 317030,
        NC_MSG_CLUB_MANAGE_APPLYLIST,
        NC_MSG_CLUB_MANAGE_APPLYCLEAR,
        NC_MSG_CLUB_MANAGE_APPLYREMOVE,
        NC_MSG_CLUB_MANAGE_APPLYCREATE,     // 申请加入公会
        NC_MSG_CLUB_MANAGE_MAIL,            // 公会发送邮件

        /// <summary>
        /// The explicit value equals what counting would give, so PRAY_LIST becomes 317037.
        /// </summary>
        NC_MSG_CLUB_AWARD_PRAY = 317036,    // Pray to God
        NC_MSG_CLUB_PRAY_LIST,

        // 公会任务
        NC_MSG_CLUB_TASK_START = 317038,
        NC_MSG_CLUB_TASK_RESULT,

        // 公会副本
        NC_MSG_CLUB_RAID_DATA = 317040,
        NC_MSG_CLUB_RAID_OPEN,          // 开启公会副本
        NC_MSG_CLUB_RAID_START,         // 开始公会副本
        NC_MSG_CLUB_RAID_RESULT,        // 结束公会副本
        NC_MSG_CLUB_RAID_RECORD,        // 公会副本战斗记录
        NC_MSG_CLUB_RAID_LOOTDATA,      // 公会副本拍卖数据
        NC_MSG_CLUB_RAID_LOOTRAISE,     // 公会副本拍卖Dkp竞拍
        NC_MSG_CLUB_RAID_LOOTLOG,       // 公会副本拍卖排序日志
        NC_MSG_CLUB_RAID_UPSET,         // 公会副本调整次数
        NC_MSG_CLUB_RAID_DKP_INFO,      // 公会DKP信息

        // 公会任务
        NC_MSG_CLUB_TASK_DATA = 317050,// 公会任务成就数据
        NC_MSG_CLUB_TASK_REWARD,       // 领取成就奖励

        // 公会战
        NC_MSG_CLUB_ARENA_REPORT = 317052,    // 公会战播放战报
        NC_MSG_CLUB_ARENA_DATA,               // 公会战积分排座
        NC_MSG_CLUB_ARENA_SORT,               // 公会战匹配排座
        NC_MSG_CLUB_ARENA_DAY_AWARD,          // 公会战登陆奖励
        NC_MSG_CLUB_ARENA_AWARD,              // 公会战结算奖励

        // 商城购买物品
        NC_MSG_BUY_ITEM = 320000,

        // 英灵
        NC_MSG_SOUL_COLLECTION = 321000,      // 英灵收藏

        // 世界之树
        NC_MSG_WORLD_TREE_START    = 322000,
        NC_MSG_WORLD_TREE_RESULT   = 322001,
        NC_MSG_WORLD_TREE_FIRSTKILL= 322002,
        NC_MSG_WORLD_TREE_DAILY    = 322003,

        // 瓦尔基亚
        NC_MSG_VALKYRJA_UNLOCK     = 323000,
        NC_MSG_VALKYRJA_LEVELUP    = 323001,
        NC_MSG_VALKYRJA_RANKUP     = 323002,
        NC_MSG_VALKYRJA_SET        = 323003,

        // 抽卡，抽盲盒
        NC_MSG_DRAW_CARD = 324000,
        NC_MSG_ADD_ITEM = 325000,

        // 装备附魂
        NC_MSG_ENCHANT = 326000,

        // 龙晶
        NC_MSG_RUNE_EQUIP   = 327000,      // 装备龙晶
        NC_MSG_RUNE_LEVELUP = 327001,      // 升级龙晶
        NC_MSG_RUNE_SELL    = 327002,      // 龙晶拆解

        // 房间
        NC_MSG_ROOM_PAGE = 328000,                  // 列出当前可选房间列表
        NC_MSG_ROOM_ADD  = 328001,                  // 添加新房间
        NC_MSG_ROOM_CHANGE = 328002,                // 调整当前房间
        NC_MSG_ROOM_DELETE = 328003,                // 删除当前房间
        NC_MSG_ROOM_CHECK = 328004,                 // 查看房间状态

        // 加速
        NC_MSG_SPEEDUP = 329000,                    // 使用加速道具

        //头像框
        NC_MSG_HEAD_FRAME = 330000,                 //使用头像框(添加头像框)

        //arm装备
        WINGS_SELECT = 331000,                      //装备翅膀
        WINS_LEVELUP = 331001,                      //翅膀升级

        //荣耀点
        NC_MSG_HONOR_POINT = 332000,                //添加荣耀点
        NC_MSG_HONOR_RESET = 332001,                //重置荣耀技能
        /// <summary>
        /// Opens its own block at 333000 although listed with the 332000 codes.
        /// </summary>
        NC_MSG_ITEMCOMBINE = 333000,                //物品合成

        //cbt
        NC_MSG_CBTAWARD_SHOW = 334000,                //cbt奖励信息
        NC_MSG_CBTAWARD_SUBMIT = 334001,              //玩家cbt登陆
        NC_MSG_CBTAWARD_KING_SUBMIT = 334002,         //领取cbt王者红包

        //邀请
        NC_MSG_INVITE_SIGN = 335000,                //被邀请人标记
        NC_MSG_INVITE_SPEED = 335001,               //邀请加速
        NC_MSG_INVITE_SUBMIT = 335002,              //玩家领取奖励
        NC_MSG_INVITE_NUM = 335003,                 //转盘领奖次数
        NC_MSG_INVITE_REWARD = 335004,              //开启转盘

        //新手冲刺
        NC_MSG_CARNIVAL_TASK = 336000,              //冲刺任务列表
        NC_MSG_CARNIVAL_STEP = 336001,              //冲刺关卡
        NC_MSG_ACTIVITY_DATA = 336002,              //通知领取冲刺总奖励

        //转盘
        NC_MSG_SPIN_SUBMIT = 337000,                //转盘领取

        // 限时建言
        NC_MSG_LIMIT_GIFT = 338000,

        /// <summary>
        /// Highest code in the enum.
        /// </summary>
        NC_MSG_PAYMENT = 339000,
    }

    /// <summary>
    /// The uint id is wide enough for every NetworkCmd value up to 339000; the signature leaves the
    /// error's type open.
    /// </summary>
    public delegate void NetworkErrorCallback(uint msgId, object err);

    /// <summary>
    /// Values are explicit 0 to 3, so default(ROUTINE_STATE) and any zeroed field read as
    /// WILL_BE_SEND.
    /// </summary>
    public enum ROUTINE_STATE
    {
        WILL_BE_SEND = 0,
        PROCESSING = 1,
        WAITING = 2,
        IDLE = 3,
    }
}
