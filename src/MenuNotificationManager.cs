/*
 * Lazily created singleton with a private constructor: Instance creates one object on first access
 * and returns that object afterward, and the class holds no state.
 */
using GameCore;
using UnityEngine;
using NetworkFrame;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

public class MenuNotificationManager
{
	private MenuNotificationManager()
	{
	}

	private static MenuNotificationManager mInstance = null;
	public static MenuNotificationManager Instance
	{
		get
		{
			if(mInstance == null)
			{
				mInstance = new MenuNotificationManager();
			}
			return mInstance;
		}
	}


}
