/*
 * Holds the player's session state in statics (UserInfo, identity fields, Cookie) and puts it
 * together with lookups in the StaticDatar config tables. SetInfo fills this state from a check-in
 * message after ResetInfo has cleared per-session caches and other singletons. Network requests
 * here send Cookie as "$id", so SetInfo must run before them. Power is derived from a stored
 * value, its timestamp and a per-second rate read from config. Transaction results are merged into
 * UserInfo and then shown as reward pages or popups. Daily stat records are summed over day-index
 * windows from historyRecords into cached aggregates (historyRecord, weekRecord, clipRecord),
 * which reset and record clearing set back to null.
 */
using System;
using System.Collections.Generic;
using NetworkFrame;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace GameCore
{
/// <summary>
/// Singleton reached through Single&lt;GameInfo&gt;.Instance; the static and instance members here
/// share one set of session data.
/// </summary>
public class GameInfo : Single<GameInfo>
{
    /// <summary>
    /// Current player's data; SetInfo updates it from check-in, and most getters below read Level,
    /// item, record or resource values from it.
    /// </summary>
    public static UserData UserInfo = new UserData();
    /// <summary>
    /// Filled only when SyncUserDataAndGetResult runs with backup true, and copied before the
    /// transactions are applied, so it keeps the state from before that update.
    /// </summary>
    public static UserData UserInfoBackuped = new UserData();
	/// <summary>
	/// Compared in isOnLine and cast to string for requests; when it is empty, SyncAttInfo skips
	/// the request.
	/// </summary>
	public static ObscuredString UID;
	public static string OID;
	public static int SID;
    public static string Token;
    public static string Name;
    public static string CID;
	/// <summary>
	/// Sent as the "$id" parameter of every request this class makes.
	/// </summary>
	public static ObscuredString Cookie;
    public AnnounceData announce;
    public long createTime;
    public TimeGiftMsg timeGift;

    /// <summary>
    /// True when no version info is set, or when MagicNum equals exactly 2018.
    /// </summary>
    public bool showLog
    {
        get
        {
            return versionInfo == null || versionInfo.MagicNum == 2018;
        }
    }

    //创角名字限制
    public int NameLimit
    {
        get
        {
            // Parsed again on every read; int.Parse throws FormatException if the configured value
            // is not an integer.
            return int.Parse(StaticDatar.G.m_base_dic.GetElement("NameLimit").val);
        }
    }
    public bool showNotice = true;

    /// <summary>
    /// While this stays null, showLog returns true.
    /// </summary>
    public StaticDataVesoinInfo versionInfo = null;
    public Dictionary<string, int> switchDic = new Dictionary<string, int>();
    public Dictionary<string, MediaMsg> medias = new Dictionary<string, MediaMsg>();
    public Dictionary<string, int> shop = new Dictionary<string, int>();
    public List<int> returnData = null; //创角数据
    /// <summary>
    /// Lazy cache for RightGroupDic; ResetInfo does not clear it, so after the first build it
    /// persists for the life of the instance.
    /// </summary>
    private Dictionary<string, List<JDSystemOpen>> mRightGroupDic = new Dictionary<string, List<JDSystemOpen>>();
	/// <summary>
	/// Always returns an empty string.
	/// </summary>
	public static string TeamID
    {
        get
        {
			return "";
        }
    }

	/// <summary>
	/// Develop mode with VersionCode 4 gives "DataVer.txt"; every other case gives "DataVer" plus
	/// the code, e.g. code 3 gives "DataVer3.txt".
	/// </summary>
	public string vertion_txt{
		get{
			if(Config.ModeDevelop == DevelopMode.DM_Develop){
				if(Config.VersionCode == 4)
					return "DataVer.txt";
				return "DataVer"+Config.VersionCode + ".txt";
			}

			return "DataVer"+Config.VersionCode + ".txt";
		}
	}

    /// <summary>
    /// Returns the text of the matching error-code entry, or the input unchanged when the code is
    /// not in the table.
    /// </summary>
    public string ConvertError(string msg)
    {
        if (StaticDatar.G.m_errorCode_dic.ContainsKey(msg))
        {
            return StaticDatar.G.m_errorCode_dic.GetElement(msg).chinese;
        }
        else
        {
            return msg;
        }
    }

	/// <summary>
	/// Sort order for system-open entries: lv ascending, then gkid ascending, then id compared as
	/// text, so id 10 sorts before id 9 because "1" comes before "9".
	/// </summary>
	int comp(JDSystemOpen sysOpenl , JDSystemOpen sysOpenr){
		if(sysOpenl.lv > sysOpenr.lv)
			return 1;
		else if(sysOpenl.lv < sysOpenr.lv)
			return -1;
		else if(sysOpenl.gkid > sysOpenr.gkid)
			return 1;
		else if(sysOpenl.gkid < sysOpenr.gkid)
			return -1;
		else return string.Compare(sysOpenl.id.ToString(),sysOpenr.id.ToString());
	}

    /// <summary>
    /// Picks a player part and a team part at random and retries until the measured length is
    /// between 1 and NameLimit. Seeding from seed plus level plus elapsed time means one seed gives
    /// different names at different moments. Setting UnityEngine.Random.seed resets Unity's shared
    /// generator, so later Random calls elsewhere continue from this state.
    /// </summary>
    public string RobotRandomName(int seed)
    {
        int length = 0;
        string s = string.Empty;
        int limitNumber = Single<GameInfo>.Instance.NameLimit;
        UnityEngine.Random.seed = seed + GameInfo.UserInfo.Level + (int)Time.time;
        // The label shown here is used only to measure text; FontControl.Hide at the end must pair
        // with this Show.
        FontControl lb = FontControl.Show(string.Empty);
        while (length < 1 || length > limitNumber)
        {
            // The int Range excludes its upper bound, so indexes run 1..Count and match string
            // keys "1".."Count"; with 50 entries the pick is 1 to 50.
            int teamIndex = UnityEngine.Random.Range(1, StaticDatar.G.m_autoNameTeam_dic.Count + 1);
            int playerIndex = UnityEngine.Random.Range(1, StaticDatar.G.m_autoNamePlayer_dic.Count + 1);
            // The player part comes first and the team part second.
            s = StaticDatar.G.m_autoNamePlayer_dic.StringDic[playerIndex.ToString()] + StaticDatar.G.m_autoNameTeam_dic.StringDic[teamIndex.ToString()];
            lb.Templabel.text = s;
            // A limit above 100 is treated as a pixel width of the rendered label, not as a
            // character length.
            if (limitNumber > 100)
            {
                length = (int)lb.Templabel.printedSize.x;
            }
            else
            {
                length = Utility.GetLength(s);
            }
        }
        FontControl.Hide();
        return s;
    }

    /// <summary>
    /// Same retry loop as RobotRandomName, but it draws from DRandomer and leaves Unity's global
    /// seed untouched.
    /// </summary>
    public string DmRandomName()
    {
        int length = 0;
        string s = string.Empty;
        int limitNumber = Single<GameInfo>.Instance.NameLimit;
        FontControl lb = FontControl.Show(string.Empty);
        while (length < 1 || length > limitNumber)
        {
            int teamIndex = DRandomer.Single().Range(1, StaticDatar.G.m_autoNameTeam_dic.Count + 1);
            int playerIndex = DRandomer.Single().Range(1, StaticDatar.G.m_autoNamePlayer_dic.Count + 1);
            s = StaticDatar.G.m_autoNamePlayer_dic.StringDic[playerIndex.ToString()] + StaticDatar.G.m_autoNameTeam_dic.StringDic[teamIndex.ToString()];
            lb.Templabel.text = s;
            if (limitNumber > 100)
            {
                length = (int)lb.Templabel.printedSize.x;
            }
            else
            {
                length = Utility.GetLength(s);
            }
        }
        FontControl.Hide();
        return s;
    }

    /// <summary>
    /// Built on first access once static data is loaded: it sorts m_SystemOpen_list in place with
    /// comp, then groups entries by tabGroup, skipping empty groups. Each group keeps the sorted
    /// order. If no entry has a tabGroup, the dictionary stays empty and the build repeats on every
    /// access.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<JDSystemOpen>> RightGroupDic
    {
        get
        {
			if(mRightGroupDic.Count == 0 && StaticDatar.IsLoaded)
			{
				// The in-place sort also changes the order that PageRightDic and any other reader
				// of this list see.
				StaticDatar.GetSingle().m_SystemOpen_list.Sort(comp);
                foreach (JDSystemOpen data in StaticDatar.G.m_SystemOpen_list)
                {
                    if (string.IsNullOrEmpty(data.tabGroup)) continue;
                    if (!mRightGroupDic.ContainsKey(data.tabGroup))
                    {
                        mRightGroupDic[data.tabGroup] = new List<JDSystemOpen>();
                    }
                    mRightGroupDic[data.tabGroup].Add(data);
                }
			}
            return mRightGroupDic;
        }
    }

    /// <summary>
    /// Static cache keyed by uiName; for duplicate uiNames the first entry in list order is kept,
    /// and that order is the sorted one if RightGroupDic has already run.
    /// </summary>
    static Dictionary<string, JDSystemOpen> mRightDic = new Dictionary<string, JDSystemOpen>();
    public static Dictionary<string, JDSystemOpen> PageRightDic
    {
        get
        {
            // Rebuilt whenever it is empty and data is loaded, so clearing it in ResetInfo leads
            // to a fresh build on the next read.
            if (mRightDic.Count == 0 && StaticDatar.IsLoaded)
            {
                foreach (JDSystemOpen jd in StaticDatar.G.m_SystemOpen_list)
                {
                    if (!mRightDic.ContainsKey(jd.uiName))
                    {
                        mRightDic[jd.uiName] = jd;
                    }
                }
            }
            return mRightDic;
        }
    }

	public static Dictionary<string,UserData> UserInfoMap = new Dictionary<string, UserData>();
	public static bool InGame = false;
	/// <summary>
	/// Returns the config value as a string, or "600" when the key is absent.
	/// </summary>
	public static string RoomValidTime {
		get {
			if(StaticDatar.G.m_base_dic.ContainsKey("roomValidTime"))
				return 	StaticDatar.G.m_base_dic.GetElement("roomValidTime").val;
			return "600";
		}
	}

	/// <summary>
	/// No fallback here, unlike RoomValidTime.
	/// </summary>
	public static string ResetTime{
		get{
			return StaticDatar.G.m_base_dic.GetElement("timeReset").val;
		}
	}

	/// <summary>
	/// The player's own uid always counts as online. Any other player is online when t lies in (now
	/// - OnLineValidTime minutes, now], both ends converted by ConvertToTimestamp; with 5 minutes,
	/// a stamp 3 minutes old is online and a future stamp is not.
	/// </summary>
	public bool isOnLine(string uid , long t)
	{
		if(GameInfo.UID == (ObscuredString)uid)
		{
			return true;
		}
		int minute = int.Parse(StaticDatar.G.m_base_dic.GetElement("OnLineValidTime").val);
		// Both bounds go through the same conversion, so t must be in the units ConvertToTimestamp
		// produces.
		return t > ServerTime.Instance.ConvertToTimestamp (ServerTime.Now.AddMinutes(-minute)) && t <= ServerTime.Instance.ConvertToTimestamp (ServerTime.Now);
	}
    /// <summary>
    /// Whole days from the day start of UserInfo.time up to ServerTime.Now, rounded down; a start
    /// 3.6 days ago gives 3.
    /// </summary>
    public int LoginTimes
    {
        get{
            DateTime t = ServerTime.Instance.GetDayZeroPoint(GameInfo.UserInfo.time,false);
            int length = Mathf.FloorToInt((float)(ServerTime.Now - t).TotalDays);
            return length;
        }
    }

    /// <summary>
    /// Without a UID the callback fires at once with no request; otherwise it fires only after the
    /// response has been applied to UserInfo.
    /// </summary>
    public void SyncAttInfo(CallBack cb)
    {
        if (!string.IsNullOrEmpty(UID))
        {
	        NetworkArgument arg = new NetworkArgument();
	        arg.AddParam("$id", (string)Cookie);
            arg.AddParam("uid", (string)UID);
	        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_ATTR, arg, (uint msgId, object msg) =>
                {
                    AttrQueryMsg atmsg = msg as AttrQueryMsg;
                    // Only the first entry of the response data is applied.
                    UserDataMsg attmsg = atmsg.data[0];
                    UserInfo.SetInfo(attmsg);
                   
		            if(cb != null)
		            {
		                cb();
		            }
	            });
        }
        else
        {
            if (cb != null) cb();
        }
    }

	// 获取装备id列表
	public static List<int> get_elist(List<EquipData> equips){
		List<int> list = new List<int> ();
		for (int i = 0; i < equips.Count; i++) {
			EquipData d = equips [i];
			if (d != null && d.Data != null) {
				list.Add (d.Data.id);
			}
		}
		return list;
	}

    /// <summary>
    /// Loads the "DRJM" scene, clears the loading tip and switches to the "login" music.
    /// </summary>
    public static void LoadDengLu(bool showLoaingProcess, CallBack cb = null)
    {
        Single<SceneMgr>.Instance.LoadAsync("DRJM", cb, showLoaingProcess);
        Single<SceneMgr>.Instance.SetTip(string.Empty);
        SoundMgr.G.play_bgm("login", 1);
    }

    /// <summary>
    /// The scene choice uses the device clock (DateTime.Now), not ServerTime: hours 18–23 and 0–5
    /// load "CS_02_N". The music bands are 5–12 Day1, 13–18 Day2 and otherwise Night, so at 18:xx
    /// the night scene plays Day2 and at 5:xx it plays Day1.
    /// </summary>
    public static void LoadHall(bool showLoadingProcess, CallBack cb = null)
    {
        string levelName = string.Empty;
        if (System.DateTime.Now.Hour >= 18 || System.DateTime.Now.Hour < 6) {
            levelName = "CS_02_N";
        } else {
            levelName = "CS_02";
        }
        // Lobby data is cleared only when the chosen scene is not already loaded, so returning to
        // a loaded hall keeps its data.
        if (!Single<SceneMgr>.Instance.Loaded(levelName))
        {
            Single<LobbyState>.Instance.ClearData();
        }
        Single<SceneMgr>.Instance.LoadAsync(levelName, cb, showLoadingProcess);
        
        if (System.DateTime.Now.Hour >= 5 && System.DateTime.Now.Hour <= 12) {
            SoundMgr.G.play_bgm("Day1", 1);
        } else if(System.DateTime.Now.Hour > 12 && System.DateTime.Now.Hour <= 18) {
            SoundMgr.G.play_bgm("Day2", 1);
        } else {
            SoundMgr.G.play_bgm("Night", 1);
        }
        
        Single<SceneMgr>.Instance.SetTip(string.Empty);
    }

	/// <summary>
	/// Uses the same night hours as LoadHall; only the night variant sets a localized tip.
	/// </summary>
	public static void LoadClub(bool showLoadingProcess = true, CallBack cb = null)
    {
        if (System.DateTime.Now.Hour >= 18 || System.DateTime.Now.Hour < 6) {
            Single<SceneMgr>.Instance.LoadAsync("GongHui_N", cb, showLoadingProcess);
            Single<SceneMgr>.Instance.SetTip(Localization.Get(4531));
        } else {
            Single<SceneMgr>.Instance.LoadAsync("GongHui", cb, showLoadingProcess);
            Single<SceneMgr>.Instance.SetTip(string.Empty);
        }
    }

    /// <summary>
    /// ResetInfo runs first so per-session caches and singletons start empty. UserInfo is then
    /// updated from the check-in message, and its identity fields are copied into the statics that
    /// the requests read. Server time, risk state, guide, fight timer and local notifications are
    /// set up from the same message, and anti-cheat detection starts last with UserInfo.AP.
    /// </summary>
    public static void SetInfo(CheckinMsg checkinMsg)
    {
		ResetInfo ();

        if (UserInfo == null) UserInfo = new UserData();
        UserInfo.Update(checkinMsg);

		UID = UserInfo.UID;
		OID = UserInfo.OID;
		SID = UserInfo.SID;

		// createTime is an instance field, so it is written through the singleton from this static
		// method.
		Single<GameInfo>.Instance.createTime = UserInfo.time;

		Name = UserInfo.Name;

		Cookie = UserInfo.Cookie;

        // The power, online and record calculations in this class read ServerTime.Now, so their
        // results depend on this call having run.
        ServerTime.Instance.Init(checkinMsg.time);
        Single<RiskState>.Instance.Init(checkinMsg);
        Single<GuideCenter>.Instance.Init(checkinMsg.data.guide);
        Single<GuideCenter>.Instance.CheckPoint(string.Empty);
        FightServerTimer.Instance.Init(checkinMsg.time);
        HOSLocalNotificationTaskManager.Instance.GenNotificationAndSchedule();

        Single<ObscuredMgr>.Instance.StartDetection(UserInfo.AP);
    }

    /// <summary>
    /// Formats today's honor against the daily cap of the player's VIP row, e.g. "30/100".
    /// </summary>
    public string HonorInfo
    {
        get {
            return Single<ZhanChangState>.Instance.day_honor.ToString() + "/" + StaticDatar.G.m_vip_dic[UserInfo.Vip].dayHonor;
        }
    }

	/// <summary>
	/// Sends the expire request; OnClearRecordResponse either retries or archives today's record.
	/// </summary>
	public void ClearRecord()
	{
        Debug.Log("Try Clear Record >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
		NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", (string)Cookie);
		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_USER_EXPIRE , arg, OnClearRecordResponse);
	}

	/// <summary>
	/// A positive data value means "not yet": it is scaled by 0.001 and rounded up into a wait
	/// before ClearRecord is sent again (2500 gives 3), and this repeats until the server answers 0
	/// or less. Otherwise the cached transactions are applied and the finished record is archived.
	/// </summary>
	private void OnClearRecordResponse(uint id , object msg)
	{
        Debug.Log("Clear Record response>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>" );
		var intmsg = msg as IntMsg;
		if (intmsg.data > 0)
		{
			int delay = Mathf.CeilToInt(intmsg.data * 0.001f);
			Single<TimerMgr>.Instance.GlobalWait(delay, ClearRecord);
			return; 
		}
		
        SyncUserDataAndGetResult(intmsg.cache,false,false,true);

        // The archived record is labeled with the day index of one day before ServerTime.Now.
        var lastrecordTim = ServerTime.Now.AddDays(-1);

        int recordDayIndex = Single<ServerTime>.Instance.GetDayIndex(lastrecordTim);
        UserInfo.record.time = recordDayIndex;

        // historyRecords must already exist here, since Add is called on it directly.
        historyRecords.Add(UserInfo.record);
        UserInfo.record = new UserDataRecord();
		// Nulling the aggregates makes GetHistoryVal and GetWeekVal rebuild them, and forces
		// InitClipRecord to rebuild even for an unchanged range.
		historyRecord = null;
        weekRecord = null;
		clipRecord = null;
		Single<DynamicData>.Instance.dirty = true;

        Debug.Log("Clear Record Suc>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>recordDayIndex:" + recordDayIndex + ">>>>>:"+ lastrecordTim.ToLongTimeString());
        Single<UIHandler>.Instance.GetCurrentPageInfo().view.RefreshView();
        // The input block is lifted only on this success path; on the retry path it is left as it
        // was.
        Blocker.Instance.Block = false;
	}

    /// <summary>
    /// Releases session-scoped singletons and clears the static caches and aggregates.
    /// UserInfo.record is left null, so GetRecordVal and the Get*Val methods need it set again
    /// before use.
    /// </summary>
    public static void ResetInfo()
    {
        Single<FriendData>.Instance.Release();
        Single<FunctionSwitcher>.Instance.Release();
        Single<MailPageData>.Instance.Release();
        UserInfoMap.Clear();
        Single<UnionInfo>.Instance.Clear();
        Single<GameInfo>.Instance.medias.Clear();
        Single<AchievementData>.Instance.Releae();
		historyRecord = null;
        weekRecord = null;
		clipRecord = null;

		Single<GuideCenter>.Instance.ResetGuide();
        Single<FightState>.Instance.ResetState();
		InGame = false;

        UserInfo.record = null;
        Single<ChatMsgData>.Instance.Clear();
		// The getter first builds the dictionary if it is empty and data is loaded, and Clear then
		// empties it either way.
		PageRightDic.Clear();
        ShopController.Release();
        Single<DynamicData>.Instance.Reset();
        Single<MarketData>.Instance.Release();
        Single<CarnivalData>.Instance.Release();
    }

	/// <summary>
	/// At or above the level's friendMax it shows a popup and returns without any request. On
	/// response the id is recorded as applied-to and the callback runs.
	/// </summary>
	public void AddFriend(string _id , CallBack cb = null)
    {
		if(Single<FriendData>.Instance.FriendList.Count >= StaticDatar. G.m_level_dic[UserInfo.Level].friendMax)
        {
			Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("FriendMaxLimit")); 
			return;
        }
        NetworkArgument arg = new NetworkArgument();
		arg.AddParam("$id", (string)Cookie);
        arg.AddParam("fid", _id);

		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_APLLY_BY_ID, arg, (uint msgId, object msg) =>
        {
            Single<UIHandler>.Instance.ShowPopView(4317);
            Single<FriendData>.Instance.HasApplyList.Add(_id);
            if(cb != null)
            {
                cb();
            }
        });
    }

	/// <summary>
	/// The request is sent only when the dialog returns "confirm"; on cancel nothing happens and cb
	/// is not called. After a successful response the friend is removed locally, cb runs, and then
	/// the previous page is shown.
	/// </summary>
	public void RemoveFriend(string _id, CallBack cb)
	{
		// 删除好友，需要2级确认框
		Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get(4932), 
			(string m) => {
			if (m.Equals("confirm")) {
				NetworkArgument arg = new NetworkArgument();
				arg.AddParam("$id", (string)Cookie);
				arg.AddParam("fid", _id);

				NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_FRIEND_DEL, arg, (uint msgId, object msg) =>
					{
						Single<UIHandler>.Instance.ShowPopView(4439);
						Single<FriendData>.Instance.RemoveFrined(_id);
						if (cb != null)
							cb ();
						Single<UIHandler>.Instance.ShowLastPage();
					});
			}
		});

	}

    /// <summary>
    /// Resource ids read UserInfo.GetInfoCount; item ids read the item dictionary by the id as a
    /// string, giving 0 when absent; every other type returns 0.
    /// </summary>
    public static long GetCount(int id, string uid = "")
    {
        ItemModelType type = GetItemModelType(id);
        switch (type)
        {
            case ItemModelType.Resource:
                return UserInfo.GetInfoCount(id);
            case ItemModelType.Item:
                if (UserInfo.item.ContainsKey(id.ToString()))
                {
                    return UserInfo.item[id.ToString()];
                }
                else
                {
                    return 0;
                }
            case ItemModelType.Equip:
                return 0;
            default:
                return 0;
        }
    }

    public static bool IsItemGroup(int id)
    {
        return StaticDatar.G.m_itemGroup_dic.ContainsKey(id);
    }

    public static bool IsItemGroupInfo(int id)
    {
        return StaticDatar.G.m_itemGroupInfo_dic.ContainsKey(id);
    }

    public static bool IsGiftpack(int id)
    {
        return StaticDatar.G.m_itemBox_dic.ContainsKey(id);
    }

    public static bool IsHeroTitle(int id)
    {
        return StaticDatar.G.m_NTitle_dic.ContainsKey(id);
    }

    public static bool IsGem(int id)
    {
        return StaticDatar.G.m_gem_dic.ContainsKey(id);
    }

    /// <summary>
    /// Tables are checked in the order item, equip, rune, title. Within the item table, type 0
    /// means Resource and any other type means Item. An id found in none of them falls back to
    /// Resource, so GetCount treats it as a resource.
    /// </summary>
    public static ItemModelType GetItemModelType(int id)
    {
        if (StaticDatar.G.m_item_dic.ContainsKey(id))
        {
            var jdItem = StaticDatar.G.m_item_dic[id];
            if (jdItem.type == 0)
            {
                return ItemModelType.Resource;
            }
            else
            {
                return ItemModelType.Item;
            }
        }
        else if (StaticDatar.G.m_equipList_dic.ContainsKey(id))
        {
            return ItemModelType.Equip;
        }
        else if (StaticDatar.G.m_runeList_dic.ContainsKey(id))
        {
            return ItemModelType.Rune;
        }
        else if (StaticDatar.G.m_NTitle_dic.ContainsKey(id))
        {
            return ItemModelType.Title;
        }
        return ItemModelType.Resource;
    }
    /// <summary>
    /// Only ids in the item table can be Giftpack or Gem, and the giftpack check wins when an id is
    /// in both tables.
    /// </summary>
    public static ItemType GetItemType(int id)
    {
        if (StaticDatar.G.m_item_dic.ContainsKey(id))
        {
            if (IsGiftpack(id))
            {
                return ItemType.Giftpack;
            }
            else if (IsGem(id))
            {
                return ItemType.Gem;
            }
            return ItemType.None;
        }
        else
        {
            return ItemType.None;
        }
    }

    /// <summary>
    /// Per-level limit from the level table, or 100 when the player's level has no row; EquipMax,
    /// PowerMax and EnergyMax follow the same rule.
    /// </summary>
    public static int ItemMax
    {
        get
        {
            if (StaticDatar.G.m_level_dic.ContainsKey(UserInfo.Level))
            {
                return StaticDatar.G.m_level_dic[UserInfo.Level].itemMax;
            }
            else
            {
                return 100;
            }
        }
    }

    public static int EquipMax
    {
        get
        {
            if (StaticDatar.G.m_level_dic.ContainsKey(UserInfo.Level))
            {
                return StaticDatar.G.m_level_dic[UserInfo.Level].equipMax;
            }
            else
            {
                return 100;
            }           
        }
    }
    
    public static int RuneMax
    {
        get
        {
            if (StaticDatar.G.m_level_dic.ContainsKey(UserInfo.Level))
            {
                return StaticDatar.G.m_level_dic[UserInfo.Level].equipMax;
            }
            else
            {
                return 100;
            }           
        }
    }

    public static int PowerMax
    {
        get
        {
            if (StaticDatar.G.m_level_dic.ContainsKey(UserInfo.Level))
            {
                return StaticDatar.G.m_level_dic[UserInfo.Level].powerMax;
            }
            else
            {
                return 100;
            }
        }
    }

    public static int EnergyMax
    {
        get
        {
            if (StaticDatar.G.m_level_dic.ContainsKey(UserInfo.Level))
            {
                return StaticDatar.G.m_level_dic[UserInfo.Level].energyMax;
            }
            else
            {
                return 100;
            }
        }
    }

    /// <summary>
    /// -1 marks "not computed". A positive result is cached for the rest of the session; ResetInfo
    /// does not clear it. If "powerDot" is absent, -1 is returned.
    /// </summary>
    static float mPowerRestoreSpeed = -1;
    public static float PowerRestoreSpeed
    {
        get
        {
            if(mPowerRestoreSpeed > 0) return mPowerRestoreSpeed;
            if(StaticDatar.G.m_base_dic.ContainsKey("powerDot"))
            {
                // The value has the form "minutes&amount". Anything that does not split into
                // exactly two parts keeps the defaults of 5 minutes and 1, and a part that fails
                // to parse becomes 0 because TryParse sets its out value.
                string[] curSpeedStr = StaticDatar.G.m_base_dic["powerDot"].val.Split('&');
                int minutes = 5;
                float speed = 1;
                if(curSpeedStr.Length == 2)
                {
                    int.TryParse(curSpeedStr[0], out minutes);    
                    float.TryParse(curSpeedStr[1], out speed);
                }
                // The rate is per second: "6&1" gives 1 / 360 ≈ 0.00278 and the defaults give 1 /
                // 300. minutes * 60 is int arithmetic before the float division.
                mPowerRestoreSpeed = speed / (minutes * 60);
            }
            return mPowerRestoreSpeed;
        }
    }

    //聊天系统显示开启等级
    public int LimitChatlv
    {
        get {
            return int.Parse(StaticDatar.G.m_base_dic.GetElement("chatLimitlv").val);
        }
    }

    /// <summary>
    /// 回复一格活力所需时间（秒）
    /// </summary>
    public int PowerRestoreTime
    {
        get
        {
            if(powerRestoreTime == 0)
            {
                if(StaticDatar.G.m_base_dic.ContainsKey("powerDot"))
                {
                    string[] curSpeedStr = StaticDatar.G.m_base_dic["powerDot"].val.Split('&');
                    int minutes = 5;
                    float speed = 1;
                    if(curSpeedStr.Length == 2)
                    {
                        int.TryParse(curSpeedStr[0], out minutes);    
                        float.TryParse(curSpeedStr[1], out speed);
                    }
                    // This is the inverse of PowerRestoreSpeed, rounded down: "6&1" gives 360
                    // seconds per point.
                    powerRestoreTime = Mathf.FloorToInt(minutes * 60 / speed);
                }	
            }
            return powerRestoreTime;
        }
    }

    private int powerRestoreTime = 0;

    /// <summary>
    /// Recomputed on every read from the stored value and timestamp, so it grows as ServerTime
    /// advances without any server sync.
    /// </summary>
    public static int Power
    {
        get
        {
            return GetValue(UserInfo.PowerResource, ServerTime.Now, PowerMax, PowerRestoreSpeed);
        }
    }

    private static float mEnergyRestoreSpeed = -1;
    /// <summary>
    /// Same parsing and caching as PowerRestoreSpeed, applied to the "energyDot" key.
    /// </summary>
    public static float EnergyRestoreSpeed
    {
        get
        {
            if(mEnergyRestoreSpeed > 0) return mEnergyRestoreSpeed;
            if(StaticDatar.G.m_base_dic.ContainsKey("energyDot"))
            {
                string[] curSpeedStr = StaticDatar.G.m_base_dic["energyDot"].val.Split('&');
                int minutes = 5;
                float speed = 1;
                if(curSpeedStr.Length == 2)
                {
                    int.TryParse(curSpeedStr[0], out minutes);    
                    float.TryParse(curSpeedStr[1], out speed);
                }
                mEnergyRestoreSpeed = speed / (minutes * 60);
            }
            return mEnergyRestoreSpeed;
        }
    }

    /// <summary>
    /// A stored value at or above the maximum is returned as is, even above the cap. A timestamp
    /// later than dtNow returns maxValue. Otherwise the points restored are floor(elapsed seconds ×
    /// rate), added to the stored value and capped: value 40, max 100, rate 1/360 and 1000 s give
    /// floor(2.78) + 40 = 42.
    /// </summary>
    public static int GetValue(RestorableResource resource, System.DateTime dtNow, int maxValue, float recoverPerSecond)
    {
        if(resource.Value >= maxValue)
            return resource.Value;
        DateTime dtLastUseTime = Single<ServerTime>.Instance.ConvertFromTimestamp(resource.ValueTime);
        float seconds = (float)(dtNow - dtLastUseTime).TotalSeconds;
        if (seconds < 0)
        {
            return maxValue;
        }
        int restoredPower = Mathf.FloorToInt(seconds * recoverPerSecond) + resource.Value;
        return restoredPower > maxValue ? maxValue : restoredPower;
    }

    /// <summary>
    /// The backup copy is taken before the null check, so it happens even when there is nothing to
    /// apply. UserInfo.Update fills the new list with reward models. Some ids are then always
    /// removed, two more when filterGoldExp is set, and the list returned is the same instance
    /// stored in transactions.modelList.
    /// </summary>
    public static List<object> SyncUserDataAndGetResult(Transactions transactions, bool filterGoldExp = false, bool backup = false, bool showAchieve = true)
    {
        if (backup)
        {
            GameInfo.UserInfoBackuped.CopyFrom(GameInfo.UserInfo);
        }
        List<object> rewards = new List<object>();
        if(transactions == null)
        {
            return rewards;
        }
        // Storing the list on transactions is what lets ShowResult later read this filtered list.
        transactions.modelList = rewards;

        GameInfo.UserInfo.Update(transactions, transactions.modelList, true);

        transactions.modelList.RemoveAll((model) =>
        {      
            //屏蔽VIP
            if (model is ItemModel)
            {
                return (model as ItemModel).ID == 1000001 || (model as ItemModel).ID == 1000002 || (model as ItemModel).ID == 10017;
            }
            return false;
        });
        if (filterGoldExp)
        {
            transactions.modelList.RemoveAll((model) =>
            {
                if (model is ItemModel)
                {
                    return (model as ItemModel).ID == 10002 || (model as ItemModel).ID == 10003 ;
                }
                return false;
            });
        }

        if (showAchieve && transactions.achieve != null)
        {
            Single<AchievementData>.Instance.CheckGetNewAchieve(true);
        }
        // Every entry is cast to ItemModel, so all entries are expected to be ItemModels. Only the
        // first entry with this id has its count rounded down to a multiple of 30 (95 becomes 90),
        // because of the break.
        foreach (object reward in transactions.modelList)
        {
            ItemModel model = reward as ItemModel;
            if (model.ID == 10004)
            {
                model.Count = model.Count - model.Count % 30;
                model.CountMsg = model.Count.ToString();
                break;
            }
        }
        return transactions.modelList;
    }

    // 获取离线PVP挑战信息
    public string OfflinePvpInfo
    {
        get {
            int maxTime = OfflinePvpController.Instance.MaxChallengeTime;
            int time = OfflinePvpController.Instance.CurChallengeTime;
            return string.Format("{0}/ {1}",time,maxTime);
        }
    }

	/// <summary>
	/// Reads transactions.modelList as SyncUserDataAndGetResult left it, so that method must run
	/// first. A null argument only shows a popup. With showDialog set, the page is opened only when
	/// there are items; otherwise each item becomes one popup line.
	/// </summary>
	public static void ShowResult(Transactions transactions, bool showDialog = true, string pageArg = "")
	{
        if (transactions == null)
        {
            Single<UIHandler>.Instance.ShowPopView(4586);
            return;
        }
		List<ItemModel> items = new List<ItemModel>();
		for (int i = 0; i < transactions.modelList.Count; i++) {
			ItemModel model = transactions.modelList [i] as ItemModel;
			items.Add(model);
		}
		
		if (showDialog)
		{
            if(items.Count > 0)
			    Single<UIHandler>.Instance.ShowPage("GetPage" + pageArg, (GameObject go) =>
                {
                    go.GetComponent<GetPage>().SetInfo(items);
                });
		}
		else
		{
			foreach (ItemModel model in items)
			{
                Single<UIHandler>.Instance.AddPopViewChain(string.Format(
                    "{0}   {1}{2}", Utility.YellowColor(Localization.Get("Recieved")), model.Name, Utility.QualityColorFonts("x" + model.Count.ToString(), model.Quality)));
			}
		}
        if (transactions.achieve != null)
        {
            Single<AchievementData>.Instance.CheckGetNewAchieve(true);
        }
	}

    /// <summary>
    /// Applies the transactions, then shows them, and returns the same reward list that ShowResult
    /// displayed.
    /// </summary>
    public static List<object> SyncUserDataAndShow(Transactions transactions, bool showDialog = true, string pageArg = "")
	{
        List<object> rewards = SyncUserDataAndGetResult(transactions);
		ShowResult(transactions, showDialog, pageArg);
        return rewards;
	}

    public static bool CheckResource(CostResourceType resourceId, int count)
    {
        return CheckResource((int)resourceId, count);
    }

    // 获取消费类型的名称
    public static string GetResourceName(int id)
    {
        switch (id)
        {
            case (int)CostResourceType.Diamond:
                return Localization.Get(4164);
            case (int)CostResourceType.Gold:
                return Localization.Get(4165);
            case (int)CostResourceType.Energy:
                return Localization.Get(4166);
            default:
                return string.Empty;
        }
    }
    // 钻石不足提示框
    public static bool CheckCostDiamond(string key, string msg)
    {
        Single<UIHandler>.Instance.ShowControl(string.Empty);
        return true;
    }
    
    public bool isCostDiamond(int id)
    {
        return id == (int)CostResourceType.Diamond;
    }
    /// <summary>
    /// Energy is checked against the derived Power value, while every other id uses GetCount. On a
    /// shortfall a dialog or popup matching the resource is shown, and a confirm on it opens the
    /// buy or charge page. The dialogs are side effects only: the return value is just whether the
    /// count was enough.
    /// </summary>
    public static bool CheckResource(int resource, int count)
    {
        bool result = false;
        if (resource == (int)CostResourceType.Energy)
        {
            result = Power >= count;
        }
        else
        {
            result = GetCount(resource) >= count;
        }
        
        if(!result)
        { 
            switch (resource)
            {
                case (int)CostResourceType.Diamond:

                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_RechargeCancel, string.Empty,
                        Localization.Get("BuyDiamondHint"),
                        (string msg) =>
                        {
                            switch (msg)
                            {
                                case "confirm":
                                    Single<UIHandler>.Instance.ShowPage("ChargePage");
                                    break;
                            }
                        });
                    break;
                case (int)CostResourceType.Gold:
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_BuyCancel, string.Empty,
                        string.Format(Localization.Get("BuyResourceHint"), InventoryController.GetQualityName(resource,-1)),
                        (string msg) =>
                        {
                            switch (msg)
                            {
                                case "confirm":
                                    Single<UIHandler>.Instance.ShowPage("BuyGoldPage");
                                    break;
                            }
                        });
                    break;
                case (int)CostResourceType.Energy:
                        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_BuyCancel, string.Empty,
                                string.Format(Localization.Get("BuyResourceHint"), InventoryController.GetQualityName(resource, -1)),
                                (string msg) =>
                                {
                                    switch (msg)
                                    {
                                        case "confirm":
                                            Single<UIHandler>.Instance.ShowPage("BuyEnergyPage");
                                            break;
                                    }
                                });
                    break;
                case (int)CostResourceType.VIP:
                    {
                        // At the top VIP level an info dialog is shown and false is returned at
                        // once.
                        if (VipHelper.ReachTopVipLevel)
                        {
                            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("datacountzero"));
                            return false;
                        }        
                        else if (GameInfo.GetCount(resource) >= StaticDatar.G.m_vip_list.Count - 1)
                        {
                            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_RechargeCancel, string.Empty, Localization.Get(4868), null, string.Empty);
                        }
                        else
                        {
                            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_RechargeCancel, string.Empty,
                                Localization.Get(4222, Utility.OrangeColor("VIP" + count)   ),
                                (string msg) =>
                                {
                                    switch (msg)
                                    {
                                        case "confirm":
                                            Single<UIHandler>.Instance.ShowPage("ChargePage");
                                            break;
                                    }
                                });
                        }
                    }
                    break;
                // This id shows a confirm-only dialog with the required count in red; its callback
                // does nothing.
                case 1000001:
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty,Localization.Get(4321, Utility.RedColor(count.ToString())),
                        (string msg) =>
                        {
                          
                        });
                    break;
                default:
                    Single<UIHandler>.Instance.AddPopViewChain(string.Format(Localization.Get("CommonInsurfficientHint"), InventoryController.GetQualityName(resource, InventoryController.GetQuality(resource)) ));
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Same comparison as CheckResource for non-energy ids, but with no dialog.
    /// </summary>
    public static bool CheckCount(int itemId, int count)
    {
        bool ok = GetCount(itemId) >= count;
        return ok;
    }

    /// <summary>
    /// Unlike CheckResource, Energy here is read through GetCount, not Power.
    /// </summary>
    public static bool CheckResourceWithoutDialog(CostResourceType resource, int count)
    {
        return GetCount((int)resource) >= count;
    }


    /// <summary>
    /// Splits arg on '|' and colors the first four parts purple, green, blue and orange; any
    /// further parts stay plain. "A|B" fills {0} with purple A and {1} with green B. An empty arg
    /// returns format with its placeholders untouched, and string.Format throws if format uses more
    /// placeholders than parts.
    /// </summary>
    public string FormatMsg(string format, string arg)
    {
        if (!string.IsNullOrEmpty(arg))
        {
            string[] param = arg.Split('|');

            if(param.Length > 0)
                param[0] = Utility.PurpleColor(param[0]);
            if(param.Length > 1)
                param[1] = Utility.GreenColor(param[1]);
            if(param.Length > 2)
                param[2] = Utility.BlueColor(param[2]);
            if (param.Length > 3)
                param[3] = Utility.OrangeColor(param[3]);
            return string.Format(format, param);
        }
        else
        {
            return format;
        }
    }

    /// <summary>
    /// Same splitting as FormatMsg, but only the first part is colored.
    /// </summary>
    public string FormatMsgInfo(string format, string arg)
    {
        if (!string.IsNullOrEmpty(arg))
        {
            string[] param = arg.Split('|');
            if (param.Length > 0)
                param[0] = Utility.YellowColor(param[0]);
            return string.Format(format, param);
        }
        else
        {
            return format;
        }
    }

    // 取得职业个数对应的名称
    public string GetCareerByID(int zhiye)
    {
        return StaticDatar.G.m_NClass_dic.GetElement(zhiye).name;
    }

    /// <summary>
    /// 得到怪物血值
    /// </summary>
    /// <param name="id">怪物ID</param>
    /// <param name="add_lv">等级修订</param>
    /// <returns>怪物血值</returns>
    public int GetMonsterHP(int id, int add_lv = 0)
    {
        JDMonster monster = StaticDatar.G.m_Monster_dic[id];
        return Mathf.CeilToInt((monster.initAttr[0].initValue + monster.initAttr[0].grow * (monster.level + add_lv)) * 30f);
    }

    public Color FontBlueColor
    {
        // Components given on the 0–255 scale are divided by 255 into Unity's 0–1 range, giving
        // alpha 1.
        get { return new Color(101, 182, 203, 255) / 255; }
    }

    public static ItemModel GetItemModeById(int id,int count = -1)
    {
        ItemModelType type = GetItemModelType(id);
        // The model is tied to the current UID, with the count defaulting to -1.
        ItemModel item = new ItemModel(id, (string)UID, -1, count);
        return item;
    }

    /// <summary>
    /// Rebuilds historyRecord as the sum of archived records whose day index lies in [today − days,
    /// today). With days 6 and today 100, that covers 94..99. The first archived record stamped
    /// today is removed first, so today is counted only through UserInfo.record.
    /// </summary>
    public void InitHistoryRecord(int days)
    {
        if (historyRecord == null)
        {
            historyRecord = new UserDataRecord();
        }
        if (historyRecords == null || historyRecords.Count == 0)
        {
            historyRecord.Clear();
        }
        else
        {
            historyRecord.Clear();
            DateTime dtNow = ServerTime.Now;
            DateTime dtStart = dtNow.AddDays(-days);
            int startIndex = Single<ServerTime>.Instance.GetDayIndex(dtStart);
            int todayIndex = Single<ServerTime>.Instance.GetDayIndex(dtNow);

            foreach (var record in historyRecords)
            {
                if (record.time == todayIndex)
                {
                    historyRecords.Remove(record);
                    break;
                }
            }
            foreach (var record in historyRecords)
            {
                if (record.time < startIndex || record.time >= todayIndex)
                {
                    continue;
                }
                historyRecord.AddRecord(record);
            }
        }
    }


    /// <summary>
    /// Keeps the result for one (start, end) pair: the same range with an existing clipRecord
    /// returns at once. todayIndex is not part of this check. The range [sdayIndex, edayIndex) is
    /// half-open, so the end day is excluded.
    /// </summary>
    public void InitClipRecord(int sdayIndex, int edayIndex, int todayIndex)
    {
        if (curSDayIndex == sdayIndex && curEDayIndex == edayIndex && clipRecord != null)
        {
            return;
        }
        curSDayIndex = sdayIndex;
        curEDayIndex = edayIndex;
        if (clipRecord == null)
        {
            clipRecord = new UserDataRecord();
        }
        if (historyRecords == null || historyRecords.Count == 0)
        {
            clipRecord.Clear();
        }
        else
        {
            clipRecord.Clear();
            foreach (var record in historyRecords)
            {
                if (record.time == todayIndex)
                {
                    historyRecords.Remove(record);
                    break;
                }
            }
            foreach (var record in historyRecords)
            {
                if (record.time < sdayIndex || record.time >= edayIndex )
                {
                    continue;
                }
                clipRecord.AddRecord(record);
            }
        }
    }

    /// <summary>
    /// Same window logic as InitHistoryRecord, stored in weekRecord; GetWeekVal decides how many
    /// days it covers.
    /// </summary>
    public void InitWeekRecord(int days)
    {
		Debug.Log("InitWeekRecord");
        if (weekRecord == null)
        {
			weekRecord = new UserDataRecord();
        }
        if (historyRecords == null || historyRecords.Count == 0)
        {
			weekRecord.Clear();
        }
        else
        {
			weekRecord.Clear();
            DateTime dtNow = ServerTime.Now;
            DateTime dtStart = dtNow.AddDays(-days);
            int startIndex = Single<ServerTime>.Instance.GetDayIndex(dtStart);
            int todayIndex = Single<ServerTime>.Instance.GetDayIndex(dtNow);

            foreach (var record in historyRecords)
            {
                if (record.time == todayIndex)
                {
                    historyRecords.Remove(record);
                    break;
                }
            }
            foreach (var record in historyRecords)
            {
                if (record.time < startIndex || record.time >= todayIndex)
                {
                    continue;
                }

				weekRecord.AddRecord(record);
            }
        }
    }

    /// <summary>
    /// For "achieve.N" it parses N, looks up that achievement type and returns its id; "achieve.12"
    /// reads entry 12. Any other prefix gives 0, and a non-numeric N throws FormatException.
    /// </summary>
    public int GetAchieveType(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return 0;
        }
        string[] sublabels = key.Split('.');
        if (sublabels[0].Equals("achieve"))
        {
            int achieveType = int.Parse(key.Replace("achieve.", string.Empty));

            JDachieveType cjd = StaticDatar.G.m_achieveType_dic.GetElement(achieveType);
            return cjd.id;
        }
        return 0;
    }

    /// <summary>
    /// For record and history keys with atype &gt; 0, "_atype" is appended before the prefix is
    /// stripped, so "record.kill" with atype 2 looks up "kill_2". A missing entry falls back to
    /// "default_key". Achieve keys ignore atype, and unknown prefixes return empty.
    /// </summary>
    public string GetUnitName(string key,int atype)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        string[] sublabels = key.Split('.');
        if(!sublabels[0].Equals("achieve") && atype > 0)
        {
            key = key +"_"+atype;
        }
        if (sublabels[0].Equals("record"))
        {
            string recordName = key.Replace("record.", string.Empty);
            if (StaticDatar.G.m_record_dic.ContainsKey(recordName))
            {
                return StaticDatar.G.m_record_dic[recordName].unitName;
            }
            else
            {
                return StaticDatar.G.m_record_dic["default_key"].unitName;
            }
        }
        else if (sublabels[0].Equals("achieve"))
        {
            int achieveType = int.Parse(key.Replace("achieve.", string.Empty));

            JDachieveType cjd = StaticDatar.G.m_achieveType_dic.GetElement(achieveType);
            return cjd.unitName;
        }
        else if (sublabels[0].Equals("history"))
        {
            string recordName = key.Replace("history.", string.Empty);
            if (StaticDatar.G.m_record_dic.ContainsKey(recordName))
            {
                return StaticDatar.G.m_record_dic[recordName].unitName;
            }
            else
            {
                return StaticDatar.G.m_record_dic["default_key"].unitName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Same key rules as GetUnitName, returning the entry's name instead of its unit.
    /// </summary>
    public string GetName(string key,int atype)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        string[] sublabels = key.Split('.');
        if (!sublabels[0].Equals("achieve") && atype > 0)
        {
            key = key + "_" + atype;
        }
        if (sublabels[0].Equals("record"))
        {
            string recordName = key.Replace("record.", string.Empty);
            if (StaticDatar.G.m_record_dic.ContainsKey(recordName))
            {
                return StaticDatar.G.m_record_dic[recordName].name;
            }
            else
            {
                return StaticDatar.G.m_record_dic["default_key"].name;
            }
        }
        else if (sublabels[0].Equals("achieve"))
        {
            int achieveType = int.Parse(key.Replace("achieve.", string.Empty));
            JDachieveType cjd = StaticDatar.G.m_achieveType_dic.GetElement(achieveType);
            return cjd.name;
        }
        else if(sublabels[0].Equals("history"))
        {
            string recordName = key.Replace("history.", string.Empty);
            if (StaticDatar.G.m_record_dic.ContainsKey(recordName))
            {
                return StaticDatar.G.m_record_dic[recordName].name;
            }
            else
            {
                return StaticDatar.G.m_record_dic["default_key"].name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// "record." reads today's live value and ignores the times. "achieve." passes tar, cast to
    /// int, as the single target. "history." sums or counts over the span from sTime to eTime. Any
    /// other prefix gives 0.
    /// </summary>
    public long GetVal(string key, long sTime, long eTime, float tar)
    {
        if (string.IsNullOrEmpty(key))
        {
            return 0;
        }
        string[] sublabels = key.Split('.');
        if (sublabels[0].Equals("record"))
        {
            return GetRecordVal(key.Replace("record.", string.Empty));
        }
        else if (sublabels[0].Equals("achieve"))
        {
            int achieveType = (int)tar;
            return GetAchieveVal(key.Replace("achieve.", string.Empty), achieveType);
        }
        else if (sublabels[0].Equals("history"))
        {
            return GetClipVal(key.Replace("history.", string.Empty), sTime, eTime, tar);
        }
        return 0;
    }

    //关闭战斗技能特效
    public bool CloseSkillFight
    {
        get {
            // True only when the config value is exactly "1".
            return StaticDatar.G.m_base_dic.GetElement("CloseSkillFight").val == "1"; 
        }
    }

    public long GetAchieveVal(string key)
    {
        int achieveType = int.Parse(key);
        return Single<AchievementData>.Instance.GetNumByAchieveType(achieveType);
    }

    public long GetAchieveVal(string key,int tar)
    {
        int achieveType = int.Parse(key);
        return Single<AchievementData>.Instance.GetNumByAchieveType(achieveType, new List<int>() { tar});
    }

    public int GetRecordVal(string key)
    {
        return UserInfo.record.GetVal(key);
    }

    /// <summary>
    /// Adds to an existing key or creates it, and returns the new value: add 3 to a missing key
    /// gives 3, then add 2 gives 5.
    /// </summary>
    public int AddRecordVal(string key,int add_val)
    {
        return UserInfo.record.ContainsKey(key) ? (UserInfo.record[key] += add_val) : UserInfo.record[key] = add_val;
    }



    /// <summary>
    /// A positive tar switches from summing values to counting the days whose value reaches tar.
    /// </summary>
    public int GetClipVal(string key,DateTime sTime,DateTime eTime,float tar)
    {
        DateTime dtNow = ServerTime.Now;
        int startIndex = Single<ServerTime>.Instance.GetDayIndex(sTime);
        int endIndex = Single<ServerTime>.Instance.GetDayIndex(eTime);
        int todayIndex = Single<ServerTime>.Instance.GetDayIndex(dtNow);

        if (tar > 0)
        {
            return GetClipDays(key, startIndex, endIndex, todayIndex, tar);
        }
        return GetClipVal(key,startIndex,endIndex,todayIndex);
    }
    /// <summary>
    /// Sums the cached clip of archived days and adds today's live value only when today falls
    /// inside [sdayIndex, edayIndex).
    /// </summary>
    public int GetClipVal(string key,int sdayIndex, int edayIndex , int todayIndex)
    {
        InitClipRecord(sdayIndex, edayIndex, todayIndex);
        if (todayIndex >= sdayIndex && todayIndex < edayIndex)
        {
            return GetRecordVal(key) + clipRecord.GetVal(key);
        }
        return clipRecord.GetVal(key);
    }
    /// <summary>
    /// Both long stamps are converted with ServerTime.FromMillSecond before the day indexes are
    /// taken.
    /// </summary>
    public int GetClipVal(string key, long sTime, long eTime, float tar)
    {
        return GetClipVal(key,Single<ServerTime>.Instance.FromMillSecond(sTime), Single<ServerTime>.Instance.FromMillSecond(eTime),tar);
    }
    /// <summary>
    /// Built on first use with 6 days, so the result is today's live value plus the six archived
    /// days before it. The cache stays until ResetInfo or a record clear nulls it.
    /// </summary>
    public int GetHistoryVal(string key)
    {
		if(historyRecord == null)
			InitHistoryRecord(6);
        return GetRecordVal(key) + historyRecord.GetVal(key);
    }

    public int GetWeekVal(string key)
    {

		// One less than the week-day index of today; if today's index is 3, the two archived days
		// before today are included. Because of the cache, the length from the first call stays in
		// use until weekRecord is nulled.
		int length = Single<ServerTime>.Instance.WeekDayToIndex(Single<ServerTime>.Instance.GetDayOfWeek(ServerTime.Now)) - 1;

		if (weekRecord == null)
			InitWeekRecord(length);
		return GetRecordVal(key) + weekRecord.GetVal(key);
    }

	private static UserDataRecord historyRecord = null;
	private static UserDataRecord weekRecord = null;

    /// <summary>
    /// Counts the archived days in [sdayIndex, edayIndex) whose value reaches tar_val, plus today
    /// when it is in range and its live value reaches it. With tar 5, archived 3, 6 and 7, and
    /// today 5, the count is 3. This does not use clipRecord, but it still drops the archived entry
    /// stamped today.
    /// </summary>
    public int GetClipDays(string key, int sdayIndex, int edayIndex, int todayIndex, float tar_val)
    {
        int valDayCount = 0;
        foreach (var record in historyRecords)
        {
            if (record.time == todayIndex)
            {
                historyRecords.Remove(record);
                break;
            }
        }
        foreach (var record in historyRecords)
        {
            if (record.time < sdayIndex || record.time >= edayIndex)
            {
                continue;
            }
            if (record.GetVal(key) >= tar_val)
            {
                valDayCount += 1;
            }
        }
        if (todayIndex >= sdayIndex && todayIndex < edayIndex && GameInfo.UserInfo.record.GetVal(key) >= tar_val)
        {
            valDayCount += 1;
        }
        return valDayCount;
    }

	/// <summary>
	/// Cached sum for the range held in curSDayIndex and curEDayIndex; null forces a rebuild.
	/// </summary>
	public static UserDataRecord clipRecord = null;
	/// <summary>
	/// Archived daily records, each stamped with a day index in time. The Init methods drop any
	/// entry stamped today so that today comes only from UserInfo.record and is not counted twice.
	/// </summary>
	public List<UserDataRecord> historyRecords;
	private int curSDayIndex = 0;
	private int curEDayIndex = 0;
}
}
