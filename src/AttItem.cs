/*
 * Shows one attribute row: its name and current value, plus a difference label that animates only
 * when a non-zero difference is supplied. A null or zero difference hides the label and stops the
 * tween.
 */
using GameCore;
using UnityEngine;

public class AttItem : Node
{
	public UILabel attName;

	public UILabel attVal;

	public UILabel attAddVal;

	public TweenAlpha anim;

	public void SetInfo(AttrEffect curEff, AttrEffect diffEff)
	{
		base.Go.SetActive(true);
		// Resetting the tween first means a reused row never starts mid-animation from its
		// previous use.
		this.anim.ResetToOriginer();

		this.attName.text = BasicHelper.AttrName(curEff, GameInfo.UserInfo);
		this.attVal.text = BasicHelper.EffectValue(curEff, true);
		if (diffEff == null || diffEff.val == 0)
		{
			this.anim.enabled = false;
			this.attAddVal.gameObject.SetActive(false);
		}
		else
		{
			this.attAddVal.gameObject.SetActive(true);
			this.attAddVal.text = BasicHelper.EffectValue(diffEff, true);
			this.anim.enabled = true;
		}
	}
}
