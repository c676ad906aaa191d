/*
 * Gives an EquipInfoPage its own page name, set before base Awake runs.
 */
using GameCore;
using UnityEngine;

public class EquipInfoPage2 : EquipInfoPage
{
	protected override void Awake()
	{
		this.PageName = "EquipInfoPage2";
		base.Awake();
	}
}
