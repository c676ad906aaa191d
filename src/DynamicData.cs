/*
 * Holds the state of the activity tabs for a singleton page model. SyncData fetches the server's
 * activity list while dirty is set. The mDynamicInfo setter stores that list by id, merges it with
 * the static reward tables into ShowTabs, and drops tabs that are outside their time window or
 * fully claimed. Most queries take a tab id and branch the same way: server tabs are read from
 * DynamicTabs, and the rest are matched by the numeric ids in ActivityType against static config
 * and user records. current_id picks the selected tab and feeds CurUnitName, CurrentIndex and the
 * claim-count helpers.
 */
using UnityEngine;
using GameCore;

public class DynamicData : Single<DynamicData> {

	//==========所有相关的配置数据=======||||||||
	public System.Collections.Generic.Dictionary<string,NetworkFrame.DynamicInfo> DynamicTabs = new System.Collections.Generic.Dictionary<string, NetworkFrame.DynamicInfo>();

	/// <summary>
	/// Per-user claim counters kept only in memory. Keys are UID + "-" + name, so the Extend
	/// methods keep each user's entries apart.
	/// </summary>
	public System.Collections.Generic.Dictionary<string,NetworkFrame.ActivityInfo> ActivityDataTab = new System.Collections.Generic.Dictionary<string, NetworkFrame.ActivityInfo>();
	//=======================|||||||

	//======当前服务器的有效的配置=========|||||
	private System.Collections.Generic.List<JDrewardTable> ShowTabs = new System.Collections.Generic.List<JDrewardTable>();
	//===========================|||||

	private string cur_id = "";

	/// <summary>
	/// Starts true so the first SyncData call fetches. Only SyncData's reply clears it, and nothing
	/// here sets it back.
	/// </summary>
	public bool dirty = true;

	/// <summary>
	/// End of the VIP-points period: the zero hour of the user's recorded day plus vipExpDays days,
	/// computed in the mDynamicInfo setter.
	/// </summary>
	System.DateTime vip_etime;

	/// <summary>
	/// Numeric ids of the static tabs. String tab ids are parsed with int.TryParse and matched
	/// against these; an id that cannot be parsed becomes 0 and falls to the default branch.
	/// </summary>
	public enum ActivityType{
		FOUND = 10001,//基金
		VIPPOINTS = 10002,//活跃度
		PAYAWARD = 10003,//消费奖励
		VIPAWARD = 10004,//vip奖励
		TITLEAWARD = 10005,//冲名榜
		AWARDRETURN = 10007,//节假日
		ARENAKING = 10008,//竞技之王
		RAYTHEONTEST = 10009,//r神秘测试
		MINIPAY = 10010,//小额充值
		DOUBLEPREVIEW = 10011,//双倍返利预告
		DOUBLEAWARD = 10012,//双倍返利入口
		TURNTABLE = 10013,//幸运转盘
	}

