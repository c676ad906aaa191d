/*
 * Gives an EquipInfoPage its own page name, set before base Awake runs.
 */
using GameCore;
using UnityEngine;

public class EquipInfoPage3 : EquipInfoPage
{
	protected override void Awake()
	{
		this.PageName = "EquipInfoPage3";
		base.Awake();
	}
}
