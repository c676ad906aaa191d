/*
 * Reads the player's world-tree progress and star totals, and caches other players' stage records
 * in PlayerPrefs. GetRecord serves a cached record. On a miss it calls OnGuideline, which sends a
 * throttled request; GuidelineResponse writes the reply with SetRecord, reads it back with
 * GetRecord and sends it out as a WorldTreeRecordUpdate event. The static mStageId and mDifficulty
 * carry stage and difficulty from request to response, and StageIdList caches the distinct stage
 * numbers for StarCount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public static class WorldTreeHelper
{

    /// <summary>
    /// Highest passed stage number from the wtree element, or 0 when that element is absent; a
    /// stored value that isn't a boxed int makes the cast throw.
    /// </summary>
    public static int PassedStageId
    {
        get
        {
            object stage = GameInfo.UserInfo.GetElement("wtree");
            if (stage != null)
            {
                return (int)stage;
            }
            return 0;
        }
    }

    /// <summary>
    /// Shows the stored seconds as m:ss, so 125 gives 2:05; an absent value, or one of 9999 or
    /// more, gives the placeholder.
    /// </summary>
    public static string PassedTime
    {
        get
        {
            object superTime = GameInfo.UserInfo.GetElement("wtreeTime");
            if (superTime != null)
            {
                int ttime = (int)superTime;
                int minutes = Mathf.FloorToInt(ttime / 60f);
                int seconds = ttime % 60;
                if (ttime < 9999)
                {
                    return string.Format("{0}:{1:00}", minutes, seconds);
                }
            }
            return "-- : --";
        }
    }

    /// <summary>
    /// Returns the stage after the passed one unless any of its difficulty 1–3 entries (id 10000 *
    /// difficulty + stage) needs a higher level than the player's, in which case the passed stage
    /// is kept. Example: passed 14, entry 20015 with lv_limit 30 and player level 28 gives 14. A
    /// missing entry blocks nothing.
    /// </summary>
    public static int CurStageId
    {
        get
        {
            int stageId = PassedStageId + 1;
            bool isNormalCleared = true;
            for (int i = 1; i <= 3; i++)
            {
                int npcId = i * 10000 + stageId;
                JDwtree tWtree = StaticDatar.G.m_wtree_dic.ContainsKey(npcId) ? StaticDatar.G.m_wtree_dic[npcId] : null;
                if (tWtree != null)
                {
                    isNormalCleared &= tWtree.lv_limit <= GameInfo.UserInfo.Level;
                }
            }

            return isNormalCleared ? stageId : PassedStageId;
        }
    }

    public static int CurFightStageId;

    public static int CurDifficulty;

    public static bool IsDailyRewardGot
    {
        get
        {
            return GameInfo.UserInfo.record.GetVal("dayWtreeBox") > 0;
        }
    }

    /// <summary>
    /// Sums achievement type 6000 over every distinct stage number, reusing the one-element target
    /// list by overwriting its only slot before each lookup.
    /// </summary>
    public static int StarCount
    {
        get
        {
            int result = 0;
            List<int> target = new List<int>() { 0 };

            // The list is built once from the static table; if the table is empty on the first
            // call, the list stays empty and the build runs again next time.
            if (StageIdList.Count == 0)
            {
                foreach (JDwtree wtree in StaticDatar.G.m_wtree_list)
                {
                    int id = wtree.StageId();
                    if (!StageIdList.Contains(id))
                    {
                        StageIdList.Add(id);
                    }
                }
            }

            foreach (int stageId in StageIdList)
            {
                target[0] = stageId;
                int stageStarCount = Convert.ToInt32(Single<AchievementData>.Instance.GetNumByAchieveType(6000, target));
                result += stageStarCount;
            }

            return result;
        }
    }

    /// <summary>
    /// Includes the UID, so records from different accounts on one device stay apart.
    /// </summary>
    private static string WorldTreeRecordField
    {
        get
        {
            return GameInfo.UserInfo.UID + "-WorldTreeRecord-";
        }
    }

    /// <summary>
    /// Each field gets its own key, made of prefix + "stage-difficulty-occ" + field name; stage 5,
    /// difficulty 2, occupation 3 stores the name under "&lt;UID&gt;-WorldTreeRecord-5-2-3Name".
    /// The timestamp is stored as a string because PlayerPrefs has no double setter.
    /// </summary>
    public static void SetRecord(int stageId, int difficulty, int occ, string name, int level,
        int vip, string clubName, int frameId, double timestamp)
    {
        string innerField = string.Format("{0}-{1}-{2}", stageId, difficulty, occ);
        PlayerPrefs.SetString(WorldTreeRecordField + innerField + "Name", name);
        PlayerPrefs.SetInt(WorldTreeRecordField + innerField + "Level", level);
        PlayerPrefs.SetInt(WorldTreeRecordField + innerField + "VIP", vip);
        PlayerPrefs.SetString(WorldTreeRecordField + innerField + "ClubName", clubName);
        PlayerPrefs.SetInt(WorldTreeRecordField + innerField + "FrameId", frameId);
        PlayerPrefs.SetString(WorldTreeRecordField + innerField + "Timestamp", timestamp.ToString());
    }

    /// <summary>
    /// A non-empty Name marks a cached record. Otherwise this returns null and may start a fetch,
    /// so the filled record arrives later through the WorldTreeRecordUpdate event; the fetch uses
    /// the player's own occupation rather than occ.
    /// </summary>
    public static WorldTreeRecord GetRecord(int stageId, int difficulty, int occ)
    {
        string innerField = string.Format("{0}-{1}-{2}", stageId, difficulty, occ);
        WorldTreeRecord result = new WorldTreeRecord();
        result.StageId = stageId;
        result.Difficulty = difficulty;
        result.Occupation = occ;
        result.Name = PlayerPrefs.GetString(WorldTreeRecordField + innerField + "Name", string.Empty);
        result.Level = PlayerPrefs.GetInt(WorldTreeRecordField + innerField + "Level");
        result.VIP = PlayerPrefs.GetInt(WorldTreeRecordField + innerField + "VIP");
        result.ClubName = PlayerPrefs.GetString(WorldTreeRecordField + innerField + "ClubName");
        result.FrameId = PlayerPrefs.GetInt(WorldTreeRecordField + innerField + "FrameId");
        result.Timestamp = Convert.ToDouble(PlayerPrefs.GetString(WorldTreeRecordField + innerField + "Timestamp", "0"));
        if (!string.IsNullOrEmpty(result.Name))
        {
            return result;
        }
        OnGuideline(stageId, difficulty);
        return null;
    }

    /// <summary>
    /// Sends at most one request every five seconds per key stage * 100 + difficulty * 10 +
    /// occupation, so stage 12, difficulty 2, occupation 3 gives key 1223. The time is recorded
    /// only when a request actually goes out.
    /// </summary>
    private static void OnGuideline(int stageId, int difficulty)
    {
        mStageId = stageId;
        mDifficulty = difficulty;
        int record = stageId * 100 + mDifficulty * 10 + (int)GameInfo.UserInfo.Occupation;
        double lastRequestTime = RecordRequestTimeMap.ContainsKey(record) ? RecordRequestTimeMap[record] : 0;

        if (Time.time - lastRequestTime > 5f)
        {
            NetworkArgument netArg = new NetworkArgument();
            netArg.AddParam("$id", (string)GameInfo.Cookie);
            netArg.AddParam("id", stageId.ToString());
            netArg.AddParam("level", difficulty.ToString());
            netArg.AddParam("zhiye", ((int)GameInfo.UserInfo.Occupation).ToString());
            // The callback restores mStageId and mDifficulty from its captured values, because a
            // later OnGuideline call may have overwritten them before this response arrives.
            NetworkHandler.Instance.Request((uint)EPP.FriendGuidelinewtree, netArg, (rid, rmsg) =>
            {
                mStageId = stageId;
                mDifficulty = difficulty;
                GuidelineResponse(rid, rmsg);
            });
            if (!RecordRequestTimeMap.ContainsKey(record))
            {
                RecordRequestTimeMap.Add(record, Time.time);
            }
            else
            {
                RecordRequestTimeMap[record] = Time.time;
            }
        }
    }

    private static int mStageId;

    private static int mDifficulty;

    private static List<int> StageIdList = new List<int>();

    /// <summary>
    /// Expects msg to be a CheckinMsg. The record is saved under the responding player's
    /// occupation, and the club name is wrapped in angle brackets only when the club id is
    /// positive.
    /// </summary>
    private static void GuidelineResponse(uint id, object msg)
    {
        CheckinMsg checkinMsg = msg as CheckinMsg;
        if (checkinMsg.data != null)
        {
            UserData userData = new UserData();
            userData.CopyFrom(checkinMsg.data);
            SetRecord(mStageId, mDifficulty, (int)userData.Occupation, userData.Name, userData.Level,
            userData.Vip, userData.club != null && userData.club.id > 0 ? "<" + userData.club.name + ">" : string.Empty, userData.GetHeadFrameId(), Convert.ToDouble(userData.GetElement("time")));
            WorldTreeRecord record = GetRecord(mStageId, mDifficulty, (int)userData.Occupation);
            Single<EventManager>.Instance.SendEvent("WorldTreeRecordUpdate", record);
        }
    }

    /// <summary>
    /// Time.time of the last request sent for each throttle key.
    /// </summary>
    private static Dictionary<int, double> RecordRequestTimeMap = new Dictionary<int, double>();
}

public class WorldTreeRecord
{
    public int StageId;
    public int Difficulty;
    public int Occupation;
    public string Name;
    public int Level;
    public int VIP;
    public string ClubName;
    public int FrameId;
    public double Timestamp;
}
