using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// The achievements: the overview of the five groups, or one group's tasks once a group tab is
/// picked (the page argument may name the group to open on). Tabs show a marker where a reward
/// waits to be claimed.
/// </summary>
public class AchievementPage : View
{
    public AchieveMainView mainView;
    public AchieveSubView subView;
    public List<AchieveSubNode> groupNodes = new List<AchieveSubNode>();

    void Awake()
    {
        for (int i = 0; i < groupNodes.Count; i++)
        {
            groupNodes[i].SetInfo((i + 1) * 100);
        }
        Single<EventManager>.Instance.AddListener<int>("SwitchAchieveType", SwitchGroup);
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("SwitchAchieveType", SwitchGroup);
    }

    public override void RefreshView()
    {
        int group = 0;
        if (!string.IsNullOrEmpty(arg) && int.TryParse(arg, out group) && group > 0)
        {
            SwitchGroup(group);
            return;
        }
        subView.gameObject.SetActive(false);
        mainView.gameObject.SetActive(true);
        mainView.RefreshView();
        RefreshNotification();
    }

    void SwitchGroup(int group)
    {
        Single<AchievementData>.Instance.curGroup = group;
        mainView.gameObject.SetActive(false);
        subView.gameObject.SetActive(true);
        foreach (AchieveSubNode node in groupNodes)
        {
            node.Select(group);
        }
        subView.RefreshView(true);
        RefreshNotification();
    }

    public void RefreshNotification()
    {
        foreach (AchieveSubNode node in groupNodes)
        {
            node.CheckNotification();
        }
    }

    public static bool ShowNotification()
    {
        return Single<AchievementData>.Instance.HasPending();
    }
}
