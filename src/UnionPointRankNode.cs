/*
 * One row of the club point ranking. It turns the zero-based rank in ClubPointRowData.sort into a
 * one-based number, gives the top three their own flag, suffix and colours, and gives later ranks
 * an ordinal suffix. It also shows the club name and score. A row with self set keeps its rank
 * number but skips the rank styling.
 */
using UnityEngine;
using NetworkFrame;
using GameCore;
public class UnionPointRankNode : Node {
	public UILabel rankIndex;
	
	public UILabel rankTip;
	
	public UILabel rankScore;
	
	public UILabel clubName;
	
	public UISprite flag;

	public UISprite bg;

	public bool self = false;
	public override void SetInfo(object o)
	{
		ClubPointRowData data = o as ClubPointRowData;
		// sort is zero-based; for example, sort 0 is shown as 1 with the suffix "st".
		int modifyIndex = data.sort+1;
		rankIndex.text = modifyIndex.ToString();
		if(!self){
			// Ranks 4 and above share blue colouring and a computed suffix; the flag is not
			// touched here, so it keeps the sprite it already had.
			if (modifyIndex > 3) {
				rankTip.text = Utility.OrdinalSuffix(modifyIndex);
				rankTip.gradientBottom = rankIndex.gradientTop = Utility.GetQualityColor (Utility.QualityColor.QC_Blue);
				rankTip.effectColor = rankIndex.effectColor = Color.black;
			} else if (modifyIndex == 1) {
				flag.spriteName = "Risk_flag03";
				rankTip.text = "st";
				rankTip.gradientBottom = rankIndex.gradientTop = Utility.GetQualityColor (Utility.QualityColor.QC_Yellow);
				rankTip.effectColor = rankIndex.effectColor = Color.red;
			} else if (modifyIndex == 2) {
				flag.spriteName = "Risk_flag02";
				rankTip.text = "nd";
				rankTip.gradientBottom = rankIndex.gradientTop = Color.grey;
				rankTip.effectColor = rankIndex.effectColor = Color.black;
			} else if (modifyIndex == 3) {
				flag.spriteName = "Risk_flag02";
				rankTip.text = "rd";
				rankTip.gradientBottom = rankIndex.gradientTop = Utility.GetQualityColor (Utility.QualityColor.QC_Orange);
				rankTip.effectColor = rankIndex.effectColor = Color.black;
			}
		}
		// A score of 0, as on the placeholder rows made for empty ranks, is shown as dashes.
		if(data.val==0){
			rankScore.text = "--";
		}else{
			rankScore.text = data.val.ToString();
		}
		clubName.text = data.name;
		// bg is optional; only rows that have one get the blue tint.
		if(bg!=null){
			bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
		}
	}
}
