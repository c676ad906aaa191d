using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// The rules panel of an achievement made of others (type 1000): the achievements it asks for,
/// one a line, green once complete; the dark background grows with the list.
/// </summary>
public class AchievementRules : Node
{
    public const int Margin = 20;
    public UISprite blackBg;
    public UILabel rulesLabel;

    public void SetInfo(List<int> taskIds)
    {
        List<string> lines = new List<string>();
        foreach (int id in taskIds)
        {
            if (!StaticDatar.G.m_achieveTask_dic.ContainsKey(id))
            {
                continue;
            }
            string name = StaticDatar.G.m_achieveTask_dic[id].name;
            lines.Add(Single<AchievementData>.Instance.CheckComplete(id) ? Utility.GreenColor(name) : Utility.GreyColor(name));
        }
        rulesLabel.text = string.Join("\n", lines.ToArray());
        blackBg.height = (int)rulesLabel.printedSize.y + Margin;
    }
}
