/*
 * Holds the data for one rune node and derives its name, description, slot and locked state from
 * static tables each time one is read. RawInfo maps RuneId through m_NSkillFw_dic to a skill id
 * and rune slot. It returns the first non-null entry in that skill's Coll whose r_p equals the
 * slot, or null.
 */
using UnityEngine;
using GameCore;

public class RuneNodeModel : SelectableModel
{
    public int RuneId;
    public string Icon;
    public int LimitLevel;
    public bool IsSelected;
    public RuneState State;

    public JDNSkillSub RawInfo()
    {
        int skillId = StaticDatar.G.m_NSkillFw_dic.GetElement(RuneId).skill.id;
        int runePos = StaticDatar.G.m_NSkillFw_dic.GetElement(RuneId).pos;
        JDNSkill skillTable = SkillHelper.Table.GetElement(skillId);
        JDNSkillSub rawInfo = null;
        for (int i = 0; i < skillTable.Coll.Count; i++)
        {
            if (skillTable.Coll[i] != null && skillTable.Coll[i].r_p == runePos)
            {
                rawInfo = skillTable.Coll[i];
                break;
            }
        }
        
        return rawInfo;
    }

    public int Pos { get { return StaticDatar.G.m_NSkillFw_dic.GetElement(RuneId).pos; } }

    public string Name
    {
        get
        {
            // RawInfo scans the table once per call, so this getter scans it twice.
            if (RawInfo() != null)
                return RawInfo().n;
            else
                return string.Empty;
        }
    }

    public string Description(int lv)
    {
        if (RawInfo() != null)
        {
            // The text from ProcessFormula for level lv is prefixed with
            // Utility.DescriptionLabelColorStr.
            return Utility.DescriptionLabelColorStr + BasicHelper.ProcessFormula(RawInfo().d, lv);
        }
        else
            return string.Empty;
    }

    public bool IsLocked
    {
        // Locked while LimitLevel exceeds the owning skill's level, e.g. LimitLevel 5 with skill
        // level 4 is locked, and with 5 it is not.
        get { return (LimitLevel > GameInfo.UserInfo.GetSkillLevel(StaticDatar.G.m_NSkillFw_dic.GetElement(RuneId).skill.id)); }
    }

}
