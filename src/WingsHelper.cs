/*
 * Singleton flag for a newly available wing, broadcast as "!" or an empty string on
 * TAG_WingsHelper.
 */
using System;
using UnityEngine;
using GameCore;

public class WingsHelper : Single<WingsHelper>
{
	public bool hasNewWing = false;

	public static bool ShowNotification ()
	{
		EventManager.Instance.SendEvent<string> ("TAG_WingsHelper", Single<WingsHelper>.Instance.hasNewWing ? "!" : string.Empty);
		return Single<WingsHelper>.Instance.hasNewWing;
	}

	/// <summary>
	/// Every change is broadcast at once, so listeners never hold a stale mark.
	/// </summary>
	public void SetNewWing (bool hasNew)
	{
		this.hasNewWing = hasNew;
		ShowNotification ();
	}
}
