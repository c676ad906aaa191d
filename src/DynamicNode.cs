/*
 * Fills one event-tab row from a JDrewardTable: title, a banner texture loaded through a callback,
 * a hot frame effect, a selection highlight, a coloured tag chosen by csign, and a "!" badge. The
 * highlight and the badge are both read from the shared DynamicData state. Select broadcasts this
 * row's id as "SwitchDynamicTab", which DynamicPage listens for to change the shown tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;
using ResourceLoad;
public class DynamicNode : Node
{
    public UITexture icon;
    public UILabel title;
    public UILabel state_tip;
    public UISprite select;
    public UISprite bg;
    public TipNumer tipNumber;
    string id;

    public GameObject frameEff;
    public GameObject flag;
    public UISprite flagSprite;
    public override void SetInfo(System.Object o)
    {
        // The caller must pass a JDrewardTable, since any other object casts to null and the read
        // of t.id would then throw.
        JDrewardTable t = o as JDrewardTable;
        id = t.id;

        select.enabled = false;
        title.text = t.name;
        state_tip.text = string.Empty;

        // The fallback name is written into the shared table object itself, so later readers of
        // t.icon also see it.
        if (string.IsNullOrEmpty(t.icon))
        {
            t.icon = "b01";
        }
        // The texture is set only when the loader calls back, not during SetInfo itself.
        TextureHandler.Instance.LoadDynamicBannerByName(t.icon, delegate(Texture2D tex)
        {
            icon.mainTexture = tex;
        });
        frameEff.SetActive(t.hot == 1);
        // Only the row whose id equals DynamicData.current_id is highlighted, so at most one row
        // is selected.
        if (id == DynamicData.Instance.current_id)
        {
            select.enabled = true;
        }
        else
        {
            select.enabled = false;
        }
        // A csign of 0 hides the flag, and 1 to 4 show it with a localized word, with one colour
        // for both flag and text. Any other value leaves the flag as this node last had it, with
        // the text cleared above.
        switch (t.csign)
        {
            case 0:
                state_tip.text = string.Empty;
                flag.SetActive(false);
                break;
            case 1:
                flag.SetActive(true);
                state_tip.text = Localization.Get("Gratia");
                flagSprite.color = state_tip.color = Utility.GetQualityColor(Utility.QualityColor.QC_Green);
                break;
            case 2:
                flag.SetActive(true);
                state_tip.text = Localization.Get("Welfare");
                flagSprite.color = state_tip.color = Utility.GetQualityColor(Utility.QualityColor.QC_Blue);
                break;
            case 3:
                flag.SetActive(true);
                state_tip.text = Localization.Get("Hot");
                flagSprite.color = state_tip.color = Utility.GetQualityColor(Utility.QualityColor.QC_Yellow);
                break;
            case 4:
                flag.SetActive(true);
                state_tip.text = Localization.Get("Recommended");
                flagSprite.color = state_tip.color = Utility.GetQualityColor(Utility.QualityColor.QC_Red);
                break;
        }

        flagSprite.MakePixelPerfect();

        // The badge is "!" when DynamicData reports a notification for this tab, and empty
        // otherwise.
        bool isTip = DynamicData.Instance.CheckNotification(t.id);
        tipNumber.Show(isTip ? "!" : string.Empty);

        // Names the object by list position, so index 3 gives "DynamicNode_3".
        Go.name = "DynamicNode_" + NodeIndex;
    }

    void OnDisable()
    {
        TimerMgr.Instance.Remove("DyUnitTimer_" + id);
    }

    public void Select()
    {
        // DynamicPage ignores this event when the id is already the current tab.
        EventManager.Instance.SendEvent<string>("SwitchDynamicTab", id);
    }
}
