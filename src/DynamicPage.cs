/*
 * Runs the event panel: a scroll list of tabs on one side and, for the chosen tab, a sub-view with
 * title, description, time limit and style banner. RefreshView syncs DynamicData, rebuilds the
 * list from GetTabs(true), applies a one-time requested tab from arg, scrolls to it and draws the
 * tab. Clicking a row raises "SwitchDynamicTab", which stores the new current_id, redraws the list
 * and calls RefreshTabView. Sub-views are created once per unit name and kept in units, and only
 * the current one stays active. ShowNotification is static and folds all tab badges into one
 * "TAG_DynamicPage" event.
 */
using GameCore;
using UnityEngine;
using System;
using System.Collections.Generic;
using ResourceLoad;
public class DynamicPage : View
{
    public ScrollViewHelper viewHelper;
    public UILabel title;
    public UILabel tip;
    public GameObject TimeLimit;
    public UILabel Time;
    public Dictionary<string, GameObject> units = new Dictionary<string, GameObject>();
    public Transform root;
    public UITexture style_texture;
    private string DyUnitName = string.Empty;

    void Awake()
    {
        // The listener is added in Awake and removed in OnDestroy, so it lives exactly as long as
        // the page.
        EventManager.Instance.AddListener<string>("SwitchDynamicTab", SwitchDynamicTab);
        TimeLimit.SetActive(false);
    }

    void OnDestroy()
    {
        EventManager.Instance.RemoveListener<string>("SwitchDynamicTab", SwitchDynamicTab);
    }

    void SwitchDynamicTab(string id)
    {
        // Clicking the tab that is already shown does nothing, which avoids a full redraw.
        if(DynamicData.Instance.current_id == id)
        {
            return;
        }
        DynamicData.Instance.current_id = id;
        UIHandler.Instance.GetPageInfo("DynamicPage").pop = false;
        // The list is redrawn after current_id changes, since each DynamicNode takes its highlight
        // from current_id.
        viewHelper.RefreshView(true);
        RefreshTabView();
    }

    void RefreshTabView()
    {
        // The record comes from GetTabs(false) at CurrentIndex, so that index must be in range of
        // that list or the lookup throws.
        JDrewardTable t = DynamicData.Instance.GetTabs(false)[DynamicData.Instance.CurrentIndex];

        // The previous unit is hidden only when the new tab uses a different unit name.
        if(!string.IsNullOrEmpty(DyUnitName) && DyUnitName != DynamicData.Instance.CurUnitName && units.ContainsKey(DyUnitName))
        {
            units[DyUnitName].SetActive(false);
        }

        DyUnitName = DynamicData.Instance.CurUnitName;

        View view = null;
        // A cached unit is reactivated. Otherwise one is created once, placed under root at zero
        // offset and unit scale, given the page's components, and cached by name. A null instance
        // caches nothing and leaves view null.
        if (units.ContainsKey(DyUnitName))
        {
            units[DyUnitName].SetActive(true);
            view = units[DyUnitName].GetComponent<View>();
        }
        else
        {
            GameObject go = UIHandler.Instance.GetUnitInstance(DyUnitName);
            if (go != null)
            {
                view = go.GetComponent<View>();
                view.Trans.parent = root;
                view.Trans.localPosition = Vector3.zero;
                view.Trans.localScale = Vector3.one;
                view.ComponentsParent = components;
                units.Add(DyUnitName, go);
            }
        }

        // Every cached unit except the current one is hidden, not only the one shown last.
        foreach (KeyValuePair<string, GameObject> kvp in units)
        {
            if (!kvp.Key.Equals(DyUnitName))
            {
                kvp.Value.SetActive(false);
            }
        }

        string timeTip = DynamicData.Instance.GetTimeDes(t.id);
        // An empty time description hides the whole time-limit row.
        if (String.IsNullOrEmpty(timeTip))
        {
            TimeLimit.SetActive(false);
        }
        else
        {
            TimeLimit.SetActive(true);
            Time.text = timeTip;
        }

        title.text = t.name;
        tip.text = t.desc;
        if (view != null)
        {
            view.RefreshView();
        }
        // A tab with no style falls back to a fixed banner name.
        string txName = string.IsNullOrEmpty(t.style) ? "style01" : t.style;
        TextureHandler.Instance.LoadDynamicBannerByName(txName, delegate(Texture2D tex)
        {
            style_texture.mainTexture = tex;
        });
    }

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    public void OnClose()
    {
        UIHandler.Instance.ShowLastPage();
    }

    public static void ShowNotification()
    {
        // The badge is "!" as soon as one tab in GetTabs(true) has a notification, and the loop
        // stops there. An empty string clears the badge.
        string isTip = string.Empty;
        List<JDrewardTable> tabDataList = DynamicData.Instance.GetTabs(true);
        foreach (JDrewardTable tabData in tabDataList)
        {
            if (DynamicData.Instance.CheckNotification(tabData.id))
            {
                isTip = "!";
                break;
            }
        }

        EventManager.Instance.SendEvent<string>("TAG_DynamicPage", isTip);
    }

    public override void RefreshView()
    {
        // All list and view work waits until SyncData calls back with fresh data.
        DynamicData.Instance.SyncData(delegate()
        {
            viewHelper.Data.Clear();
            foreach (JDrewardTable t in DynamicData.Instance.GetTabs(true))
            {
                viewHelper.Data.Add(t);
            }
            //优先指定指定的标签
            if (!string.IsNullOrEmpty(arg))
            {
                // The requested tab is used once, and clearing arg lets later refreshes keep
                // whatever tab current_id holds.
                DynamicData.Instance.current_id = arg;
                arg = string.Empty;
            }
            viewHelper.Init(ScrollViewHelper.ScrollType.NoOperation);
            // SetIndex runs after Init, so the list is scrolled to the current tab before its
            // details are drawn.
            viewHelper.SetIndex(DynamicData.Instance.CurrentIndex);
            RefreshTabView();
        });
    }
}
