/*
 * The dungeon list (the adventure page's dungeon entry): one node a dungeon (raid row), which opens
 * its detail page. Opened again as "UnderPage&<id>" after a dungeon's fight.
 */
using UnityEngine;
using GameCore;

public class UnderPage : View
{
    public UIGrid m_grid;
    public GameObject m_node;
    public UILabel m_count_label;

    public override void RefreshView()
    {
        m_count_label.text = Single<UnderState>.Instance.CountInfo;
        if (m_grid.transform.childCount > 1)
        {
            return;
        }
        foreach (JDraid raid in StaticDatar.G.m_raid_list)
        {
            GameObject go = NGUITools.AddChild(m_grid.gameObject, m_node);
            go.name = "Under" + raid.id;
            go.SetActive(true);
            go.GetComponentInChildren<UILabel>().text = raid.name;
            int id = raid.id;
            EventDelegate.Add(go.GetComponent<UIButton>().onClick, delegate() { Enter(id); });
        }
        m_grid.Reposition();
    }

    void Enter(int _id)
    {
        Single<UnderState>.Instance.current_under_id = _id;
        Single<UIHandler>.Instance.ShowPage("UnderDetailPage");
    }
}
