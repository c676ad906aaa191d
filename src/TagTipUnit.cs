/*
 * Turns a string key into a tag chip: "must", "exp" and "honors" get a colored background with
 * white text, their "dis" forms get grey background and text, and any other value, including
 * non-string data, hides the unit.
 */
using UnityEngine;
public class TagTipUnit : Node
{
	public UISprite tagBg;
	public UILabel tagTip;
	public override void SetInfo(object data)
	{
		string text = data as string;
		// data that is not a string becomes null, and a null switch value falls to default.
		switch (text)
		{
		case "must":
			this.tagTip.text = Localization.Get("mustdo", true);
			this.tagBg.color = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor.QC_Red);
			this.tagTip.color = Color.white;
			break;
		case "exp":
			this.tagTip.text = Localization.Get("exp", true);
			this.tagBg.color = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor.QC_Blue);
			this.tagTip.color = Color.white;
			break;
		case "honors":
			this.tagTip.text = Localization.Get("honors", true);
			this.tagBg.color = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor.QC_Green);
			this.tagTip.color = Color.white;
			break;
		case "dismust":
			this.tagTip.text = Localization.Get("mustdo", true);
			// Chained assignment gives both background and text the same grey.
			this.tagBg.color = (this.tagTip.color = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor.QC_Grey));
			break;
		case "disexp":
			this.tagTip.text = Localization.Get("exp", true);
			this.tagBg.color = (this.tagTip.color = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor.QC_Grey));
			break;
		case "dishonors":
			this.tagTip.text = Localization.Get("honors", true);
			this.tagBg.color = (this.tagTip.color = GameCore.Utility.GetQualityColor(GameCore.Utility.QualityColor.QC_Grey));
			break;
		default:
			// No case switches the object back on, so a unit hidden here stays hidden even if
			// SetInfo is later called with a valid key.
			this.Go.SetActive(false);
			break;
		}
	}
}
