/*
 * Makes a list of buttons act as a single-select tab group. Init stores the sprite names and wires
 * each button i to OnSwitch(i), and it must run before any clicks. OnSwitch records the index,
 * restyles every sprite and label pair, and broadcasts "SwitchGroupBtn" with the index.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;
using System;

public class GroupBtns : MonoBehaviour
{
    public List<UIButton> btns;
    public List<UISprite> sprites;
    public List<UILabel> labels;
    int curIndex;
    string selectSprite;
    string normalSprite;
    public void Init(int index = 0, string normal_sprite = "common_frame_bg", string select_sprite = "login_select")
    {
        curIndex = index;
        selectSprite = select_sprite;
        normalSprite = normal_sprite;
        // Only four callbacks exist, so btns can hold at most four entries; a fifth would index
        // past this array.
        EventDelegate.Callback[] Callback = new EventDelegate.Callback[]{
        delegate (){
            OnSwitch(0);
        }, delegate (){
            OnSwitch(1);
        }, delegate (){
            OnSwitch(2);
        }, delegate (){
            OnSwitch(3);
        }};
        for (int i = 0; i < btns.Count; i++)
        {
            EventDelegate.Set(btns[i].onClick, Callback[i]);
        }
        RefreshView();
    }

    private void RefreshView()
    {
        // labels is indexed with the same i, so it needs at least as many entries as sprites.
        for (int i = 0; i < sprites.Count; i++)
        {
            if (curIndex == i)
            {
                // The selected tab gets the select sprite and white text; the others get the
                // normal sprite and GameInfo's FontBlueColor.
                sprites[i].spriteName = selectSprite;
                labels[i].color = Color.white;
            }
            else
            {
                sprites[i].spriteName = normalSprite;
                labels[i].color = Single<GameInfo>.Instance.FontBlueColor;
            }
        }
    }

    public void OnSwitch(int index)
    {
        curIndex = index;
        this.RefreshView();
        // Listeners receive the new index after the visuals have already been updated.
        Single<EventManager>.Instance.SendEvent<int>("SwitchGroupBtn",curIndex); 
    }
}