	/// <summary>
	/// Rebuilds both collections from scratch, and a duplicate _id in the server list makes
	/// Dictionary.Add throw. Server tabs go in first and the static tables after them, then
	/// TrimValid removes tabs that are invalid or finished.
	/// </summary>
	public System.Collections.Generic.List<NetworkFrame.DynamicInfo> mDynamicInfo{
		set{
			DynamicTabs.Clear();
			ShowTabs.Clear();
			foreach(var item in value){
				DynamicTabs.Add(item._id,item);
				ShowTabs.Add((JDrewardTable)item);
			}
			ShowTabs.AddRange(StaticDatar.GetSingle().m_rewardTable_list);

			vip_etime = Single<GameCore.ServerTime>.Instance.GetDayZeroPoint(GameCore.GameInfo.UserInfo.time,false)
				.AddDays(int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("vipExpDays").val));

			TrimValid();
		}
	}

	/// <summary>
	/// Sort order for ShowTabs: a higher sort comes first, so sort 5 goes before sort 2. Equal
	/// sorts fall back to string.Compare on id.
	/// </summary>
	int compare(JDrewardTable _l,JDrewardTable _r){
		if(_l.sort > _r.sort){
			return -1;
		}
		if(_l.sort < _r.sort){
			return 1;
		}
		return string.Compare(_l.id,_r.id);
	}

	/// <summary>
	/// Sorts in place and returns the internal list itself, so callers share it and see any later
	/// changes.
	/// </summary>
	public System.Collections.Generic.List<JDrewardTable> GetTabs(bool trim = false){
		if(trim){
			TrimValid();
		}
		ShowTabs.Sort(compare);
		return ShowTabs;
	}

	/// <summary>
	/// 比较有效性
	/// </summary>
	void TrimValid(){
		// Walks backwards so RemoveAt does not shift entries not yet visited. If the selected tab
		// is removed, the selection is cleared and current_id falls back to the first remaining
		// tab.
		for(int i = Single<DynamicData>.Instance.ShowTabs.Count - 1;i >=0;i --){
			JDrewardTable t = Single<DynamicData>.Instance.ShowTabs[i];
			if(!isValidNow(t.id) || isFinished(t.id)){
				Single<DynamicData>.Instance.ShowTabs.RemoveAt(i);
			}
		}
		if (!HasId (cur_id)) {
			cur_id = "";
		}
	}

	public void Reset(){
		cur_id = "";
	}

	public string current_id{
		set{
			cur_id = value;
		}
		// With no explicit selection, this returns the first entry of ShowTabs in its current
		// order, which is the sorted order only after GetTabs has run. An empty ShowTabs gives "".
		get{
			if(!string.IsNullOrEmpty(cur_id)){
				return cur_id;
			}
			if(ShowTabs.Count == 0){
				return "";
			}
			return ShowTabs[0].id;
		}
	}

	bool HasId(string id){
		foreach(var item in ShowTabs){
			if(item.id.Equals(id)){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Position of current_id in ShowTabs, or 0 when it is absent.
	/// </summary>
	public int CurrentIndex{
		get{
			int i = 0;
			foreach(var item in ShowTabs){
				if(item.id.Equals(current_id)){
					return i;
				}
				i ++;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// 对应的活动是否在有效期内
	/// </summary>
	public bool isValidNow(string id){
		// The server offsets are in days and widen the window in milliseconds: SOffset 1 moves the
		// start back by 86,400,000 ms, and EOffset moves the end later in the same way.
		if(DynamicTabs.ContainsKey(id)){
			NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(id);
			long stime = info.SOffset * 24 * 3600 * 1000;
			long etime = info.EOffset * 24 * 3600 * 1000;
			return Single<ServerTime>.Instance.isNowValidTime(info.STime - stime,info.ETime + etime);
		}
		// A static table flagged invalid is never valid, whatever its dates.
		if(StaticDatar.GetSingle().m_rewardTable_dic.GetElement(id).invalid > 0){
			return false;
		}
		int _id = 0;
		int.TryParse(id,out _id);
		switch(_id){
			case (int)ActivityType.FOUND:return true;
			// VIP points stay valid while LoginTimes is below vipExpDays, so with vipExpDays 7,
			// LoginTimes 7 is already out.
			case (int)ActivityType.VIPPOINTS:return Single<GameInfo>.Instance.LoginTimes < int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("vipExpDays").val);
			default:
				JDrewardTable t = StaticDatar.GetSingle().m_rewardTable_dic.GetElement(id);
				long rangeBegin = 0,rangeEnd = 0;
				// An empty stime or etime leaves that bound at 0; otherwise the offsets move the
				// parsed dates by whole days.
				if(!string.IsNullOrEmpty(t.stime)){
					rangeBegin = Single<ServerTime>.Instance.ConvertToTimestamp(Single<ServerTime>.Instance.Parse(t.stime).AddDays(-t.SOffset));
				}
				if(!string.IsNullOrEmpty(t.etime)){
					rangeEnd = Single<ServerTime>.Instance.ConvertToTimestamp(Single<ServerTime>.Instance.Parse(t.etime).AddDays(t.EOffset));
				}
				return Single<ServerTime>.Instance.isNowValidTime(rangeBegin,rangeEnd);
		}
	}
	
	public bool isFinished(string id){
		if(DynamicTabs.ContainsKey(id)){
			NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(id);
			// Skins 0 and 2 count as finished once every item is received, so a tab with no items
			// counts as finished; other skins never finish.
			if(info.skin == 0 || info.skin == 2){
				foreach(var item in info.item.Values){
					if(!isReceived(id,item)){
						return false;
					}
				}
				return true;
			}
			return false;
		}
		int _id = 0;
		int.TryParse(id,out _id);
		switch(_id){
			case (int)ActivityType.FOUND:
				//没有左边按钮所以不管
				foreach(var item in StaticDatar.GetSingle().m_rewardFund_list){
					if(!isFundReceived(item.id)){
						return false;
					}
				}
				return true;
			// VIP points end when today's gain is 0 or less, for example once LoginVIPEXP has
			// reached MaxVIPPoints.
			case (int)ActivityType.VIPPOINTS:
				//活跃度就没有多余活动了 已下一次为准
				return TodayVipPoints<=0;
			// The holiday return counts as finished once cbt is above 0; every other static id is
			// never finished.
			case (int)ActivityType.AWARDRETURN:
				return GameCore.GameInfo.UserInfo.cbt > 0;
		}
		return false;
	}
	
	
	/// <summary>
	/// True when the end is less than an hour away, including an end already past, because the span
	/// is then negative. ETime 0 or an empty etime means there is no end. Static tabs use the plain
	/// etime here, without EOffset.
	/// </summary>
	public bool NeedRefreshTime(string id){
		if(!string.IsNullOrEmpty(id) && DynamicTabs.ContainsKey(id)){
			NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(id);
			if(info.ETime == 0){
				return false;
			}
			System.DateTime endTime = ServerTime.Instance.FromMillSecond(info.ETime);
			System.TimeSpan span = endTime - ServerTime.Now;
			return span.TotalHours < 1;
		}
		JDrewardTable t = StaticDatar.GetSingle().m_rewardTable_dic.GetElement(id);
		if(string.IsNullOrEmpty(t.etime)){
			return false;
		}
		System.DateTime end = ServerTime.Instance.Parse(t.etime);
		return (end - GameCore.ServerTime.Now).TotalHours < 1;
	}

	/// <summary>
	/// Server tabs open at STime, without SOffset. VIP points use &lt;= where isValidNow uses &lt;,
	/// so with vipExpDays 7 and LoginTimes 7 the tab is open but not valid. A static tab with an
	/// empty stime is open.
	/// </summary>
	public bool IsOpen(string id){
		if(DynamicTabs.ContainsKey(id)){
			NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(id);
			return ServerTime.Instance.isBegin(info.STime);
		}
		int _id = 0;
		int.TryParse(id,out _id);
		switch(_id){
			case (int)ActivityType.FOUND:return true;
			case (int)ActivityType.VIPPOINTS:return Single<GameCore.GameInfo>.Instance.LoginTimes <= int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("vipExpDays").val);
			default:
				JDrewardTable t = StaticDatar.GetSingle().m_rewardTable_dic.GetElement(id);
				if(string.IsNullOrEmpty(t.stime)){
					return true;
				}
				System.DateTime begin = GameCore.ServerTime.Instance.Parse(t.stime);
				return GameCore.ServerTime.Instance.isBegin(ServerTime.Instance.ConvertToTimestamp(begin));
		}
	}
	
	/// <summary>
	/// Gives "" when there is no end, a prefixed end time when there is no start, and start-end
	/// otherwise.
	/// </summary>
	public string GetTimeDes(string id){
		if(!string.IsNullOrEmpty(id) && DynamicTabs.ContainsKey(id)){
			NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(id);
			if(info.ETime == 0){
				return "";
			}
			if(info.STime == 0){
				return Localization.Get(4894) + " " + GameCore.Utility.GetDetailTimeDes(info.ETime);
			}
			return GameCore.Utility.GetDetailTimeDes(info.STime) + "-" + GameCore.Utility.GetDetailTimeDes(info.ETime);
		}
		int _id = 0;
		int.TryParse(id,out _id);
		switch(_id){
			case (int)ActivityType.FOUND:return "";
			case (int)ActivityType.VIPPOINTS:return Localization.Get(4894)+" "+GameCore.Utility.GetDetailTimeDes(vip_etime);
			default:
				JDrewardTable t = StaticDatar.GetSingle().m_rewardTable_dic.GetElement(id);
				if(string.IsNullOrEmpty(t.etime)){
					return "";
				}
				if(string.IsNullOrEmpty(t.stime)){
					return Localization.Get(4894)+" "+GameCore.Utility.GetDetailTimeDes(GameCore.ServerTime.Instance.Parse(t.etime));
				}
				return GameCore.Utility.GetDetailTimeDes(GameCore.ServerTime.Instance.Parse(t.stime)) + "-" + GameCore.Utility.GetDetailTimeDes(GameCore.ServerTime.Instance.Parse(t.etime));
		}
	}
	
	public string GetRemainTime(string id){
		if(!string.IsNullOrEmpty(id) && DynamicTabs.ContainsKey(id)){
			NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(id);
			if(info.ETime == 0){
				return "";
			}
			return GameCore.Utility.GetFormatRemainTime(info.ETime);
		}
		int _id = 0;
		int.TryParse(id,out _id);
		switch(_id){
			case (int)ActivityType.FOUND:return "";
			case (int)ActivityType.VIPPOINTS:return GameCore.Utility.GetFormatRemainTime(vip_etime);
			default:
				JDrewardTable t = StaticDatar.GetSingle().m_rewardTable_dic.GetElement(id);
				if(string.IsNullOrEmpty(t.etime)){
					return "";
				}
				return GameCore.Utility.GetFormatRemainTime(GameCore.ServerTime.Instance.Parse(t.etime));
		}
	}
	
	/// <summary>
	/// num 0 means unlimited, so the limit never applies. Otherwise it applies once the claim count
	/// in current_id's tab reaches num, for example num 3 with 3 claims.
	/// </summary>
	public bool CountLimit(NetworkFrame.DynItem item){
		int num = int.Parse(item.num);
		return num <= Single<DynamicData>.Instance.GetNum(Single<DynamicData>.Instance.current_id,item.id) && num > 0;
	}
	
	/// <summary>
	/// Returns -1 for unlimited items; otherwise it returns the claims left, floored at 0: num 3
	/// with 1 claim gives 2, and with 5 claims gives 0.
	/// </summary>
	public int RemainCount(NetworkFrame.DynItem item){
		int num = int.Parse(item.num);
		if(num == 0){
			return -1;
		}
		return Mathf.Max(0,num - Single<DynamicData>.Instance.GetNum(Single<DynamicData>.Instance.current_id,item.id));
	}
	
	/// <summary>
	/// Claim count stored in the tab's _val under the item id; an unknown tab or key gives 0.
	/// </summary>
	public int GetNum(string id,string key){
		if(DynamicTabs.ContainsKey(id)){
			NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(id);
			if(info._val.ContainsKey(key)){
				return info._val[key];
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Received means a recorded count of at least num; static tabs never report received here.
	/// </summary>
	public bool isReceived(string id,NetworkFrame.DynItem dynItem){
		if(DynamicTabs.ContainsKey(id)){
			NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(id);
			return info._val.ContainsKey(dynItem.id) && !(info._val[dynItem.id] < int.Parse(dynItem.num));
		}
		return false;
	}
	
	public bool isFundReceived(int id){
		return GameCore.GameInfo.UserInfo.fundlog.Contains(id);
	}
	
	public long GetCurrentVal(float tar){
		if(DynamicTabs.ContainsKey(current_id)){
			NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(current_id);
			// AType 3 tabs read history instead of record. The rewrite is stored back into the
			// tab, and later calls find nothing left to replace.
			if(info.AType == 3){
				info.AKey = info.AKey.Replace("record","history");
			}
			return Single<GameInfo>.Instance.GetVal(info.AKey,info.STime,info.ETime,tar);
		}
		return 0;
	}
	
	/// <summary>
	/// Calls cb at once when not dirty; otherwise cb runs only in the reply. cb may be null.
	/// </summary>
	public void SyncData(CallBack cb){
		if(!dirty){
			if(cb != null){
				cb();
			}
			return;
		}
		NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
		arg.AddParam("$id",GameCore.GameInfo.Cookie);
		NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_REWARD_ROWS,arg,delegate(uint id, object msg) {

			// The setter rebuilds and trims the tabs before dirty is cleared and cb runs, so cb
			// sees the new list.
			Single<DynamicData>.Instance.mDynamicInfo = (msg as NetworkFrame.DynamicDataMsg).data;

			Single<DynamicData>.Instance.dirty = false;

			if(cb != null){
				cb();
			}
		});
	}

	/// <summary>
	/// 组件页签名称
	/// </summary>
	public string currentUnitName{
		get{
			if(DynamicTabs.ContainsKey(current_id)){
				NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);
				return GameCore.GameInfo.Instance.GetUnitName(info.AKey,info.AType);
			}
			return "";
		}
	}
	
	/// <summary>
	/// 当前活动名称
	/// </summary>
	public string currentName{
		get{
			if(DynamicTabs.ContainsKey(current_id)){
				NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(Single<DynamicData>.Instance.current_id);
				return GameCore.GameInfo.Instance.GetName(info.AKey,info.AType);
			}
			return "";
		}
	}

	public bool CheckNotification(string id){

		if(DynamicTabs.ContainsKey(id)){
			NetworkFrame.DynamicInfo info = DynamicTabs.GetElement(id);
			if(info.AType == 3){
				info.AKey = info.AKey.Replace("record","history");
			}
			// Skin 0 notifies when the activity value reaches the target val of any unclaimed
			// item.
			if(info.skin == 0){
				foreach(var item in info.item.Values){
					if(Single<GameCore.GameInfo>.Instance.GetVal(info.AKey,info.STime,info.ETime,info.AVal) >= int.Parse(item.val)
					   && !info._val.ContainsKey(item.id)){
						return true;
					}
				}
			}else if(info.skin == 2){
				// For skin 2, only the first reachable unclaimed item decides: the result is
				// whether the player holds the first resource parsed from its sub string.
				foreach(var item in info.item.Values){
					if(Single<GameCore.GameInfo>.Instance.GetVal(info.AKey,info.STime,info.ETime,info.AVal) >= int.Parse(item.val)
					   && !info._val.ContainsKey(item.id)){
						System.Collections.Generic.List<ItemModel> subItems = Single<DynamicData>.Instance.Parse(item.sub);
						if(GameCore.GameInfo.CheckResourceWithoutDialog((CostResourceType)subItems[0].ID, subItems[0].Count)){
							return true;
						}
						return false;
					}
				}
			}
			return false;
		}
		int _id = 0;
		int.TryParse(id,out _id);
		switch(_id){
			case (int)ActivityType.FOUND:
				foreach(var item in StaticDatar.GetSingle().m_rewardFund_list){
					if(CanReceiveFund(item.id)){
						return true;
					}
				}
				return false;
			case (int)ActivityType.VIPPOINTS:return CanReceiveVIPPoints;
			// The pay award notifies when the player paid today and has not yet claimed.
			case (int)ActivityType.PAYAWARD:return GameCore.GameInfo.UserInfo.record.payDayAward == 0 && Single<OrderData>.Instance.isPayToday;
			case (int)ActivityType.VIPAWARD:return GameCore.GameInfo.UserInfo.record.vipDayAward == 0;
			case (int)ActivityType.AWARDRETURN:
				// Return rewards notify only while cbt is 0 and the returnData entries sum to more
				// than 0.
				int count = 0;
				for(int i = 0;i < GameCore.GameInfo.Instance.returnData.Count;i ++){
					count += GameCore.GameInfo.Instance.returnData[i];
				}
				return GameCore.GameInfo.UserInfo.cbt == 0 && count > 0;
			case (int)ActivityType.RAYTHEONTEST:
				// arenaKing and m_RaytheonTest_list are paired by index: entry i notifies when its
				// flag is 0 and the achievement count reaches its tar.
				for(int i = 0;i < GameCore.GameInfo.UserInfo.arenaKing.Count;i ++){
					if(GameCore.GameInfo.UserInfo.arenaKing[i] == 0 && Single<AchievementData>.Instance.GetNumByAchieveType(StaticDatar.GetSingle().m_RaytheonTest_list[i].achieve_id,null) >= StaticDatar.GetSingle().m_RaytheonTest_list[i].tar){
						return true;
					}
				}
				return false;
		}
		return false;
	}

	//活跃度可不可领
	public bool CanReceiveVIPPoints{
		get{
			if(GameCore.GameInfo.UserInfo.record.dayVipExp == 0){
				return true;
			}
			return false;
		}
	}

	//今天早上登录会得到的活跃度
	public int TodayVipPoints{
		get{
			// CLOGIN is clamped to the range 1 to the table size, then the gain is capped by the
			// room left: reward 20 with max 100 and 90 already gives 10. When LoginVIPEXP is above
			// the cap, the result is negative.
			int login = Mathf.Clamp(GameCore.GameInfo.UserInfo.CLOGIN,1,StaticDatar.GetSingle().m_rewardVipExp_list.Count);
			return Mathf.Min(StaticDatar.GetSingle().m_rewardVipExp_dic.GetElement(login).val,MaxVIPPoints - GameCore.GameInfo.UserInfo.LoginVIPEXP);
		}
	}

	//能不领信标
	public bool CanReceiveFund(int id){
		// The fund id doubles as the required level: fund 30 can be claimed from level 30 once the
		// fund is bought and while it is not yet received.
		if(Single<DynamicData>.Instance.isBuyFund
		   && GameCore.GameInfo.UserInfo.Level >= id && !isFundReceived(id)){
			return true;
		}
		return false;
	}

	public bool isBuyFund{
		get{
			return GameCore.GameInfo.UserInfo.fundbuy > 0;
		}
	}

	//最大vip值
	public int MaxVIPPoints{
		get{
			return int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("VIPPointsLimit").val);
		}
	}

	public int FundBuyVIP{
		get{
			int vip = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("FundVipLimit").val);
			return vip;
		}
	}

	public bool canBuyFund{
		get{
			return GameCore.GameInfo.UserInfo.Vip >= FundBuyVIP;
		}
	}

	/// <summary>
	/// 解析 豪侠团战元宝数量,其他道具Id
	/// </summary>
	public System.Collections.Generic.List<ItemModel> Parse(string info){
		// Reads comma-separated triples in which the first field is unused, the second is the item
		// id and the third is the count, so "a,200,3,b,300,1" gives two entries. A field count not
		// divisible by 3, including an empty string, gives an empty list. Item-group ids are
		// expanded into their contents.
		string[] datas = info.Split (new char[]{ ',' });
		System.Collections.Generic.List<ItemModel> items = new System.Collections.Generic.List<ItemModel> ();
		if (datas.Length % 3 == 0) {
			for (int i = 0; i < datas.Length; i+= 3) {
				int id = int.Parse (datas [i + 1]);
				if(GameCore.GameInfo.IsItemGroupInfo(id)){
					ItemGroupInfo info1 = new ItemGroupInfo();
					info1.key = id;
					info1.num = int.Parse(datas[i + 2]);
					items.AddRange(InventoryController.ItemGroupContent(info1)); 
				}else{
					ItemModel item = GameCore.GameInfo.GetItemModeById(id, int.Parse(datas[i+2]));
					items.Add(item);
				}
			}
		}
		return items;
	}

	/// <summary>
	/// 根据类型得到单元名称
	/// </summary>
	string GetUnitName(int skin){
		// Maps a skin to a unit name; unknown skins fall back to DyUnit.
		switch(skin){
			case 0:return "DyUnit";
			case 1:return "DyMarketUnit";
			case 2:return "DyGoldMineUnit";
			case 3:return "DyExchangeUnit";
		}
		return "DyUnit";
	}
	
	/// <summary>
	/// 通过活动类型 返回对应单元名字
	/// </summary>
	public string CurUnitName{
		// Fixed static ids map to their own units, any other id uses its server tab's skin, and an
		// id found in neither gives "".
		get{
		int _id = 0;
			int.TryParse(current_id,out _id);
			switch(_id){
				case (int)ActivityType.FOUND:return "DyFundUnit";
				case (int)ActivityType.VIPPOINTS:return "DyVipUnit";
				case (int)ActivityType.PAYAWARD:return "DyWishUnit";
				case (int)ActivityType.VIPAWARD:return "DyVipAwardUnit";
				case (int)ActivityType.DOUBLEAWARD:
				case (int)ActivityType.DOUBLEPREVIEW:return "DyDoubleAwardUnit";
				case (int)ActivityType.TITLEAWARD:return "DyTitleAwardUnit";
				case (int)ActivityType.ARENAKING:return "DyAwardKingUnit";
				case (int)ActivityType.AWARDRETURN:return "DyAwardReturnUnit";
				case (int)ActivityType.RAYTHEONTEST:return "DyRaytheonUnit";
				case (int)ActivityType.MINIPAY:return "DyMiniPayUnit";
				case (int)ActivityType.TURNTABLE:return "DyTurntableUnit";
				default:
					if(DynamicTabs.ContainsKey(current_id)){
						return GetUnitName(DynamicTabs[current_id].skin);
					}
					break;
			}
			return "";
		}
	}

	/// <summary>
	/// 获取组件扩展数量
	/// </summary>
	public int GetCompNumExtend(string name){
		// Counts the distinct ids claimed under this name for this user, not the total of their
		// counters.
		name = GameCore.GameInfo.UID + "-" + name;
		if(ActivityDataTab.ContainsKey(name)){
			NetworkFrame.ActivityInfo info = ActivityDataTab.GetElement(name);
			return info.val.Count;
		}
		return 0;
	}

	/// <summary>
	/// 领取组件扩展内容
	/// </summary>
	public void SetReceivedExtend(string name,string id){
		// Creates the entry on first use and adds 1 per call; only the in-memory table changes.
		name = GameCore.GameInfo.UID + "-" + name;
		if(!ActivityDataTab.ContainsKey(name)){
			ActivityDataTab.Add(name,new NetworkFrame.ActivityInfo());
		}
		NetworkFrame.ActivityInfo info = ActivityDataTab.GetElement(name);
		if(!info.val.ContainsKey(id)){
			info.val[id] = 1;
		}else{
			info.val[id] = info.val[id] + 1;
		}
	}

	/// <summary>
	/// 查询该ID是否领取
	/// </summary>
	public bool isReceivedExtend(string name,string id){

		// The presence of the id is enough; the stored count is not checked.
		name = GameCore.GameInfo.UID + "-" + name;

		if(ActivityDataTab.ContainsKey(name)){
			NetworkFrame.ActivityInfo info = ActivityDataTab.GetElement(name);
			return info.val.ContainsKey(id);
		}
		return false;
	}
}
