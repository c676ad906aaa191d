/*
 * Reads the duel mode's progress from the player's record and static tables, and holds the list of
 * bought buffs that the page fills and the fight reads.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;
public class AdventureKinData : Single<AdventureKinData> {
	public const int id = 8;
	public System.DateTime nextRefreshTime;
	public string currentName;
	public List<ButffInfoItem> buffer = new List<ButffInfoItem>();
	public int hard{
		get{ 
			return 4;
		}
	}
	public int JDLevel{
		get{ 
			return 1;
		}
	}
	
	/// <summary>
	/// Seconds left until nextRefreshTime on the server clock, or zero once that time has passed.
	/// </summary>
	public int coolTime{
		get{ 
			if(nextRefreshTime<ServerTime.Now){ 
				return 0;
			}
			else{
				return (int)(nextRefreshTime-ServerTime.Now).TotalSeconds;
			}
		}
	}
	public string JueDouName{
		get{
			return Localization.Get( 4889);
		}
	}
	public JDjuedou JueDou{
		get{
			return StaticDatar.GetSingle().m_juedou_dic.GetElement(Single<AdventureKinData>.Instance.JDID);
		}
	}
	
	public int currentCount{
		get{
			return GameInfo.UserInfo.record.events.GetDataElement<string,int>(8.ToString());
		}
	}
	
	public void AddCount(){
		GameInfo.UserInfo.record.events[8.ToString()] = currentCount+1;
		AdvEventHelper.GetAdvEventRecord();
	}
	
	public int MaxCount{
		get{
			return StaticDatar.GetSingle().m_vip_dic.GetElement(GameInfo.UserInfo.Vip).juedou;
		}
	}
	
	
	/// <summary>
	/// The round key is level times 100 plus round, so level 1 and round 3 give 103.
	/// </summary>
	public int JDID{
		get{
			return JDLevel*100+JDNum;
		}
	}
	
	/// <summary>
	/// This is one past the cleared count, capped at the table size, so it stays on the last round
	/// once all rounds are cleared.
	/// </summary>
	public int JDNum{
		get{
			return Mathf.Min(GameInfo.UserInfo.record.jdNum+1,StaticDatar.GetSingle().m_juedou_list.Count);
		}
	}
	
	
	
	public int JDBox{
		get{
			return GameInfo.UserInfo.record.jdBox;
		}
		set{
			GameInfo.UserInfo.record.jdBox = value;
		}
	}
	
	/// <summary>
	/// This is true only when the cleared count reaches the table size, because JDNum stops at that
	/// cap.
	/// </summary>
	public bool isEnd{
		get{
			return this.PassJDNum>=this.JDNum;
		}
	}
	
	public int PassJDNum{
		get{
			return GameInfo.UserInfo.record.jdNum;
		}
	}
	public int PassJDID{
		get{
			return JDLevel*100+GameInfo.UserInfo.record.jdNum;
		}
	}
}
