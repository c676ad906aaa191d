/*
 * Keeps the login and server-selection state and draws the server-picker screen. SelectServerState
 * holds the server list, the chosen server, group, role, career and account, and loads missing
 * values lazily from PlayerPrefs under keys built from the account name and server id.
 * SelectServerNode draws one server row and, when clicked, sets the current server id and raises
 * "SwitchServer". SelectServerPage listens for that event and for "SwitchGroup", rebuilds a pooled
 * list of rows for the current group and the group tabs, shows the last used server, then returns
 * to the previous page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkFrame;
using GameCore;

public class SelectServerState : Single<SelectServerState>
{
    public string LoginState = string.Empty;
    public string curName = string.Empty;
    public List<ServerInfo> ServerList = new List<ServerInfo>();

    private int mCurSID;
    private String mCurUID;
    private string mCurGroup;
    private String mAccountName;
    private String mPassWord;
    private Dictionary<string, List<ServerInfo>> mServerGroups;
    public List<ServerRoleInfo> RoleList;
    public double time;

    /// <summary>
    /// Calls TrimServer first, so reading this can remove entries from ServerList. Falls back to
    /// the first remaining server when no entry matches CurSID, and returns null only when the list
    /// is empty.
    /// </summary>
    public ServerInfo CurServer
    {
        get
        {
            TrimServer(); 
            if (ServerList.Count == 0)
                return null;
            foreach (var server in ServerList)
            {
                if (server.sid == CurSID)
                    return server;
            }

            return ServerList[0];
        }
    }

    /// <summary>
    /// With no stored group, the getter reports the group of the current server, or of the first
    /// server when CurSID matches none. The setter also moves CurSID to the first server of that
    /// group, so the group must be a key of ServerGroups or the lookup throws.
    /// </summary>
    public string curGroup
    {
        get
        {
            if (string.IsNullOrEmpty(mCurGroup))
            {
                ServerInfo server = GetServer(CurSID);
                return server != null ? server.group : string.Empty;
            }
            return mCurGroup;
        }
        set
        {
            mCurGroup = value;
            CurSID = ServerGroups[mCurGroup][0].sid;
        }
    }

    /// <summary>
    /// Same lookup and first-server fallback as CurServer, but it does not trim the list.
    /// </summary>
    private ServerInfo GetServer(int sid)
    {
        if (ServerList.Count == 0)
            return null;
        foreach (var server in ServerList)
        {
            if (server.sid == sid)
                return server;
        }

        return ServerList[0];
    }

    /// <summary>
    /// Unlike CurServer there is no fallback: returns null when no id was saved for this account or
    /// when the saved id is no longer in ServerList.
    /// </summary>
    public ServerInfo LastServer
    {
        get
        {
            int lastSid = PlayerPrefs.GetInt("LastSID" + Single<SelectServerState>.Instance.AccountName, -1);
            if (lastSid == -1)
                return null;
            foreach (var server in ServerList)
            {
                if (server.sid == lastSid)
                    return server;
            }
            return null;
        }
    }

    /// <summary>
    /// Drops the cached grouping so the next ServerGroups read rebuilds it from the current
    /// ServerList.
    /// </summary>
    public void Release()
    {
        mServerGroups = null;
    }

    /// <summary>
    /// 服务器分组
    /// </summary>
    /// <value>The server groups.</value>
    public Dictionary<string, List<ServerInfo>> ServerGroups
    {
        // Built once, on the first read, and kept until Release, so later changes to ServerList do
        // not show up here. Each group keeps ServerList order, e.g. A("1"), B("2"), C("1") gives
        // {"1": [A, C], "2": [B]}, and no group list is ever empty.
        get
        {
            if (mServerGroups == null)
            {
                mServerGroups = new Dictionary<string, List<ServerInfo>>();
                foreach (var serverInfo in ServerList)
                {
                    if (!mServerGroups.ContainsKey(serverInfo.group))
                    {
                        mServerGroups[serverInfo.group] = new List<ServerInfo>();
                    }
                    mServerGroups[serverInfo.group].Add(serverInfo);
                }
            }

            return mServerGroups;
        }
    }

    /// <summary>
    /// 主要是维护状态的
    /// </summary>
    public void TrimServer()
    {
        // In debug mode every server is kept, whatever its stat.
        if (Config.ModeDebug)
            return;
        // Walks backwards so that RemoveAt does not shift an unvisited entry into the slot just
        // checked.
        for (int i = Single<SelectServerState>.Instance.ServerList.Count - 1; i >= 0; i--)
        {
            if (Single<SelectServerState>.Instance.ServerList[i].stat == 0)
                Single<SelectServerState>.Instance.ServerList.RemoveAt(i);
        }
    }

    public bool CanCreateNew
    {
        get
        {
            // False while RoleList is null; true for zero to five roles.
            return Single<SelectServerState>.Instance.RoleList != null && Single<SelectServerState>.Instance.RoleList.Count < 6;
        }
    }

    /// <summary>
    /// Gets the name of the current server.
    /// </summary>
    /// <value>The name of the current server.</value>
    public string CurServerName
    {
        // Same matching and first-server fallback as CurServer, without trimming; empty string
        // when there are no servers.
        get
        {
            if (ServerList.Count == 0)
                return string.Empty;
            foreach (var server in ServerList)
            {
                if (server.sid == CurSID)
                    return server.name;
            }

            return ServerList[0].name;
        }
    }

    public int CurSID
    {
        get
        {
            // Any value of zero or below counts as unset, so the saved id and then the first
            // server are tried again on every read. Example: nothing saved and servers with sids 5
            // and 7 gives 5, which is then cached.
            if (mCurSID <= 0)
            {
                mCurSID = PlayerPrefs.GetInt("LastSID" + Single<SelectServerState>.Instance.AccountName, -1);
            }
            if (mCurSID <= 0 && ServerList.Count > 0)
            {
                mCurSID = ServerList[0].sid;
            }
            return mCurSID;
        }
        set { mCurSID = value; }
    }

    /// <summary>
    /// Career (zhiye) of the role whose _id equals CurUID; 0 when there are no roles or none
    /// matches.
    /// </summary>
    private int CurrentCareer
    {
        get
        {
            if (RoleList == null)
                return 0;
            foreach (ServerRoleInfo role in RoleList)
            {
                if (role._id == CurUID)
                {
                    return role.zhiye;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// 通过职业获得对应的角色
    /// </summary>
    public ServerRoleInfo GetRoleByCareer(int career)
    {
        // Returns the first role with that zhiye, or null.
        if (RoleList != null)
        {
            foreach (ServerRoleInfo role in RoleList)
            {
                if (role.zhiye == career)
                {
                    return role;
                }
            }
        }
        return null;
    }

    public String CurUID
    {
        get
        {
            // The key includes the server id, e.g. account "abc" on sid 12 reads "LastUIDabc_12".
            // Once a non-empty value is cached, later changes of CurSID do not reload it.
            if (string.IsNullOrEmpty(mCurUID))
            {
                mCurUID = PlayerPrefs.GetString("LastUID" + Single<SelectServerState>.Instance.AccountName + "_" + CurSID, string.Empty);
                
            }
            // Falls back to the first role when nothing was saved for this server.
            if (string.IsNullOrEmpty(mCurUID) && RoleList != null && RoleList.Count > 0)
            {
                mCurUID = RoleList[0]._id;
            }
            return mCurUID;
        }
        set { mCurUID = value; }
    }

    /// <summary>
    /// Writes the keys that CurSID and CurUID read back. The getters run here, so their fallbacks
    /// (first server, first role) can be what gets saved.
    /// </summary>
    public void SaveLoginInfo()
    {
        PlayerPrefs.SetInt("LastSID" + Single<SelectServerState>.Instance.AccountName, CurSID);
        PlayerPrefs.SetString("LastUID" + Single<SelectServerState>.Instance.AccountName + "_" + CurSID, CurUID);
    }

    public int curCareer
    {
        get
        {
            // Zero means unset: take the career of the current role, and if there is none default
            // to 1. A non-zero value stays cached until it is set again.
            if (career == 0)
                career = CurrentCareer;
            if (career == 0)
                career = 1;
            return career;
        }
        set { career = value; }
    }

    private int career;

    public string AccountName
    {
        get
        {
            // Also used to build the LastSID and LastUID keys, so an empty name gives keys without
            // an account part.
            if (string.IsNullOrEmpty(mAccountName))
            {
                mAccountName = PlayerPrefs.GetString("LastAccount", string.Empty);
            }
            return mAccountName;
        }
        // Saved to PlayerPrefs straight away, so the name is there on the next launch.
        set { mAccountName = value;
        PlayerPrefs.SetString("LastAccount", mAccountName);
        }
    }

    public string PassWord
    {
        get
        {
            if (string.IsNullOrEmpty(mPassWord))
            {
                mPassWord = PlayerPrefs.GetString("LastPassWord", string.Empty);
            }
            return mPassWord;
        }
        // Saved to PlayerPrefs under "LastPassWord" as soon as it is set.
        set
        {
            mPassWord = value;
            PlayerPrefs.SetString("LastPassWord", mPassWord);
        }
    }
}

public class SelectServerNode : Node
{
    public UILabel mNameLabel;
    public GameObject mSelectObject;
    public UILabel m_status_label;
    public UISprite m_status_sprite;
    public UISprite mBg;

    /// <summary>
    /// Server id captured in SetInfo, so a click selects the server this row last showed.
    /// </summary>
    private int sid;

    public void OnSelectServer()
    {
        Debug.Log(">>>>>>>>>>>>>>>:SwitchServerEvent");
        // CurSID must be set before the event is sent, because the page redraws from it.
        Single<SelectServerState>.Instance.CurSID = sid;
        Single<EventManager>.Instance.SendEvent("SwitchServer");
    }

    public void SetInfo(ServerInfo info)
    {
        sid = info.sid;
        mNameLabel.text = info.name;
        mSelectObject.SetActive(false);
        // Highlights the row of the current server; every other row gets the unselected colour,
        // which clears highlights left on reused rows.
        if (info.sid == Single<SelectServerState>.Instance.CurSID)
        {
            mBg.color = Utility.ListSelectColor;
        }
        else
        {
            mBg.color = Utility.ListUnselectColor;
        }
        // stat 1 is coloured by load, 2 shows repair, 9 shows test, and any other value, zero
        // included, shows pre-open. A busy value outside the three modes leaves the sprite and
        // label as they were.
        if (info.stat == 1)
        {
            switch ((ServerMode) info.busy)
            {
                case ServerMode.NORMAL:
                    m_status_sprite.color = Color.green;
                    m_status_label.color = Color.green;
                    m_status_label.text = StaticDataMgr.GetStr("ServerStatusFree");
                    break;
                case ServerMode.BUSY:
                    m_status_sprite.color = Utility.GetQualityColor(Utility.QualityColor.QC_Orange);
                    m_status_label.color = Utility.GetQualityColor(Utility.QualityColor.QC_Orange);
                    m_status_label.text = StaticDataMgr.GetStr("ServerStatusBusy");
                    break;
                case ServerMode.HOT:
                    m_status_sprite.color = Color.red;
                    m_status_label.color = Color.red;
                    m_status_label.text = StaticDataMgr.GetStr("ServerStatusHot");
                    break;
            }
        }
        else if (info.stat == 2)
        {
            m_status_sprite.color = Color.gray;
            m_status_label.color = Color.gray;
            m_status_label.text = StaticDataMgr.GetStr("Repair");
        }
        else if (info.stat == 9)
        {
            m_status_sprite.color = Color.white;
            m_status_label.color = Color.white;
            m_status_label.text = StaticDataMgr.GetStr("TestState");
        }
        else
        {
            m_status_sprite.color = Color.yellow;
            m_status_label.color = Color.yellow;
            m_status_label.text = StaticDataMgr.GetStr("PreOpen");
        }
    }
}

public class SelectServerPage : View
{
    public GameObject mServerNodeObject;

    public Transform root;
    public UILabel mLastNameLabel;
    public UILabel mLastStatusLabel;
    public UISprite mLastStatusSprite;
    public UIGrid grid;

    public ScrollViewHelper viewHelper;
    public UIScrollBar scrollBar;

    /// <summary>
    /// Row pool that grows to the largest group shown so far; rows are hidden, not destroyed, when
    /// a group is shorter.
    /// </summary>
    private List<SelectServerNode> nodes = new List<SelectServerNode>();
    private string mSelectedGroup = string.Empty;
    private int mSelectedSID;
    void Awake()
    {
        // The template row stays inactive; each copy is switched on when it is used.
        mServerNodeObject.SetActive(false);
        Single<EventManager>.Instance.AddListener("SwitchGroup", SwitchGroup);
        Single<EventManager>.Instance.AddListener("SwitchServer", SwitchServer);
        if (Single<SelectServerState>.Instance.LastServer != null)
            mSelectedSID = Single<SelectServerState>.Instance.LastServer.sid;
    }

    /// <summary>
    /// Removes the same two handlers that Awake added.
    /// </summary>
    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("SwitchGroup", SwitchGroup);
        Single<EventManager>.Instance.RemoveListener("SwitchServer", SwitchServer);
    }

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    public override void RefreshView()
    {
        GameInfo.LoadDengLu(true, () => MonoSingle<DRJMScene>.Instance.gameObject.SetActive(true));
        scrollBar.value = 0.0f;
        MainCamera.GetSingle().SetInfo(null, CameraMode.LOGIN, null, false);


        List<ServerInfo> serverList;
        // An unknown group, or an empty one when there are no servers, draws no rows.
        if (!Single<SelectServerState>.Instance.ServerGroups.TryGetValue(Single<SelectServerState>.Instance.curGroup, out serverList))
            serverList = new List<ServerInfo>();

        int index = 0;
        for (int i = 0; i < serverList.Count; i++)
        {
            // Outside debug mode only servers that pass CheckServerValid get a row, so index can
            // fall behind i.
            if (!Config.ModeDebug && !CheckServerValid(serverList[i]))
                continue;
            // More rows are needed than the pool holds, so the template is cloned under root.
            if (index >= nodes.Count)
            {
                GameObject obj = Single<UIHandler>.Instance.Instantiate(mServerNodeObject, root) as GameObject;
                nodes.Add(obj.GetComponent<SelectServerNode>());
            }
            nodes[index].Go.SetActive(true);
            nodes[index].SetInfo(serverList[i]);
            index++;
        }

        // Hides pooled rows past the last one filled.
        for (; index < nodes.Count; index++)
        {
            nodes[index].Go.SetActive(false);
        }

        // Runs after the rows are switched on and off so the grid lays out only the visible ones.
        grid.Reposition();

        viewHelper.Data.Clear();
        int curIndex = 0;
        index = 0;
        // Rebuilds the group tabs from ServerGroups and remembers the position of the current
        // group so the view can scroll to it.
        foreach (KeyValuePair<string, List<ServerInfo>> curPair in Single<SelectServerState>.Instance.ServerGroups)
        {
            viewHelper.Data.Add(curPair.Key);
            if (curPair.Key.Equals(Single<SelectServerState>.Instance.curGroup))
            {
                curIndex = index;
            }
            index++;
        }
        viewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        viewHelper.MoveToIndex(curIndex, 8);

        // With no saved server for this account, shows a localized message in place of the name
        // and hides the status.
        if (Single<SelectServerState>.Instance.LastServer == null)
        {
            mLastNameLabel.text = Localization.Get(4539);
            mLastStatusLabel.enabled = mLastStatusSprite.enabled = false;
        }
        else
        {
            mLastStatusSprite.enabled = mLastStatusLabel.enabled = mLastNameLabel.enabled = true;
            mLastNameLabel.text = Single<SelectServerState>.Instance.LastServer.name;
            // Uses the same colours and texts as SelectServerNode.SetInfo, but matches the status
            // through ServerState values.
            var state = (ServerState)Single<SelectServerState>.Instance.LastServer.stat;
            var mode = (ServerMode) Single<SelectServerState>.Instance.LastServer.busy;
            if (state == ServerState.NORMAL)
            {
                switch (mode)
                {
                    case ServerMode.NORMAL:
                        mLastStatusSprite.color = Color.green;
                        mLastStatusLabel.color = Color.green;
                        mLastStatusLabel.text = StaticDataMgr.GetStr("ServerStatusFree");
                        break;
                    case ServerMode.BUSY:
                        mLastStatusSprite.color = Utility.GetQualityColor(Utility.QualityColor.QC_Orange);
                        mLastStatusLabel.color = Utility.GetQualityColor(Utility.QualityColor.QC_Orange);
                        mLastStatusLabel.text = StaticDataMgr.GetStr("ServerStatusBusy");
                        break;
                    case ServerMode.HOT:
                        mLastStatusSprite.color = Color.red;
                        mLastStatusLabel.color = Color.red;
                        mLastStatusLabel.text = StaticDataMgr.GetStr("ServerStatusHot");
                        break;
                }
            }
            else if (state == ServerState.REPAIR)
            {
                mLastStatusSprite.color = Color.gray;
                mLastStatusLabel.color = Color.gray;
                mLastStatusLabel.text = StaticDataMgr.GetStr("Repair");
            }
            else if (state == ServerState.TEST)
            {
                mLastStatusSprite.color = Color.white;
                mLastStatusLabel.color = Color.white;
                mLastStatusLabel.text = StaticDataMgr.GetStr("TestState");
            }
            else
            {
                mLastStatusSprite.color = Color.yellow;
                mLastStatusLabel.color = Color.yellow;
                mLastStatusLabel.text = StaticDataMgr.GetStr("PreOpen");
            }
        }
    }

    private bool CheckServerValid(ServerInfo serverInfo)
    {
        // Accepts stat 1, 2 and 9, the states that SetInfo names; stat 0 and any other value are
        // hidden.
        return serverInfo.stat == 1 || serverInfo.stat == 9 || serverInfo.stat == 2;
    }

    private void SwitchGroup()
    {
        RefreshView();
    }

    void SwitchServer()
    {
        Debug.Log(">>>>>>>>>>>>>>>:SwitchServer");
        // Input is blocked while the new selection is drawn and held until the delayed close runs.
        Blocker.Instance.Block = true;
        RefreshView();
        // After 0.2 seconds the page goes back to the previous page, and only then is input
        // released.
        Single<TimerMgr>.Instance.Wait(0.2f, delegate
                    {
                        Close();
                        Blocker.Instance.Block = false;
                    });
    }

    private void Close()
    {
        // Returns to the page that was shown before this one.
        Single<UIHandler>.Instance.ShowLastPage();
    }
}
