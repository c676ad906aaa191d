/*
 * Reports the player's valkyrja state by combining the static config tables in StaticDatar.G with
 * the player's pet dictionary, which is keyed by the id as a string. That state covers unlocks,
 * levels, ranks, lineup position, skills and lock messages. CheckValkyrjaState finds valkyrjas
 * whose config unlock conditions pass but which the player does not own, and queues them through
 * RequestUnlocks. The queue is drained one server request at a time: RequestUnlock records the id
 * in UnlockId, and then OnUnlock or OnError removes that id from the shared Ids list and sends the
 * next one. Rank rows are looked up under the key id * 1000 + rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ValkyrjaHelper
{
    /// <summary>
    /// Id of the unlock request in flight, read by both callbacks to know which entry to add and
    /// which id to drop from the queue.
    /// </summary>
    static int UnlockId;
    /// <summary>
    /// Lazily built cache of config maxRank per valkyrja id, filled on the first GetValkyrjaMaxRank
    /// call and never rebuilt.
    /// </summary>
    static Dictionary<int, int> MaxRankMap;

    /// <summary>
    /// A valkyrja qualifies when any one of its conditions passes, so the conditions are ORed. The
    /// return value only reflects whether anything needed unlocking at call time, because the
    /// requests complete later.
    /// </summary>
    public static bool CheckValkyrjaState(Action callback)
    {
        var valkyrjaBases = StaticDatar.G.m_petBase_list;

        List<int> Ids = new List<int>();
        for (int i = 0; i < valkyrjaBases.Count; i++)
        {
            var conds = valkyrjaBases[i].unlock;
            bool unlocked = false;
            for (int j = 0; j < conds.Count; j++)
            {
                if (CheckUnlockCond(conds[j], valkyrjaBases[i].id))
                {
                    unlocked = true;
                    break;
                }
            }

            bool unlockedPet = ValkyrjaUnlocked(valkyrjaBases[i].id);
            // Equivalent to unlocked && !unlockedPet: the config allows the unlock but the player
            // has no entry yet.
            if (unlockedPet != unlocked && !unlockedPet)
            {
                Ids.Add(valkyrjaBases[i].id);
            }
        }
        // Called even with an empty list; RequestUnlocks then stores it and sends nothing.
        RequestUnlocks(Ids);

        return Ids.Count == 0;
    }

    /// <summary>
    /// Same ORed check for a single id; an empty unlock list yields false.
    /// </summary>
    public static bool CheckUnlockCond(int id)
    {
        var data = StaticDatar.G.m_petBase_dic.GetElement(id);
        var conds = data.unlock;
        bool unlocked = false;
        for (int j = 0; j < conds.Count; j++)
        {
            if (CheckUnlockCond(conds[j], id))
            {
                unlocked = true;
                break;
            }
        }
        return unlocked;
    }

    /// <summary>
    /// Condition types: 1 means valkyrja para1 is at level para2 or higher, 2 needs VIP para1, 3
    /// needs player level para1, and 4 means stage para1 is passed. Type 5 only checks that
    /// valkyrjaId itself is already owned, so an item-cost condition counts as met only after
    /// ownership. Unknown types return false.
    /// </summary>
    public static bool CheckUnlockCond(ValkyrjaUnlockCond cond, int valkyrjaId)
    {
        switch (cond.type)
        {
            case 1:
                return ValkyrjaLevel(cond.para1) >= cond.para2;
            case 2:
                return GameCore.GameInfo.CheckResourceWithoutDialog(CostResourceType.VIP, cond.para1);
            case 3:
                return GameCore.GameInfo.CheckResourceWithoutDialog(CostResourceType.Level, cond.para1);
            case 4:
                return Single<RiskState>.Instance.IsPass(cond.para1);
            case 5:
                return ValkyrjaUnlocked(valkyrjaId);
        }
        return false;
    }

    /// <summary>
    /// Takes para1 as the item id and para2 as the amount from the first type-5 condition; with
    /// none it returns a default CostRes.
    /// </summary>
    public static CostRes UnlockCost(this JDpetBase data)
    {
        var conds = data.unlock;
        for (int k = 0; k < conds.Count; k++)
        {
            if (conds[k].type == 5)
            {
                return new CostRes()
                {
                    id = conds[k].para1,
                    num = conds[k].para2
                };
            }
        }
        return new CostRes();
    }

    /// <summary>
    /// An unowned valkyrja, or a null dictionary, reports level 1, the same as a freshly unlocked
    /// one.
    /// </summary>
    public static int ValkyrjaLevel(int id)
    {
        if (GameCore.GameInfo.UserInfo.pet != null && GameCore.GameInfo.UserInfo.pet.ContainsKey(id.ToString()))
        {
            return GameCore.GameInfo.UserInfo.pet[id.ToString()].lv;
        }
        return 1;
    }

    /// <summary>
    /// Same lookup as ValkyrjaLevel, but against the given userData rather than the current user.
    /// </summary>
    public static int GetValkyrjaLevel(this UserData userData,int id)
    {
        if (userData.pet != null && userData.pet.ContainsKey(id.ToString()))
        {
            return userData.pet[id.ToString()].lv;
        }
        return 1;
    }    
    /// <summary>
    /// For an id with no entry, an entry with lv 1 and rank 0 is created first, so
    /// AddValkyrjaLevel(7, 2) on a missing id ends at level 3.
    /// </summary>
    public static void AddValkyrjaLevel(int id,int lv)
    {
        if (GameCore.GameInfo.UserInfo.pet != null && GameCore.GameInfo.UserInfo.pet.ContainsKey(id.ToString()))
        {
            GameCore.GameInfo.UserInfo.pet[id.ToString()].lv += lv;
        } else
        {
            if (GameCore.GameInfo.UserInfo.pet == null)
            {
                GameCore.GameInfo.UserInfo.pet = new Dictionary<string, ValkyrjaInfo>();
            }
            if (!GameCore.GameInfo.UserInfo.pet.ContainsKey(id.ToString()))
            {
                GameCore.GameInfo.UserInfo.pet.Add(id.ToString(), new ValkyrjaInfo() { lv = 1 ,rank = 0});
            }
            GameCore.GameInfo.UserInfo.pet[id.ToString()].lv += lv;
        }
    }

    public static int GetValkyrjaRank(this UserData userData, int id)
    {
        if (userData.pet != null && userData.pet.ContainsKey(id.ToString()))
        {
            return userData.pet[id.ToString()].rank;
        }
        return 0;
    }

    /// <summary>
    /// Unlike AddValkyrjaLevel, this does nothing for a valkyrja not in the dictionary.
    /// </summary>
    public static void AddValkyrjaRank(int id, int rank)
    {
        if (GameCore.GameInfo.UserInfo.pet != null && GameCore.GameInfo.UserInfo.pet.ContainsKey(id.ToString()))
        {
            GameCore.GameInfo.UserInfo.pet[id.ToString()].rank += rank;
        }
    }


    /// <summary>
    /// Ownership means only that the key is present, whatever its level or rank.
    /// </summary>
    public static bool ValkyrjaUnlocked(int id)
    {
        if (GameCore.GameInfo.UserInfo.pet != null)
        {
            return GameCore.GameInfo.UserInfo.pet.ContainsKey(id.ToString());
        }
        return false;
    }

    public static bool ValkyrjaLineup(int id)
    {
        if (GameCore.GameInfo.UserInfo.PUse != null)
        {
            return GameCore.GameInfo.UserInfo.PUse.Contains(id);
        }
        return false;
    }

    /// <summary>
    /// Returns the 1-based position in PUse: with PUse [4, 9], id 9 gives 2. A result of 0 means
    /// the id is not in the lineup.
    /// </summary>
    public static int ValkyrjaLineupSequence(int id)
    {
        if (GameCore.GameInfo.UserInfo.PUse != null && GameCore.GameInfo.UserInfo.PUse.Contains(id))
        {
            return GameCore.GameInfo.UserInfo.PUse.FindIndex((vid) => vid == id) + 1;
        }
        return 0;
    }

    /// <summary>
    /// Reads the rank row at id * 1000 + curRank (id 12 at rank 3 reads 12003), then compares the
    /// player's count of item cost[0].i with cost[0].a. At full rank the result is false whatever
    /// the count.
    /// </summary>
    public static bool CanRankUp(this UserData userData, int id)
    {
        int maxRank = GetValkyrjaMaxRank(id);
        int curRank = GetValkyrjaRank(GameCore.GameInfo.UserInfo, id);
        bool fullRank = curRank >= maxRank;
        var rankData = StaticDatar.G.m_petRank_dic.GetElement(id * 1000 + curRank);

        long cost = fullRank ? rankData.cost[0].a : GameCore.GameInfo.GetCount(rankData.cost[0].i, string.Empty);
        int maxCost = rankData.cost[0].a;

        return cost >= maxCost && !fullRank;
    }

    /// <summary>
    /// True only when the valkyrja has a type-5 condition, none of its conditions pass yet, and the
    /// player holds at least the amount given by UnlockCost. The held count is cast to int.
    /// </summary>
    public static bool CanItemUnlock(int id)
    {
        var data = StaticDatar.G.m_petBase_dic.GetElement(id);
        var conds = data.unlock;
        bool useItem = conds.Any(info => info.type == 5);
        if (useItem && !CheckUnlockCond(id))
        {
            var costInfo = UnlockCost(data);
            int cost = costInfo.num;
            int coin = (int)GameCore.GameInfo.GetCount(costInfo.id, string.Empty);
            return coin >= cost;
        }

        return false;
    }

    /// <summary>
    /// Ids absent from the config give 0.
    /// </summary>
    public static int MaxLevel(int id)
    {
        return StaticDatar.G.m_petBase_dic.ContainsKey(id) ? StaticDatar.G.m_petBase_dic[id].maxLv : 0;
    }

    /// <summary>
    /// 是否已經最高級
    /// </summary>
    public static bool ReachMaxLevel(int id)
    {
        // Because an unowned valkyrja reports level 1, an id whose config maxLv is 1 counts as
        // maxed even when not owned.
        return MaxLevel(id) == ValkyrjaLevel(id);
    }

    /// <summary>
    /// Scans every rank row and floors id / 1000 to find the owning valkyrja, so 12003 maps to 12.
    /// It returns the first row whose lvlimit is one above the current level and whose rank part
    /// exceeds the current rank, which is the rank that gates the next level; otherwise it returns
    /// null.
    /// </summary>
    public static JDpetRank CheckLevelUpCond(this UserData userData, int valkyrjaId)
    {
        int lv = GetValkyrjaLevel(userData, valkyrjaId);
        for (int i = 0; i < StaticDatar.G.m_petRank_list.Count; i++)
        {
            var data = StaticDatar.G.m_petRank_list[i];
            int md = Mathf.FloorToInt(data.id * 0.001f);
            if (md == valkyrjaId)
            {
                if (data.lvlimit - 1 == lv && data.id % 1000 > GetValkyrjaRank(userData, valkyrjaId))
                {
                    return data;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// If any condition already passes, the result is an empty string. Otherwise failing conditions
    /// of type above 0 are formatted and joined by newlines, with no trailing newline.
    /// </summary>
    public static string ValkyrjaLockCondMsg(int id)
    {
        bool unlocked = false;
        var conds = StaticDatar.G.m_petBase_dic.GetElement(id).unlock;
        List<ValkyrjaUnlockCond> vs = new List<ValkyrjaUnlockCond>();
        for (int j = 0; j < conds.Count; j++)
        {
            if (!CheckUnlockCond(conds[j], id))
            {
                if (conds[j].type > 0)
                {
                    vs.Add(conds[j]);
                }
            }
            else
            {
                unlocked = true;
            }
        }

        string msg = string.Empty;
        if (!unlocked)
        {
            for (int j = 0; j < vs.Count; j++)
            {
                msg += ValkyrjaLockCondMsg(vs[j]);
                if (j != vs.Count - 1)
                {
                    msg += "\n";
                }
            }
        }
        return msg;
    }

    /// <summary>
    /// The localization key is "ValkyrjaLockCond" plus the type. For example, type 4 uses
    /// "ValkyrjaLockCond4" with para2, the stage name and a label chosen by whether the stage level
    /// is 1. Other types return an empty string.
    /// </summary>
    static string ValkyrjaLockCondMsg(ValkyrjaUnlockCond cond)
    {

        switch (cond.type)
        {
            case 1:
                var pata = StaticDatar.G.m_petBase_dic.GetElement(cond.para1);
                return Localization.Format("ValkyrjaLockCond" + cond.type, pata.name, cond.para2);
            case 2:
            case 3:
                return Localization.Format("ValkyrjaLockCond" + cond.type, cond.para1, cond.para2);
            case 4:
                var data = StaticDatar.G.m_stage_dic.GetElement(cond.para1);
                int stage = cond.para2;
                string name = data.name;
                string dual = data.level == 1 ? Localization.Get("UnderJy") : Localization.Get("UnderNormal");
                return Localization.Format("ValkyrjaLockCond" + cond.type, stage, name, dual);
        }

        return string.Empty;
    }


    /// <summary>
    /// Queue shared by the unlock callbacks. RequestUnlocks stores the caller's list itself, so the
    /// callbacks' removals change that list.
    /// </summary>
    static List<int> Ids = null;
    /// <summary>
    /// Sends only the first id; the callbacks send the rest, so at most one unlock request is
    /// outstanding from this queue.
    /// </summary>
    public static void RequestUnlocks(List<int> ids)
    {
        Ids = ids;
        if (ids != null && ids.Count > 0)
        {
            RequestUnlock(ids[0]);
        }
    }

    /// <summary>
    /// Sends the session cookie under "$id" and the valkyrja id; UnlockId is overwritten before
    /// sending.
    /// </summary>
    public static void RequestUnlock(int id)
    {
        UnlockId = id;
        NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
        arg.AddParam("$id", GameCore.GameInfo.Cookie);
        arg.AddParam("id", UnlockId.ToString());
        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_VALKYRJA_UNLOCK, arg,
            new NetworkFrame.NetworkCallback(OnUnlock), new NetworkFrame.NetworkErrorCallback(OnError));
    }

    /// <summary>
    /// Drops the id and adds a default local entry before anything else. The next request is sent
    /// only when the reply data is "OK"; any other reply leaves the remaining ids in Ids unsent.
    /// </summary>
    static void OnUnlock(uint id, object msg)
    {
        NetworkFrame.StringMsg stringMsg = msg as NetworkFrame.StringMsg;
        Ids.Remove(UnlockId);
        if (!GameCore.GameInfo.UserInfo.pet.ContainsKey(UnlockId.ToString()))
        {
            GameCore.GameInfo.UserInfo.pet.Add(UnlockId.ToString(), new ValkyrjaInfo());
        }

        if (stringMsg.data == "OK" && Ids != null && Ids.Count > 0)
        {
            RequestUnlock(Ids[0]);
        }
        // Runs after the next request has been issued, applying the server cache returned with
        // this reply.
        GameCore.GameInfo.SyncUserDataAndGetResult(stringMsg.cache, false, false, true);
    }

    /// <summary>
    /// The error "already_unlocked" is treated like success: the local entry is added and the queue
    /// advances. Any other error clears the queue, abandoning the remaining ids.
    /// </summary>
    static void OnError(uint id, object msg)
    {
        NetworkFrame.NetMsg netMsg = msg as NetworkFrame.NetMsg;
        if (netMsg.msg == "already_unlocked")
        {
            if (!GameCore.GameInfo.UserInfo.pet.ContainsKey(UnlockId.ToString()))
            {
                GameCore.GameInfo.UserInfo.pet.Add(UnlockId.ToString(), new ValkyrjaInfo());
            }
            Ids.Remove(UnlockId);
            if (Ids.Count > 0)
            {
                RequestUnlock(Ids[0]);
            }
        }
        else
        {
            Ids.Clear();
        }
    }

    /// <summary>
    /// The skill id comes from the current rank row, indexed by Occupation minus one, so occupation
    /// 1 reads skill[0]. The result is the first sub-skill, or null when there is none.
    /// </summary>
    public static JDNSkillSub GetValkyrjaSkillInfo(this UserData userData,int valkyrjaId)
    {
        var dt = StaticDatar.G.m_petRank_dic.GetElement(valkyrjaId * 1000 + GetValkyrjaRank(userData, valkyrjaId));

        int skillId = dt.skill[(int)userData.Occupation - 1];

        var skills = SkillHelper.Table.GetElement(skillId).Coll;
        if (skills == null)
        {
            return null;
        }

        return skills.Count > 0 ? skills[0] : null;
    }

    /// <summary>
    /// One entry per owned pet in dictionary order, and entries may be null when a skill has no
    /// sub-skills.
    /// </summary>
    public static List<JDNSkillSub> GetSkillInfos(this UserData userData)
    {
        List<JDNSkillSub> infos = new List<JDNSkillSub>();
        if (userData.pet != null)
        {
            foreach (var vd in userData.pet)
            {
                int valkyrjaId = int.Parse(vd.Key);
                infos.Add(GetValkyrjaSkillInfo(userData, valkyrjaId));
            }
        }
        return infos;
    }

    /// <summary>
    /// Ids missing from the config give 0, so CanRankUp treats such a valkyrja as fully ranked.
    /// </summary>
    public static int GetValkyrjaMaxRank(int valkyrjaId)
    {
        if (MaxRankMap == null)
        {
            MaxRankMap = new Dictionary<int, int>();
            for (int i = 0; i < StaticDatar.G.m_petBase_list.Count; i++)
            {
                int id = StaticDatar.G.m_petBase_list[i].id;
                int maxRank = StaticDatar.G.m_petBase_list[i].maxRank;
                MaxRankMap.Add(id, maxRank);
            }
        }
        return MaxRankMap.ContainsKey(valkyrjaId) ? MaxRankMap[valkyrjaId] : 0;
    }
}
