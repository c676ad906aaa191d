/*
 * Editor panel for a call effect. Show only stores the info and activates the panel.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class EditSkillEffectCall : EditSkillEffect
{
	public EditSkillEffectCall(GameObject _go) : base(_go)
	{

	}

	public override void Show(SkillEffectInfo _info)
	{
		base.Show(_info);
	}

	void RefreshType()
	{
	}

	public override void RefreshData()
	{
	}

	public override void Update()
	{
	}
}
