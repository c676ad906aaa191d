/*
 * Renders one server-group tab and switches the current group: SetInfo highlights the tab when its
 * name equals SelectServerState.curGroup, and OnSelectGroup stores a different group there and
 * broadcasts SwitchGroup.
 */
using System;

using GameCore;
using ResourceLoad;

using UnityEngine;

using NetworkFrame;

public class SelectServerGroupNode : Node
{
    public override void SetInfo(object obj)
    {
        string nodeName = obj as string;
        groupName = nodeName;
        info_Label.text = nodeName;
        if (nodeName.Equals(Single<SelectServerState>.Instance.curGroup))
        {
            bg.spriteName = "login_select";
            info_Label.color = Color.white;
        }
        else
        {
            bg.spriteName = "common_frame06";
            info_Label.color = Single<GameInfo>.Instance.FontBlueColor;
        }
    }

    public UISprite bg;
    public UILabel info_Label;
    string groupName;

    public void OnSelectGroup()
    {
        // Clicking the already current group sends no event.
        if (!Single<SelectServerState>.Instance.curGroup.Equals(groupName))
        {
            Single<SelectServerState>.Instance.curGroup = groupName;
            Single<EventManager>.Instance.SendEvent("SwitchGroup");
        }
    }
}
