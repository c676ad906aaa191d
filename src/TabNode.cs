/*
 * A tab button that draws selected, unselected or closed states and broadcasts its index when
 * clicked.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;
using NetworkFrame;
using System;

public class TabNode : Node
{
    public UISprite BgSprite;
    public UISprite DotSprite;
    public UILabel TabName;
    public UISprite DotBgSprite;

    public Color UnselectedColor;
    public Color UnSelectedLabelColor;

    public Color ClosedBgColor;
    public Color ClosedLabelColor;
    public Color ClosedDotColor;

    public BoxCollider mCollider;
    public int index;

    void Start()
    {

    }
    /// <summary>
    /// Turning the tab off clears the Blocker's block flag.
    /// </summary>
    void OnDisable()
    {
        Blocker.Instance.Block = false;
    }

    public void SetState(bool selected, bool closed = false)
    {
        // The dot follows selected even when the tab is closed.
        DotSprite.gameObject.SetActive(selected);

        if (closed)
        {
            BgSprite.color = ClosedBgColor;
            TabName.color = ClosedLabelColor;
            DotBgSprite.color = ClosedDotColor;

            // A closed tab has its collider turned off so it takes no clicks.
            mCollider.enabled = false;
        }
        else
        {
            BgSprite.color = selected ? Color.white : UnselectedColor;
            TabName.color = selected ? Color.white : UnSelectedLabelColor;

            mCollider.enabled = true;
        }
        

    }

    public void OnSelectClick()
    {
        // Other code listening for "TABNODEEVENT" receives this tab's index.
        Single<EventManager>.Instance.SendEvent<int>("TABNODEEVENT", index);


    }

 
}
