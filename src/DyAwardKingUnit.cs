/*
 * Fills the arena rank reward panel. The bottom text comes from the reward table row of the
 * current event id. Each arena king entry goes to the node at the same index, so nodes must hold
 * at least as many entries as the list.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class DyAwardKingUnit : View
{
    public List<DyAwardKingNode> nodes;
    public UILabel bottomTip;
    public void JumpTo()
    {
        Single<UIHandler>.Instance.ShowPage("ArenaPage&1");
    }


    public override void RefreshView()
    {
        bottomTip.text = StaticDatar.GetSingle().m_rewardTable_dic.GetElement(Single<DynamicData>.Instance.current_id).botton_desc;
        for (int i = 0;i<StaticDatar.GetSingle().m_ArenaKing_list.Count;i++)
        {
            nodes[i].SetInfo(StaticDatar.GetSingle().m_ArenaKing_list[i]);
        }
        
    }
}
