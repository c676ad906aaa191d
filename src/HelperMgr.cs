/*
 * Releases held state in the inventory controller, skill helper and ambit helper.
 */
using UnityEngine;
using GameCore;

public static class HelperMgr
{
	public static void Release()
	{
		Single<InventoryController>.Instance.Releasse();
		SkillHelper.Release();
		AmbitHelper.Release();
	}
}
