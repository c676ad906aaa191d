/*
 * Holds one purchasable entry: id, icon, name, quality, cost item and cost per unit, plus the
 * callback to run on purchase. The constructor works out, once, how many units the player can buy
 * from how much of the cost item they hold, capped by the remaining stock.
 */
using System;

using UnityEngine;

using GameCore;

public class BuyDataModel
{
	string m_id;
	string m_icon;
	string m_name;
	int m_quality;
	long maxCount;
	int cost_id;
	public int cost_num;
	StringCallBack buyCallBack;

    private int mRemainCount = 0;

	public BuyDataModel(string id,string icon,string name,int q, int remainCount,int costID,int costNum,StringCallBack cb)
	{
		m_id = id;
		m_icon = icon;
		m_name = name;
		m_quality = q;
		cost_id = costID;
        mRemainCount = remainCount;
		buyCallBack = cb;
		cost_num = costNum;

		// A negative remainCount means no stock cap. Example: holding 25 of the cost item at 10
		// each with 2 left in stock gives min(25 / 10, 2) = min(2, 2) = 2, because integer
		// division drops the remainder. costNum must be nonzero.
		maxCount = mRemainCount >= 0 ? Math.Min(GameInfo.GetCount(costID, string.Empty) / costNum, mRemainCount) : GameInfo.GetCount(costID, string.Empty) / costNum;
	}
	
	public int Quality
	{
		get{ return m_quality;}
	}

	public string Name
	{
		get{return m_name;}
	}


	public string Icon
	{
		get{return m_icon;}
	}

	public long mMaxCount
	{
		get{return maxCount;}
	}

	public int mCost_ID
	{
		get{return cost_id;}
	}

	public int mCostNum
	{
		get{return cost_num;}
	}

	public StringCallBack mBuyCallBack
	{
		get{return buyCallBack;}
	}

    public int RemainCount
    {
        get { return mRemainCount; }
    }

	public string mID
	{
		get{return m_id;}
	}

}
