/*
 * Draws a class portrait and its head frame.
 */
using UnityEngine;
using ResourceLoad;
using GameCore;
using NetworkFrame;

public class PortraitUnit : Node
{
    public UISprite icon;
    public UISprite circle;

    public void SetInfo(int zhiye, int headFrame = 0)
    {
        // A negative class id hides the portrait; the sprite name is still set.
        Go.SetActive(zhiye >= 0);
        // For example, class 3 gives sprite "zhiye03".
        icon.spriteName = "zhiye0" + zhiye;

        AtlasBank.Instance.SetSprite(circle, StaticDatar.G.m_HeadFrame_dic.GetElement(headFrame).icon, AtlasBank.ATALSTYPE.COMMON2);
    }
}
