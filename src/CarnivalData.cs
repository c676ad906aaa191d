/*
 * Lazily derives the carnival end date and a per-day task table from static config. The end date
 * is the start of the day of the user's time plus the configured number of days. It is cached
 * until Release resets it. isOpen and TotalDays compare server time against that same start of
 * day.
 */
using System.Collections.Generic;
using GameCore;
using System;

public class CarnivalData : Single<CarnivalData> {
	//活动结束时间
	private DateTime endDate = DateTime.MinValue;

    //任务列表key按天分组
	private Dictionary<int, List<JDcarnivalTask>> carnivalTask = new Dictionary<int, List<JDcarnivalTask>>();
	
	//活动结束时间
    public DateTime EndDate {
        get{
			// DateTime.MinValue marks the cached value as not yet computed.
			if(endDate==DateTime.MinValue)
			{
				int maxDay = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("carnivalDay").val);
            	endDate = Single<ServerTime>.Instance.GetDayZeroPoint(GameInfo.UserInfo.time).AddDays(maxDay);
			}
			return endDate;}
    }

    public void Release()
    {
        endDate = DateTime.MinValue;
    }
	
	//游戏进行天数
	public int TotalDays{
		get{
			// Rounds partial days up, so 1.2 elapsed days counts as day 2.
			return UnityEngine.Mathf.CeilToInt((float)(ServerTime.Now-Single<ServerTime>.Instance.GetDayZeroPoint(GameInfo.UserInfo.time)).TotalDays);
		}
	}
	
	//是否开启七日活动
	public bool isOpen{
		get{return ServerTime.Now <= EndDate;}
	}
	
	//初始化carnival task
	public void Init()
	{
		// Appends tasks to the existing lists, so calling Init again adds each task a second time.
		// CarnivalTask calls it only while the table is empty.
		for(int i = 0;i<StaticDatar.GetSingle().m_carnivalTask_list.Count;i++)
		{
			if(!carnivalTask.ContainsKey(StaticDatar.GetSingle().m_carnivalTask_list[i].day))
			{
				carnivalTask[StaticDatar.GetSingle().m_carnivalTask_list[i].day] = new List<JDcarnivalTask>();
			}
			carnivalTask[StaticDatar.GetSingle().m_carnivalTask_list[i].day].Add(StaticDatar.GetSingle().m_carnivalTask_list[i]);
		}
	}
	
	//返回carnival task
	public Dictionary<int, List<JDcarnivalTask>> CarnivalTask {
        get {if(carnivalTask.Count==0)Init();return carnivalTask;}
    }
}
