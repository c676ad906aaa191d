/*
 * Refreshes like its base node, then shows the line sprite only when the data index is -1.
 */
using UnityEngine;

public class AmbitEffectNode : DotEffectNode {
	[UIComponent("LineSprite", UIComponentAttribute.E_KeyType.Name, true)]
	public GameObject LineObj;

	public override void Refresh ()
	{
		base.Refresh ();

		this.LineObj.SetActive (this.Data.Index == -1);
	}
}
