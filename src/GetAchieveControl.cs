/*
 * Shows queued achievement pop-ups, one at a time, using pooled AchievePopUnit copies of the unit
 * template. RefreshView appends pending names from AchievementData to the local queue, and
 * CheckMext starts the next pop-up and sets the timer t to 0. Update calls CheckMext again once
 * 2.5 seconds have passed. When the queue and the working list are both empty, the control asks
 * UIHandler to hide it; OnDisable then returns units to the pool and sets t back to -1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameCore;

public class GetAchieveControl : View
{
    public GameObject unit;
    public Transform root;

	private Stack<AchievePopUnit> idlePool = new Stack<AchievePopUnit>();

    //工作队列
    private List<AchievePopUnit> workingList = new List<AchievePopUnit>();

    //成就队列
    private List<string> achieves = new List<string>();


    //计时器
    float t = -1;

    private void Awake()
    {
        // The template is only copied by Instantiate and stays hidden.
        unit.SetActive(false);
    }

    public override void RefreshView()//override ,不然不会刷新界面
    {
        if(AchievementData.Instance.achieves.Count == 0)
            return;

        achieves.AddRange(AchievementData.Instance.achieves);

        // t is -1 only while idle; otherwise Update picks up the new entries when its timer runs
        // out.
        if(t == -1)//特殊标记，此时搜索下一个
           CheckMext();
    }

    //检查是否需要添加
    void Update()
    {
        //检查工作计时
        if(t < 0)return;//空闲则返回

		t+=Time.deltaTime;
		
        //时间到达，通知工作单位清理，移动
		if(t >= 2.5f)
		{
            //清理工作列表
            for (int i = workingList.Count - 1; i >= 0; --i)
            {
                AchievePopUnit popUnit = workingList[i];
                // Only finished units go back to the pool, but every unit leaves the working list.
                if (popUnit.isEnd)
                {
                    idlePool.Push(popUnit);
                }
                workingList.RemoveAt(i);
            }

            CheckMext();
		}
    }

    //检查下一个成就
    void CheckMext()
    {
        //还有成就
        if(achieves.Count > 0)
        {
            string astr = achieves[0];
	        achieves.RemoveAt(0);

			//获取一个空闲的PopUnit
            AchievePopUnit unit = GetIdleUnit();

			//设置信息
		    unit.SetInfo(astr);
		    
            //添加到工作列表
            workingList.Add(unit);

            //开始工作计时
		    t=0;
        }
        else if(workingList.Count == 0)
        {
            Single<UIHandler>.Instance.HideControl("GetAchieveControl");
        }
    }

	
	
	void OnDisable()
	{
		foreach(var unit in workingList)
		{
			idlePool.Push(unit);
			unit.Go.SetActive(false);
		}

		workingList.Clear();
		achieves.Clear();

		// Marks the control as idle so the next RefreshView starts the queue again.
		t = -1;
	}
	
	AchievePopUnit GetIdleUnit()
	{
		if(idlePool.Count > 0)
        {
            return idlePool.Pop();
        }
        
        GameObject go = Single<UIHandler>.Instance.Instantiate(unit,root) as GameObject;
        return go.GetComponent<AchievePopUnit>();
	}
}
