/*
 * Applies a static button-closure table to the UI. CheckInBtn blocks a button path whose op_style
 * is 3 or more and shows a message, while HideNode schedules timed hiding or disabling of the
 * buttons listed for a page. The page map is built lazily once static data is loaded and is
 * dropped by Release, so the next call rebuilds it.
 */
using System;
using System.Collections.Generic;
using GameCore;

public class FunctionSwitcher : Single<FunctionSwitcher>
{
    private Dictionary<string, List<JDButtonCloseList>> pageSubNodeList;

    private void Init()
    {
        if (StaticDatar.IsLoaded)
        {
            pageSubNodeList = new Dictionary<string, List<JDButtonCloseList>>();
            foreach (var item in StaticDatar.GetSingle().m_ButtonCloseList_list)
            {
                // Entries with op_style 0 take no part in page hiding.
                if (item.op_style == 0)
                    continue;  
                if (!pageSubNodeList.ContainsKey(item.page))
                {
                    pageSubNodeList.Add(item.page, new List<JDButtonCloseList>());
                }
                pageSubNodeList[item.page].Add(item);
            }
        }
    }

    public void Release()
    {
        pageSubNodeList = null;
    }

    public bool CheckInBtn(string path)
    {
        if (!StaticDatar.IsLoaded)
            return true;

        if (pageSubNodeList == null)
            Init();

        if (StaticDatar.GetSingle().m_ButtonCloseList_dic.ContainsKey(path))
        {
            JDButtonCloseList item = StaticDatar.GetSingle().m_ButtonCloseList_dic[path];
            // Styles 1 and 2 only hide or disable nodes, so the button itself still works.
            if (item.op_style < 3)
                return true;

            // An empty msg falls back to localized text 4907. Style 3 shows a confirm dialog, and
            // higher styles show a popup.
            string msg = string.IsNullOrEmpty(item.msg) ? Localization.Get(4907) : item.msg;
            if (item.op_style == 3)
                Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, msg);
            else
                Single<UIHandler>.Instance.ShowPopView(msg);
            return false;
        }
        return true;
    }

    void HideDelay(JDButtonCloseList btnClose)
    {
        // After btnClose.t elapses, style 1 hides the node by id and style 2 disables it; other
        // styles do nothing here.
        Single<TimerMgr>.Instance.GlobalWait(btnClose.t, () =>
            {
                if (btnClose.op_style == 1)
                    Single<GuideHelper>.Instance.Hide(btnClose.id);
                else if (btnClose.op_style == 2)
                    Single<GuideHelper>.Instance.DisableBtn(btnClose.id);
            });
    }

    public void HideNode(string pageName)
    {
        if (!StaticDatar.IsLoaded)
            return;

        if (pageSubNodeList == null)
            Init();

        if (pageSubNodeList.ContainsKey(pageName))
        {
            foreach (JDButtonCloseList item in pageSubNodeList[pageName])
            {
                HideDelay(item);
            }
        }
    }
}
