/*
 * Lists the player's offline PvP fight logs. RefreshView turns the logs held in the controller's
 * last state into node models through LogConvertor. It then hands them to the pooled list that
 * shows OfflinePvpLogNode rows, and shows an empty hint when there are none.
 */
using GameCore;
using ValneLix;
using NetworkFrame;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The view for Pvp log page
/// </summary>
public class OfflinePvpLogPage : View
{
    [UIComponent("EmptyHintLabel")]
    private GameObject mEmptyHintLabelObj;
    [UIComponent("CloseButton")]
    private UIButton mCloseBtn;
    [UIComponent("LogList")]
    private UIPoolList mLogPoolList;
    [UIComponent("LogNode")]
    private GameObject mLogNodeObject;
    private List<OfflinePvpLogNodeModel> mLogModelList = new List<OfflinePvpLogNodeModel>();

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        // The template node gets its view script here and is hidden, so only copies made by the
        // list appear.
        mLogNodeObject.AddComponent<OfflinePvpLogNode>();
        mLogNodeObject.SetActive(false);
        EventDelegate.Set(mCloseBtn.onClick, () =>
        {
            Single<UIHandler>.Instance.ShowLastPage();
        });
    }

    public override void RefreshView()
    {
        base.RefreshView();
        // The same model list instance is passed by ref and refilled on every refresh.
        OfflinePvpController.Instance.LastState.logs.ConvertToList(ref mLogModelList, LogConvertor);
        mLogPoolList.Initialize(mLogModelList, UIPoolList.E_ScrollOption.ResetToZero);

        mEmptyHintLabelObj.SetActive(mLogModelList.Count == 0);
    }

    private void LogConvertor(OfflinePvpFightLogInfo data, OfflinePvpLogNodeModel target)
    {
        target.UID = data.uid;
        // A null sort becomes an empty list, so the node's Count check never meets null and simply
        // hides the rank change.
        target.FromTo = data.sort ?? new List<int>();
        target.ID = data.uid;
        target.IsWin = (data.win == 1);
        target.Level = data.lv;
        target.Name = data.name;
        target.Occupation = data.zhiye;
        System.TimeSpan time = ServerTime.Now - Single<ServerTime>.Instance.ConvertFromTimestamp(data.time);
        // Under one day (86400 seconds) the age is shown as a localized duration. Otherwise it is
        // shown as whole days plus the leftover hours, so 90000 seconds gives 1 day and 1 hour.
        if (time.TotalSeconds < 86400)
        {
            target.Time = string.Format(Localization.Get("OfflinePvpTimeBefore"), time.ToStringWithoutS(TimeFormatType.Localized));
        }
        else
        {
            string format = Localization.Get("DayTimeDetailWithoutMSFormat");
            target.Time = string.Format(Localization.Get("OfflinePvpTimeBefore"), string.Format(format, (int)time.TotalDays, time.Hours));
        }

    }
}
