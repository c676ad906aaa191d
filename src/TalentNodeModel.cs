/*
 * Selection model for one talent node, filled from the talent table and the player's info for a
 * given position.
 */
using UnityEngine;

public class TalentNodeModel : SelectableModel
{
    public TalentNodeStyle Style;
    public int TalentId;
    public Vector3 MapPos = Vector3.one;
    public int UnlockedLv;
    public string Icon;
    public bool IsGray;
    public bool IsLocked;
    public string Name;

    public void Initialize(int talentId, int pos)
    {
        Style = TalentNodeStyle.Border;
        // ID holds the position, not the talent id, so a selection identifies the column.
        ID = pos;
        TalentId = talentId;
        // A talent missing from the table gets a "-" icon and an empty name instead of throwing.
        Icon = TalentHelper.Table.ContainsKey(talentId) ? TalentHelper.Table.GetElement(talentId).icon.ToString() : "-";
        IsLocked = TalentHelper.IsTalentLocked(GameCore.GameInfo.UserInfo, pos);
        UnlockedLv = TalentHelper.UnlockedLv(GameCore.GameInfo.UserInfo.Occupation, pos);
        Name = TalentHelper.Table.ContainsKey(talentId) ? TalentHelper.Table.GetElement(talentId).name : string.Empty;
    }
}
