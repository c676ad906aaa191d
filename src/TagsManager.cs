/*
 * Singleton holding a list of raid requirements and a lazily created RefreshEventInfo.
 */
using GameCore;
using NetworkFrame;
using System;
using System.Collections.Generic;
public class TagsManager : Single<TagsManager>
{
	private RefreshEventInfo mEventInfo;
	public List<RaidReq> raidReq = new List<RaidReq>();
	public RefreshEventInfo EventInfo
	{
		get
		{
			// Creates the info on first read, so the getter never returns null; setting null just
			// makes the next read create a new one.
			if (this.mEventInfo == null)
			{
				this.mEventInfo = new RefreshEventInfo();
			}
			return this.mEventInfo;
		}
		set
		{
			this.mEventInfo = value;
		}
	}
}
