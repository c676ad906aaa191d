/*
 * One group tab. SetInfo loads the group's name and id, and CheckNotification shows a tip marker
 * when the group holds a rewardable task. A click sends SwitchAchieveType with the group id, and
 * Select whitens the matching tab and greys the rest.
 */
using UnityEngine;
using GameCore;

public class AchieveSubNode : Node {

    public GameObject TipInfo;
    public UILabel Name;
    int id;
    public bool state;
    public UISprite select_sprite;

    public void SetInfo(int _id)
    {
		JDachieveGroup jdachieveGroup = StaticDatar.GetSingle().m_achieveGroup_dic.GetElement(_id);
        Name.text = jdachieveGroup.name;
        id = jdachieveGroup.id;
    }

    public bool CheckNotification()
    {
        bool hasNotify = false;
        int group = 0;
        foreach (JDachieveTask task in Single<AchievementData>.Instance.Achieves)
        {
            if (task.group != id)
                continue;
            // Once a task in a tag run is incomplete, the rest of that run is skipped. A complete
            // task whose checkReceive is false sets the marker.
            if (group == task.tag || !Single<AchievementData>.Instance.CheckComplete(task.id))
            {
                group = task.tag;
                continue;
            }
            if(Single<AchievementData>.Instance.checkReceive(task.id))
                continue;
            hasNotify = true;
            break;
        }
        TipInfo.SetActive(hasNotify);
        return hasNotify;
    }

    public void OnBtnClick()
    {
        Single<EventManager>.Instance.SendEvent<int>("SwitchAchieveType", id);
    }

    public void Select(int _id)
    {
        if (id == _id)
        {
            select_sprite.color = Color.white;
            Name.color = Color.white;
        }
        else
        {
            select_sprite.color = Color.gray;
            Name.color = Color.gray;
        }
    }

    public void UpdateTipState()
    {
        TipInfo.SetActive(state);
    }
}
