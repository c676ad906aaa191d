/*
 * Draws one day tab in the event page's tab list. It sets the names and the selection frame, and
 * shows a red dot when a task of that day is complete but unclaimed. It loads the banner icon and
 * locks days that have not started yet. A click on an unlocked tab selects it and makes the
 * current page rebuild through RefreshView.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

public class CarnivalTabNode : Node
{
    public UILabel tabName;
    public UILabel tabSubName;
    public UITexture icon;

    public GameObject tipInfo;
    public UISprite selectFrame;
    public GameObject lockObj;

    private bool isLock;

    public override void SetInfo(object data)
    {
        JDcarnival jd = data as JDcarnival;

        tabName.text = jd.dayname;
        tabSubName.text = jd.dayDesc;
        selectFrame.enabled = viewHelper.SelectIndex == NodeIndex;

        bool complete = false;
        int curDay = Single<CarnivalData>.Instance.TotalDays;

        List<JDcarnivalTask> list = Single<CarnivalData>.Instance.CarnivalTask.GetElement(jd.id);
        // The scan stops at the first task dated after TotalDays; it sets the dot as soon as it
        // finds one completed, unclaimed task.
        for (int i = 0; i < list.Count; i++)
        {
            JDcarnivalTask carnivalTask = list[i];
            if (curDay < carnivalTask.day)
            {
                break;
            }

            bool open = Single<AchievementData>.Instance.CheckComplete(carnivalTask.tar, carnivalTask.type, carnivalTask.key);
            if (open && !Single<DynamicData>.Instance.isReceivedExtend("carnivalTask", carnivalTask.id.ToString()))
            {
                complete = true;
                break;
            }
        }
        tipInfo.SetActive(complete);

        // An empty icon name is replaced by a fallback and written back into the shared data
        // object, so later calls see the fallback.
        if (string.IsNullOrEmpty(jd.icon))
        {
            jd.icon = "b04";
        }
        Single<ResourceLoad.TextureHandler>.Instance.LoadDynamicBannerByName(jd.icon, (tex) =>
            {
                icon.mainTexture = tex;
            });

        // A day is locked when its id is greater than TotalDays; with TotalDays 3, day 4 is locked
        // and day 3 is open.
        isLock = jd.id > Single<CarnivalData>.Instance.TotalDays;
        lockObj.SetActive(isLock);
    }

    public void OnClickBtn()
    {
        if (isLock)
        {
            Single<UIHandler>.Instance.ShowPopView(Localization.Get("CarnivalLocked"));
        }
        else
        {
            viewHelper.SelectIndex = NodeIndex;
            Single<UIHandler>.Instance.GetCurrentPageInfo().view.RefreshView();
        }
    }
}
