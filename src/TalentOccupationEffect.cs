/*
 * Binds its fields through UIComponentAttribute on Awake. SetFrontWidget points all four glow sort
 * behaviours at one widget, so every glow layer sorts against it.
 */
using UnityEngine;
using GameCore;

public class TalentOccupationEffect : MonoBehaviour
{
    public UISortBehavior mGlowSort;
    public UISortBehavior mGlowSort2;
    public UISortBehavior mGlowSort3;
    public UISortBehavior mGlowSort4;

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
    }

    public void SetFrontWidget(UIWidget widget)
    {
        mGlowSort.widgetInFrontOfMe = widget;
        mGlowSort2.widgetInFrontOfMe = widget;
        mGlowSort3.widgetInFrontOfMe = widget;
        mGlowSort4.widgetInFrontOfMe = widget;
    }


}
