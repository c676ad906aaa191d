/*
 * Fills one player row with a portrait, name, level and, when present, a career label.
 */
using UnityEngine;
using ResourceLoad;
using GameCore;
using NetworkFrame;

public class PlayerUnit : Node
{
    public PortraitUnit portrait;
    public UILabel name;
    public UILabel level;
    public UILabel career;

    public void SetInfo(UnionMember member)
    {
        // Uses head frame 0 for every row.
        portrait.SetInfo(member.zhiye, 0);
        name.text = member.name;
        level.text = "Lv " + member.lv;

        // career is optional on the prefab; rows without it skip the lookup.
        if (career != null)
        {
            career.text = Single<GameInfo>.Instance.GetCareerByID(member.zhiye);
        }
        

    }
}
