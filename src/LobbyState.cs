/*
 * Fills the lobby with avatars of other players. RefreshOnline gathers online friends and club
 * members, asks the server for more when the list is short of a cap based on quality, and turns
 * each eligible entry into a HallAI. Show and Hide add those AIs to the ProcessManager or remove
 * them, and Release tears them down and returns their models to the AvatarBank. The AI list
 * persists across refreshes until Release, so AIs spawned earlier count toward the cap.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using CodeStage.AntiCheat.ObscuredTypes;

public class LobbyState : Single<LobbyState>
{
    /// <summary>
    /// Kept from the latest RefreshOnline so the network handlers can call it; a newer call
    /// replaces it.
    /// </summary>
    private CallBack mCallBack;
    public List<HallAI> m_ai_list = new List<HallAI>();
    /// <summary>
    /// 存储已经在玩家的列表
    /// </summary>
    private List<string> roles = new List<string>();
    /// <summary>
    /// Candidates gathered by RefreshOnline; ClearData empties this list but leaves spawned AIs
    /// alone.
    /// </summary>
    private List<SimpleUserDataMsg> onLinePlayerData = new List<SimpleUserDataMsg>();
    /// <summary>
    /// Ids spawned in the current InitOnLinePlayer pass, used to skip duplicate entries.
    /// </summary>
    private List<string> onLinePlayer = new List<string>();
    /// <summary>
    /// Upper limit for candidates and spawned AIs, chosen from the quality setting.
    /// </summary>
    private int count;
    /// <summary>
    /// Read from the base config table on first use, with 0 meaning not read yet.
    /// </summary>
    private int MAX = 0;
    private int MIDDLE = 0;
    private int MIN = 0;
    ///
    ///	清理界面上所有的在线玩家
    /// 
    public void ClearData()
    {
        onLinePlayerData.Clear();
    }
    /// <summary>
    /// 刷新在线玩家信息
    /// </summary>
    public void RefreshOnline(CallBack cb)
    {
        mCallBack = cb;
        onLinePlayerData.Clear();
        if (MAX == 0)
        {
            MAX = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("MAX_AI").val);
        }
        if (MIN == 0)
        {
            MIDDLE = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("MIDDLE_AI").val);
        }
        if (MIN == 0)
        {
            MIN = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("MIN_AI").val);
        }
        // Ids from the server role list are kept so that those players are never spawned.
        if (Single<SelectServerState>.Instance.RoleList != null)
        {
            roles.Clear();
            foreach (ServerRoleInfo item in Single<SelectServerState>.Instance.RoleList)
            {
                roles.Add(item._id);
            }
        }
        //查看好友信息
        if (Single<FriendData>.Instance.RoleDtailInfoDic.Count > 0)
        {
            for (int i = 0; i < Single<FriendData>.Instance.FriendList.Count; i++)
            {
                string id = Single<FriendData>.Instance.FriendList[i];
                if (Single<FriendData>.Instance.RoleDtailInfoDic.ContainsKey(id))
                {
                    if (Single<FriendData>.Instance.RoleDtailInfoDic[id].isOnLine && (ObscuredString)id != GameInfo.UID)
                    {
                        onLinePlayerData.Add(Single<FriendData>.Instance.RoleDtailInfoDic[id]);
                    }
                }
            }
        }
        //查看公会信息
        if (GameInfo.UserInfo.club != null && GameInfo.UserInfo.club.id > 0)
        {
            if (Single<UnionInfo>.Instance.members != null)
            {
                foreach (UnionMember item in Single<UnionInfo>.Instance.members)
                {
                    if (item.isOnLine && (ObscuredString)item._id != GameInfo.UID  && !Single<FriendData>.Instance.FriendList.Contains(item._id))
                    {
                        onLinePlayerData.Add(item);
                    }
                }
            }
        }
        // For a quality value none of these branches match, count keeps whatever the previous call
        // set.
        if (Config.Quality == QUALITY.LOW)
        {
            count = 10;
        }
        else if (Config.Quality == QUALITY.MIDDLE)
        {
            count = 16;
        }
        else if (Config.Quality == QUALITY.HIGH)
        {
            count = MAX;
        }

        // Only the shortfall is requested: with a cap of 16 and 5 local candidates, the server is
        // asked for 11.
        if (onLinePlayerData.Count < count)
        {
            NetworkArgument args = new NetworkArgument();
            args.AddParam("$id", (string)GameInfo.Cookie);
            args.AddParam("size", count - onLinePlayerData.Count);
            // On success OnlineDel appends the results and spawns; the inline error handler only
            // runs the callback, so nothing spawns on failure.
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ONLINE_LIST, args, OnlineDel, (id, msg) =>
            {
                if (mCallBack != null)
                {
                    mCallBack();
                }
            });
        }
        else
        {
            // With enough local candidates, spawning and the callback happen right away, without a
            // request.
            InitOnLinePlayer();
            if (mCallBack != null)
            {
                mCallBack();
            }
        }
    }

    private void OnlineErrDel(uint id, object msg)
    {
        UnityEngine.Debug.Log("OnlineErrDel");
        if (mCallBack != null)
        {
            mCallBack();
        }
    }

    private void OnlineDel(uint id, object msg)
    {
        UnityEngine.Debug.Log("OnlineDel");
        // Server entries are appended after the local friends and club members, so local
        // candidates are spawned first.
        SimpleUserList l = (SimpleUserList)msg;
        onLinePlayerData.AddRange(l.data);
        InitOnLinePlayer();
        if (mCallBack != null)
        {
            mCallBack();
        }
    }

    private void InitOnLinePlayer()
    {
        // Spawning happens only while MainPage exists and is active; otherwise candidates stay
        // collected and no avatar is created.
        if (Single<UIHandler>.Instance.GetPage("MainPage") == null ||
            !Single<UIHandler>.Instance.GetPage("MainPage").gameObject.activeSelf)
        {
            return;
        }
        onLinePlayer.Clear();

        // When RealOnline is "1", offline entries are skipped; otherwise they may still be
        // spawned.
        bool isRealOnLine = StaticDatar.GetSingle().m_base_dic.ContainsKey("RealOnline") && StaticDatar.GetSingle().m_base_dic.GetElement("RealOnline").val == "1";
        foreach (SimpleUserDataMsg u in onLinePlayerData)
        {
            // m_ai_list is not cleared here, so AIs from earlier refreshes count against the cap
            // until Release.
            if (m_ai_list.Count >= count)
            {
                break;
            }
            if (u == null)
            {
                continue;
            }
            if (roles.Contains(u._id))
            {
                continue;
            }
            if (onLinePlayer.Contains(u._id))
            {
                continue;
            }
            if (!u.isOnLine && isRealOnLine)
            {
                continue;
            }
            onLinePlayer.Add(u._id);
            GenOnLinePlayer(u);
        }
    }

    /// <summary>
    /// 生成主城对象
    /// </summary>
    /// <param name="user"></param>
    private void GenOnLinePlayer(SimpleUserDataMsg user)
    {
        SimpleUserDataMsg u = user;
        List<int> equipIds = new List<int>();
        // Only slots holding an item with data add an id; empty slots are skipped.
        for (int j = 0; j < u.EPos.Count; j++)
        {
            EquipData equip = u.EPos[j];
            if (equip != null && equip.Data != null)
            {
                equipIds.Add(equip.Data.id);
            }
        }
        // The model comes from AvatarBank by class, equipment ids, buff level and wing, and
        // Release hands it back with ReleaseGo.
        GameObject go = AvatarBank.GetSingle().GetAvatarModelByEquip(u.zhiye, equipIds, EquipHelper.EquipBuffLevel(u.EPos), true, u.wing, "Sprite");
        AvatarUnit auit = go.GetComponent<AvatarUnit>();

        // HeroInfo carries the user data on the model, and Release destroys it before the model
        // goes back.
        HeroInfo hif = go.AddComponent<HeroInfo>();
        hif.SetInfo(u);
        HallHero hh = new HallHero(auit, false);
        HallAI ai = new HallAI(hh);
        m_ai_list.Add(ai);
    }

    /// <summary>
    /// Hide and Show only change whether the ProcessManager runs the AIs; the models stay alive.
    /// </summary>
    public void Hide()
    {
        foreach (HallAI ai in m_ai_list)
        {
            Single<ProcessManager>.Instance.Remove(ai);
        }
    }

    public void Show()
    {
        foreach (HallAI ai in m_ai_list)
        {
            Single<ProcessManager>.Instance.Add(ai);
        }
    }

    public void Release()
    {
        foreach (HallAI ai in m_ai_list)
        {
            Single<ProcessManager>.Instance.Remove(ai);
            // AIs whose model is already null skip the cleanup but are still dropped from the list
            // below.
            if (ai.Hero.Go != null)
            {
                ai.Hero.NavMesh.obstacleAvoidanceType = UnityEngine.ObstacleAvoidanceType.NoObstacleAvoidance;
                HeroInfo hif = ai.Hero.Go.GetComponent<HeroInfo>();
                if (hif != null)
                {
                    GameObject.Destroy(hif);
                }
                AvatarBank.GetSingle().ReleaseGo(ai.Hero.Go);
                if (ai.board != null)
                {
                    // Returns the AI's board to the BoardMgr pool for reuse.
                    Single<BoardMgr>.Instance.PushPool(ai.board);
                }
            }
        }
        m_ai_list.Clear();

        LobbyConfig.GetSingle().Release();
    }
}
