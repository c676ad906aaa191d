/*
 * Tints the tab's whole object tree white when its TabModel is selected and a fixed gray
 * otherwise, after the base refresh runs.
 */
using GameCore;
using UnityEngine;


public class CharInfoTabView : TabView
{
    Color mGrayColor = new Color(0.596f,0.596f,0.596f);

	public override void Refresh ()
	{
        base.Refresh();

        if (!TabModel.IsSelected)
        {
            Utility.SetColor(gameObject.transform, mGrayColor, false);
        }
        else
        {
            Utility.SetColor(gameObject.transform, Color.white, false);
        }
	}
}
