/*
 * Lists the current group's tasks as pooled AchieveNode rows and handles claiming. Rows send
 * SwitchAchieveState and ReceiveAchieveTask events; this view subscribes to them in Awake and
 * drops them in OnDestroy. A claim blocks input, sends the request, syncs user data and refreshes
 * page notifications, then either switches group or rebuilds the list, and finally unblocks.
 * RefreshView filters the tasks, sorts them with compare and fills the rows in a deferred
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class AchieveSubView : MonoBehaviour 
{
    public GameObject AchieveNode;
    public Transform AchieveRoot;
    List<AchieveNode> AchieveNodes = new List<AchieveNode>();
    List<JDachieveTask> tasks = new List<JDachieveTask>();
    public UIScrollBar scrollBar;
	
    private AchievementPage page;
    
	public UITable rightTable;

	public AchieveUnit achieveUnit;

    int cur_open_id;
    void Awake()
    {
        // The template stays hidden; rows are cloned from it.
        AchieveNode.SetActive(false);
        Single<EventManager>.Instance.AddListener<int>("ReceiveAchieveTask",OnReceiveAchieveTask);
        Single<EventManager>.Instance.AddListener<int>("SwitchAchieveState", SwitchAchieveState);
    }
    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("ReceiveAchieveTask", OnReceiveAchieveTask);
        Single<EventManager>.Instance.RemoveListener<int>("SwitchAchieveState", SwitchAchieveState);
    }


    void SwitchAchieveState(int id)
    {
        // Remembered so a reset refresh can reapply the open row.
        cur_open_id = id;
        foreach (var node in AchieveNodes)
        {
            node.RefreshState(id);
        }
        // Rows change height when they expand, so the table is repositioned.
        rightTable.Reposition();
    }

    void ReveiveAward(int id)
    {
        var args = new NetworkFrame.NetworkArgument();
        args.AddParam("$id", GameInfo.Cookie);
        args.AddParam("id", id.ToString());

        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_ACHIEVEMENT_RECEIVE, args, (uint msgId, object msg) =>
        {
            var retMsg = msg as NetworkFrame.NetMsg;
            GameInfo.SyncUserDataAndShow(retMsg.cache, true, string.Empty);
            if (page == null) { page = UIHandler.Instance.GetPageInfo("AchievementPage").view as AchievementPage; }
            page.RefreshNotification();

			int groupId = StaticDatar.GetSingle().m_achieveTask_dic.GetElement(id).group;
			int next_id = Single<AchievementData>.Instance.GetNextGroupID(groupId);
			// A positive next group id switches groups. Otherwise the current list is rebuilt with
			// reset.
			if (next_id > 0)
            {
            	Debug.Log ("next_id" + next_id);
                Single<EventManager>.Instance.SendEvent("SwitchAchieveType", next_id);
            }else{
                RefreshView(true);
            }

            Blocker.Instance.Block = false;
        });
    }

    public void OnReceiveAchieveTask(int id)
    {
        Blocker.Instance.Block = true;
        ReveiveAward(id);
    }

    /// <summary>
    /// Order: completed with checkReceive false first, then incomplete, then completed and
    /// received, each by ascending id. E.g. id 5 pending, id 3 incomplete and id 1 received sort as
    /// 5, 3, 1.
    /// </summary>
    int compare(JDachieveTask _l, JDachieveTask _r)
    {
        bool recive_l = Single<AchievementData>.Instance.CheckComplete(_l.id);
        bool _recive_l = Single<AchievementData>.Instance.checkReceive(_l.id);

        bool recive_r = Single<AchievementData>.Instance.CheckComplete(_r.id);
        bool _recive_r = Single<AchievementData>.Instance.checkReceive(_r.id);

        bool pending_l = recive_l && !_recive_l;
        bool pending_r = recive_r && !_recive_r;

        if (!pending_l && pending_r) return 1;
        else if (pending_l && !pending_r) return -1;
        else if (recive_l && !recive_r) return 1;
        else if (!recive_l && recive_r) return -1;
        else return _l.id < _r.id ? -1 : (_l.id > _r.id ? 1 : 0);
    }

    public void RefreshView(bool reset)
    {
		achieveUnit.SetInfo(Single<AchievementData>.Instance.curGroup);
        tasks.Clear();
        // Selection and row filling run later through TimerMgr.Wait(0), after tasks is cleared
        // here.
        TimerMgr.Instance.Wait(0, () =>
        {
            tasks.Clear();
            int group = 0;
            foreach (JDachieveTask task in Single<AchievementData>.Instance.Achieves)
            {
                // Keeps one task per tag run in the current group. A received task is dropped when
                // hasNextOne is true, and once a task is taken, the rest with the same tag are
                // skipped.
                if (!Single<AchievementData>.Instance.isCurGroup(task.group))
                    continue;
                if (Single<AchievementData>.Instance.checkReceive(task.id))
                {
                    if (Single<AchievementData>.Instance.hasNextOne(task.id))
                        continue;
                }
                if (group == task.tag)
                {
                    continue;
                }
                group = task.tag;
                tasks.Add(task);
            }
            tasks.Sort(compare);
            int i = 0;
            foreach (JDachieveTask task in tasks)
            {
                if (i >= AchieveNodes.Count)
                {
                    GameObject go = UIHandler.Instance.Instantiate(this.AchieveNode, AchieveRoot);
                    AchieveNodes.Add(go.GetComponent<AchieveNode>());
                }
                AchieveNodes[i].Go.SetActive(true);

                AchieveNodes[i].SetInfo(task, reset);

                i++;
            }
            for (; i < AchieveNodes.Count; i++)
            {
                AchieveNodes[i].gameObject.SetActive(false);
            }
            // On reset, reapplies the remembered open row and scrolls back to the start.
            if (reset)
            {
                 SwitchAchieveState(cur_open_id);
                 scrollBar.value = 0;
            }
        });
    }
}
