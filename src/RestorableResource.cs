/*
 * Reads an integer value and a time from GameInfo.UserInfo on each access, using the two field
 * names given to the constructor.
 */
using System;
using UnityEngine;
using GameCore;

public class RestorableResource
{
	private string mFieldName;
	private string mTimeFieldName;
	
	public RestorableResource(string fieldName, string timeFieldName)
	{
		mFieldName = fieldName;
		mTimeFieldName = timeFieldName;
	}
	
	public int Value
	{
		get { return (int)(GameInfo.UserInfo[mFieldName]); }
	}
	
	public double ValueTime
	{
		get 
		{
			string time = GameInfo.UserInfo[mTimeFieldName].ToString();
			// Double.Parse throws if the stored text is not a number.
			return Double.Parse(time);
		}
	}
}
