/*
 * Lazily created singleton holding offline PvP ladder rules. It derives attempts, purchases,
 * cooldown and rewards from the static ladder tables and the user record, and caches the last
 * ladder state fetched from the server. QueryLastState either reports the cached state at once or
 * requests it; OnQueryResponse then stores it and runs the saved callback. A "Login" listener
 * registered in the constructor clears the cache.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class OfflinePvpController
{
    /// <summary>
    /// Saved by QueryLastState and run by OnQueryResponse. A newer query replaces a callback that
    /// has not run yet.
    /// </summary>
    private Action mQueryCallback;

    private OfflinePvpController()
    {
        Single<EventManager>.Instance.AddListener("Login", ClearLastState);
    }

    public OfflinePvpState LastState = new OfflinePvpState();

    private static OfflinePvpController mInstance = null;
    public static OfflinePvpController Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new OfflinePvpController();
            }
            return mInstance;
        }
    }

    public int CoreRewardId
    {
        get { return int.Parse(StaticDatar.G.m_ladderBase_dic["coreReward"].val); }
    }

    public int FightColdDownCost
    {
        get { return int.Parse(StaticDatar.G.m_ladderBase_dic["ladderDelCD"].val); }
    }

    public DateTime FightColdDownTime
    {
        get
        {
			double coldDown = 0;
			// "laddcd" is read as a timestamp and converted through ServerTime; the cooldown ends
			// at that moment.
			coldDown = Convert.ToDouble(GameCore.GameInfo.UserInfo.GetDataElement<string, object>("laddcd"));
            DateTime t = Single<ServerTime>.Instance.ConvertFromTimestamp(coldDown);
            return t;
        }
    }

    public bool CanChallenge
    {
        get { return FightColdDownTime < ServerTime.Now; }
    }

    public int CoreReward(int rank)
    {
        List<ItemGroupInfo> rewards = new List<ItemGroupInfo>();
        List<JDladderAward> awards = StaticDatar.G.m_ladderAward_list;
        // Award ids act as rank brackets. A rank above one id and at most the next takes the next
        // entry's items; a rank equal to an id takes that entry's. With ids 1, 3, 10, rank 5 takes
        // entry 10, rank 1 takes entry 1, and rank 11 or 0 finds nothing, leaving the list empty.
        if (rank >= 0 && awards.Count > 0)
        {
            for (int i = 0; i < awards.Count; i++)
            {
                if (i != awards.Count - 1)
                {
                    if (rank > awards[i].id && rank <= awards[i + 1].id)
                    {
                        rewards = awards[i + 1].item;
                        break;
                    }
                    else if (rank == awards[i].id)
                    {
                        rewards = awards[i].item;
                        break;
                    }
                }
            }
        }

        int result = 0;

        // When several groups carry CoreRewardId, the last one's num wins. The result is 0 when
        // none does.
        for (int i = 0; i < rewards.Count; i++)
        {
            if (rewards[i].key == CoreRewardId)
            {
                result = rewards[i].num;
            }
        }
        Debug.Log("rank:" + rank + "result:" + result);

        return result;
    }

    /// <summary>
    /// Same bracket lookup as CoreReward, but returns the matched entry's item list itself instead
    /// of one count.
    /// </summary>
    public List<ItemGroupInfo> Rewards(int rank)
    {
        List<ItemGroupInfo> rewards = new List<ItemGroupInfo>();
        List<JDladderAward> awards = StaticDatar.G.m_ladderAward_list;
        if (rank >= 0 && awards.Count > 0)
        {
            for (int i = 0; i < awards.Count; i++)
            {
                if (i != awards.Count - 1)
                {
                    if (rank > awards[i].id && rank <= awards[i + 1].id)
                    {
                        rewards = awards[i + 1].item;
                        break;
                    }
                    else if (rank == awards[i].id)
                    {
                        rewards = awards[i].item;
                        break;
                    }
                }
            }
        }

        return rewards;
    }

    public bool QueryLastState(Action callback = null)
    {
        mQueryCallback = callback;

        // A cached state is reported by returning true. The callback is saved but not run on this
        // path.
        if (!LastState.IsEmpty)
         return true;

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_STATE, arg, OnQueryResponse);
        // The state stays empty while the request is pending, until OnQueryResponse replaces it.
        LastState = new OfflinePvpState();

        return false;
    }

    private void OnQueryResponse(uint id, object msg)
    {
        OfflinePvpStateMsg result = msg as OfflinePvpStateMsg;
		// A reply without data resets the cache to an empty state.
		if(result.data != null)
		{
			LastState = result.data;
		}
		else
		{
			LastState = new OfflinePvpState();
		}
        GameInfo.SyncUserDataAndGetResult(result.cache, false, false);
        if (mQueryCallback != null)
        {
            mQueryCallback();
        }
    }

    public int MaxChallengeTime
    {
        get { return VipHelper.CurVipInfo.ladder; }
    }

    public int CurChallengeTime
    {
        get
        {
            // The bonus comes from the marketMoney entry for the latest purchase, clamped to the
            // last entry, using its ladder[2]. For example, buyladder 2 reads index 1, and 0
            // purchases read nothing. The result is VIP base plus bonus minus today's uses,
            // floored at 0; for example 5+2-6 gives 1.
            int challengeAddLv = Mathf.Min(GameCore.GameInfo.UserInfo.record.buyladder - 1, StaticDatar.GetSingle().m_marketMoney_list.Count - 1);
            int challengeAdd = 0;
            if (challengeAddLv >= 0)
            {
                challengeAdd = StaticDatar.GetSingle().m_marketMoney_list[challengeAddLv].ladder[2];
            }

            int max = MaxChallengeTime;
            return Mathf.Max(0, max + challengeAdd - GameCore.GameInfo.UserInfo.record.dayladder);
        }
    }

    public int LeftBuyTimes
    {
        get
        {
            // The same VIP ladder value sets both the daily base and the purchase cap. Here the
            // result is not floored, so it can go below zero.
            int maxBuy = VipHelper.CurVipInfo.ladder;
            return maxBuy - GameCore.GameInfo.UserInfo.record.buyladder;
        }
    }

    public JDladderNewSort GetNextRewardCount()
    {
        OfflinePvpState lastState = Instance.LastState;
        // The rank is the user's Ladder when positive, otherwise the cached baseSort plus one.
        int mDwsort = GameCore.GameInfo.UserInfo.Ladder > 0 ? GameCore.GameInfo.UserInfo.Ladder : lastState.baseSort + 1;
        List<JDladderNewSort> sortList = StaticDatar.G.m_ladderNewSort_list;

        JDladderNewSort emp = new JDladderNewSort();
        emp.id = int.MaxValue.ToString();
        emp.val = 0;
        JDladderNewSort beforeSort = emp;

        // Walks from the last entry to the first, comparing each id with the entry after it;
        // int.MaxValue stands in after the last. With ids 1, 10, 100 and rank 50, index 2 fails
        // (50 is not above 100) and index 1 matches, returning id "10" with its val. Rank 1 or
        // below returns an empty id with val 0.
        for (int index = sortList.Count-1; index >= 0; index--)
        {
            int sort = int.Parse(sortList[index].id);
            if (mDwsort > sort && mDwsort <= int.Parse(beforeSort.id))
            {
                emp = new JDladderNewSort();
                emp.id = sort.ToString();
                emp.val = sortList[index].val;
                return emp;
            }

            beforeSort = sortList[index];
        }

        emp = new JDladderNewSort();
        emp.id = string.Empty;
        emp.val = 0;
        return emp;
    }

    public void ClearLastState()
    {
        LastState = new OfflinePvpState();
    }
    /// <summary>
    /// The finalizer unregisters the "Login" listener added in the constructor.
    /// </summary>
    ~OfflinePvpController()
    {
        Single<EventManager>.Instance.RemoveListener("Login", ClearLastState);
    }
}
