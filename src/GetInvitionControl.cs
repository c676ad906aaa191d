/*
 * Queues invitation popups and shows them one at a time, each for 2.5 seconds, reusing pop units
 * from a stack pool. RefreshView enqueues an entry and starts the cycle only when the control is
 * idle. When the timer expires, Update clears the working list and calls CheckMext, which shows
 * the next entry or hides the control if nothing is left. OnDisable returns the active units to
 * the pool and resets all state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;

public class GetInvitionControl : View 
{
    public GameObject unit;
    public Transform root;

    private Stack<InvitionPopUnit> idlePool = new Stack<InvitionPopUnit>();
    private List<InvitionPopUnit> workingList = new List<InvitionPopUnit>();
    private List<string> invitions = new List<string>();
    /// <summary>
    /// -1 marks idle; values of 0 or more time the popup currently shown.
    /// </summary>
    private float t = -1f;
    public UISprite Icon;
    void Awake()
    {
        unit.SetActive(false);
    }
    public override void RefreshView()
    {
        // Each refresh queues string.Empty as its info, so the queue counts requests rather than
        // carrying text.
        invitions.Add(string.Empty);
        if (t == -1f)
        {
            CheckMext();
        }
    }

    void Update() {
        if (t < 0)
        {
            return;
        }
        t += Time.deltaTime;
        if (t >= 2.5f)
        {
            // Every unit leaves workingList, but only those reporting isEnd are pushed back to
            // idlePool.
            for (int i = workingList.Count - 1; i >= 0; i--)
            {
                InvitionPopUnit unit = workingList[i];
                if (unit.isEnd)
                {
                    idlePool.Push(unit);
                }
                workingList.RemoveAt(i);
            }
            CheckMext();
        }
    }

    private void CheckMext()
    {
        if (invitions.Count > 0)
        {
            string info = invitions[0];
            invitions.RemoveAt(0);
            InvitionPopUnit popUnit = GetIdleUnit();
            popUnit.SetInfo(info);
            workingList.Add(popUnit);
            // Restarting t at 0 gives the new popup its full 2.5 seconds in Update.
            t = 0;
        }
        else if (workingList.Count == 0)
        {
            Single<UIHandler>.Instance.HideControl(UITemplateName.GetInvitionControl.ToString());
        }
    }


    void OnDisable() {
        foreach (InvitionPopUnit item in workingList)
        {
            idlePool.Push(item);
            item.Go.SetActive(false);
        }
        workingList.Clear();
        invitions.Clear();
        t = -1f;

    }

    private InvitionPopUnit GetIdleUnit()
    {
        if (idlePool.Count > 0)
        {
            return idlePool.Pop();
        }
        else
        {
            // When the pool is empty, a new copy of the template unit, which Awake deactivated, is
            // created under root.
            return Single<UIHandler>.Instance.Instantiate(unit, root).GetComponent<InvitionPopUnit>();
        }
    }

    //设置头像
    public void SetIcon(string _icon) {
            Icon.spriteName = _icon;
    }


}
