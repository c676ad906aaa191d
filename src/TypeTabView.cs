/*
 * Tab view that also shows its selection sprite only while its model is selected.
 */
using UnityEngine;
using GameCore;

public class TypeTabView : TabView
{
    [UIComponent("SelectSprite")]
    UISprite mSelectSprite;

    public override void Refresh()
    {
        base.Refresh();

        mSelectSprite.gameObject.SetActive(TabModel.IsSelected);
    }
}
