/*
 * Shows one day of the login bonus list: the day number with a localized suffix, the bonus value,
 * and a green highlight on the day that matches GameInfo.UserInfo.CLOGIN.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class DyVipNode : Node
{
	public UILabel countLabel;
	public UILabel points;
	public UISprite bg;
	public UIButton button;
	public UISprite rice;
	public GameObject eff;
	public ParticleScaler particleScaler;
	
	void Awake()
	{
		eff.SetActive(false);
		particleScaler.CheckAndApplyScale();
	}
	
	public override void SetInfo(object info)
	{
		JDrewardVipExp node = info as JDrewardVipExp;
		countLabel.text = node.id+ Localization.Get(4813);
		points.text = "+" + node.val;
		
		// CLOGIN is clamped to the range 1 to the list count. A value of 0 highlights day 1, and a
		// value past the end highlights the last day.
		int idx = Mathf.Clamp(GameInfo.UserInfo.CLOGIN, 1, StaticDatar.GetSingle().m_rewardVipExp_list.Count);
		
		if(node.id == idx)
		{
			rice.spriteName = "common_lister_02_badge";
			bg.color= Utility.GetUIColor(Utility.QualityColor.QC_Green);
		}
		else
		{
			eff.SetActive(false);
			rice.spriteName = "common_lister_01_badge";
			bg.color= Utility.GetUIColor(Utility.QualityColor.QC_Blue);
		}
		eff.SetActive(false);
		
	}
	
	public void PlayEff()
	{
		eff.SetActive(true);
	}
}
