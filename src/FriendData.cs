/*
 * Keeps the client's friend state in one shared instance. It holds id lists for friends, incoming
 * applications, players this user has applied to, and tagged ids, plus a cache of detail rows
 * keyed by player id. The Sync methods collect ids that have no cached row and fetch them in one
 * user-data request, with the ids joined by commas. They store the returned rows and call back
 * once nothing is left to fetch. The friend and application variants repeat in batches and drop
 * ids that the server did not return. The other methods edit the lists locally after the page's
 * network replies.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;
public class FriendData : Single<FriendData>
{
    public List<string> FriendList = new List<string>();
    public List<string> FriendApplyList = new List<string>();
    public List<string> HasApplyList = new List<string>();
    public List<string> tags = new List<string>();
    /// <summary>
    /// Detail cache. The page shows an id from any list only once that id has an entry here.
    /// </summary>
    public Dictionary<string, FrinedRowData> RoleDtailInfoDic = new Dictionary<string, FrinedRowData>();
    /// <summary>
    /// Lets tagged ids raise the page badge. FriendPage clears it when disabled, and Release and
    /// new applications in AddData or AddRange set it again.
    /// </summary>
    public bool showNotification = true;
    /// <summary>
    /// Updates selected fields of a row that is already cached. Ids with no cache entry are
    /// ignored, and a null club keeps the cached club.
    /// </summary>
    public void UpdateRowData(UserData userData) 
    {
        if (RoleDtailInfoDic.ContainsKey(userData.UID))
        {
            RoleDtailInfoDic[userData.UID].ap = userData.AP;
            if (userData.club != null)
            {
                RoleDtailInfoDic[userData.UID].club = userData.club;
            }
            RoleDtailInfoDic[userData.UID].lv = userData.Level;
            RoleDtailInfoDic[userData.UID].vip = userData.Vip;
            RoleDtailInfoDic[userData.UID].EPos = userData.EPos;
            RoleDtailInfoDic[userData.UID].wing = userData.Wing;
            RoleDtailInfoDic[userData.UID].TUse = userData.TUse;
        }
    }
    /// <summary>
    /// Returns null, after logging, when the id has no cached row.
    /// </summary>
    public FrinedRowData GetFriendDetail(string uid)
    {
        if(this.RoleDtailInfoDic.ContainsKey(uid))
        {
           return this.RoleDtailInfoDic[uid];
        }
        Debug.Log("Can't find uid" + uid);
        return null;
    }

    /// <summary>
    /// Fetches rows for every tagged id that is not cached yet, in a single request with no batch
    /// limit. It calls back once and does not repeat or prune ids that the reply leaves out.
    /// </summary>
    public void SyncChatFrinend(CallBack cb) 
    {
        string rep = string.Empty;
        int nowP = 0;
        foreach (string uid in Single<FriendData>.Instance.tags)
        {
            if (!RoleDtailInfoDic.ContainsKey(uid))
            {
                if (rep.Equals(string.Empty))
                {
                    rep += uid;
                }
                else
                {
                    rep += ("," + uid);
                }
                nowP++;
            }
        }

        // Nothing to fetch, so the callback runs synchronously and no request is sent.
        if(string.IsNullOrEmpty(rep))
        {
            cb();
            return;
        }

        NetworkArgument argument = new NetworkArgument();
        argument.AddParam("$id", (string)GameInfo.Cookie);
        // The uid parameter carries the ids joined by commas, e.g. "a,b,c".
        argument.AddParam("uid", rep);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_USER_DATA, argument, (msgId, msg) =>
            {
                FriendListData data = msg as FriendListData;
                if (data.data != null)
                {
                    foreach (FrinedRowData d in data.data)
                    {
                        RoleDtailInfoDic[d._id] = d;
                    }
                }
                cb();
                return;

            });
    }
    /// <summary>
    /// Loads application rows in batches. Each reply fills the cache, and the method then calls
    /// itself until every id left in FriendApplyList is cached.
    /// </summary>
    public void SyncApplyFriendDetail(CallBack cb)
    {
        Debug.Log("FriendApplyList.Count:" + FriendApplyList.Count);
        string rep = string.Empty;
        int nowP = 0;
        foreach(string uid in FriendApplyList)
        {
            if (!RoleDtailInfoDic.ContainsKey(uid))
            {
                if(rep.Equals(string.Empty))
                {
                    rep += uid;
                }
                else
                {
                    rep += ("," + uid);
                }
                nowP++;
                // The check runs after the increment, so a batch holds up to 21 ids;
                // SyncFriendDetail stops at 20.
                if(nowP>20)
                {
                    break;
                }
            }
        }

        if(string.IsNullOrEmpty(rep))
        {
            cb();
            return;
        }

        NetworkArgument argument = new NetworkArgument();
        argument.AddParam("$id", (string)GameInfo.Cookie);
        argument.AddParam("uid", rep);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_USER_DATA, argument , (msgId , msg )=>
            {
                FriendListData data = msg as FriendListData;
                if (data.data != null)
                {
                    foreach (FrinedRowData d in data.data)
                    {
                        RoleDtailInfoDic[d._id] = d;
                    }
                }
                // Ids from this batch that are still uncached are removed from FriendApplyList, so
                // the next pass cannot request them again and the recursion ends. If the reply's
                // data is null, the whole batch is removed.
                foreach (string id in rep.Split(','))
                {
                    if (!RoleDtailInfoDic.ContainsKey(id))
                    {
                        FriendApplyList.Remove(id);
                    }
                }
                // Recurses for the next batch. cb runs only from the final pass, where nothing is
                // left to fetch.
                SyncApplyFriendDetail(cb);
                return;

            });
    }
	
	/// <summary>
	/// Sort order for FriendList: higher online value first, with ties ordered by string.Compare of
	/// the ids. It indexes the cache directly, so every id must have a row; SyncFriendDetail
	/// ensures this by sorting only once nothing is left to fetch.
	/// </summary>
	int compare(string l ,string r)
	{
		if(RoleDtailInfoDic[l].online > RoleDtailInfoDic[r].online)
		{
			return -1;
		}
		
		if(RoleDtailInfoDic[l].online < RoleDtailInfoDic[r].online)
		{
			return 1;
		}
		return string.Compare(l,r);
	}
    /// <summary>
    /// Same batch-and-prune loop as SyncApplyFriendDetail, run over FriendList with batches of at
    /// most 20 ids.
    /// </summary>
    public void SyncFriendDetail(CallBack cb)
    {
        string rep = string.Empty;
        int nowP = 0;
        foreach (string uid in FriendList)
        {
            if (!RoleDtailInfoDic.ContainsKey(uid))
            {
                if (rep.Equals(string.Empty))
                {
                    rep += uid;
                }
                else
                {
                    rep += ("," + uid);
                }
                nowP++;
                if(nowP>=20)
                {
                    break;
                }
            }
        }

        if (string.IsNullOrEmpty(rep))
        {
			// Every friend is cached here, so compare cannot miss. For example, 45 uncached
			// friends take three requests (20, 20, 5) before this sort runs.
			FriendList.Sort(compare);
            cb();
            return;
        }

        NetworkArgument argument = new NetworkArgument();
        argument.AddParam("$id", (string)GameInfo.Cookie);
        argument.AddParam("uid", rep);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_USER_DATA, argument, (msgId, msg) =>
        {
            FriendListData data = msg as FriendListData;
            if (data.data != null)
            {
                foreach (FrinedRowData d in data.data)
                {
                    RoleDtailInfoDic[d._id] = d;
                }
            }
            foreach (string id in rep.Split(','))
            {
                if (!RoleDtailInfoDic.ContainsKey(id))
                {
                    FriendList.Remove(id);
                }
            }
            SyncFriendDetail(cb);
            return;

        });
    }
    /// <summary>
    /// Empties all lists and the cache, and sets showNotification back to true.
    /// </summary>
    public void Release()
    {
        FriendList.Clear();
        FriendApplyList.Clear();
        showNotification = true;
        RoleDtailInfoDic.Clear();
        HasApplyList.Clear();
        tags.Clear();
    }
    public bool HasApply { get { return FriendApplyList.Count > 0; } }
    /// <summary>
    /// Moves an accepted applicant into FriendList without duplicating it. The cached row is kept
    /// for display.
    /// </summary>
    public void ReceiveApply(string id)
    {
        if(!this.FriendList.Contains(id))
        {
            FriendList.Add(id);
        }
        FriendApplyList.Remove(id);
    }

    /// <summary>
    /// Drops a refused applicant together with its cached row.
    /// </summary>
    public void Refuse(string id)
    {
        FriendApplyList.Remove(id);
        RoleDtailInfoDic.Remove(id);
    }
    /// <summary>
    /// Moves every applicant into FriendList, skipping ids already there, then empties the
    /// application list.
    /// </summary>
    public void ApplyAll() 
    {
        foreach (string s in FriendApplyList)
        {
            if (!FriendList.Contains(s))
            {
                FriendList.Add(s);
            }
        }
        FriendApplyList.Clear();
    }

    public void RefusedAll() 
    {
        FriendApplyList.Clear();
    }
    /// <summary>
    /// Removes the friend and its cached row, so a later sync fetches the row fresh.
    /// </summary>
    public void RemoveFrined(string uid)
    {
        Single<FriendData>.Instance.FriendList.Remove(uid);
        RoleDtailInfoDic.Remove(uid);
    }
    /// <summary>
    /// favor 0 queues an application and raises the badge only when the id is new. favor 1 adds a
    /// friend, and other values are ignored.
    /// </summary>
    public void AddData(FriendSimpleData data)
    {
        if (data.favor == 0)
        {
            if (!Single<FriendData>.Instance.FriendApplyList.Contains(data.uid))
            {
                Single<FriendData>.Instance.FriendApplyList.Add(data.uid);
                showNotification = true;
            }
        }
        else if (data.favor == 1)
        {
            if (!Single<FriendData>.Instance.FriendList.Contains(data.uid))
            {
                Single<FriendData>.Instance.FriendList.Add(data.uid);
            }
        }
    }
    public void AddRange(List<FriendSimpleData> data)
    {
        for(int i = 0; i <data.Count; ++i)
        {
            if (data[i].favor == 0)
            {
                if (!Single<FriendData>.Instance.FriendApplyList.Contains(data[i].uid))
                {
                    Single<FriendData>.Instance.FriendApplyList.Add(data[i].uid);
                   
                }
                // Unlike AddData, any favor 0 entry sets showNotification, even when its id was
                // already queued.
                showNotification = true;
            }
            else if (data[i].favor == 1)
            {
                if (!Single<FriendData>.Instance.FriendList.Contains(data[i].uid))
                {
                    Single<FriendData>.Instance.FriendList.Add(data[i].uid);
                }
            }
        }
    }
}
