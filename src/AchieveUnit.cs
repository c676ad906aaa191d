/*
 * SetInfo counts the tasks of the given group in the achievement task list and how many of them
 * AchievementData reports complete. It then writes the group's name, the count as "cur/max" and
 * the fill fraction to whichever of the three widgets are set.
 */
using UnityEngine;

/// <summary>
/// One achievement group's progress: how many of its tasks are complete out of all of them.
/// </summary>
public class AchieveUnit : MonoBehaviour
{
    public UILabel Name;
    public UILabel progress_val;
    public UISprite progress;
    public int curNum;
    public int maxNum;

    public void SetInfo(int groupId)
    {
        curNum = 0;
        maxNum = 0;
        foreach (JDachieveTask task in Single<AchievementData>.Instance.Achieves)
        {
            if (task.group != groupId)
            {
                continue;
            }
            maxNum++;
            if (Single<AchievementData>.Instance.CheckComplete(task.id))
            {
                curNum++;
            }
        }
        if (Name != null && StaticDatar.G.m_achieveGroup_dic.ContainsKey(groupId))
        {
            Name.text = StaticDatar.G.m_achieveGroup_dic[groupId].name;
        }
        if (progress_val != null)
        {
            progress_val.text = curNum + "/" + maxNum;
        }
        if (progress != null)
        {
            // A group with no tasks gets an empty bar instead of a division by zero; 3 of 4
            // complete fills 0.75.
            progress.fillAmount = maxNum > 0 ? (float)curNum / maxNum : 0f;
        }
    }
}
