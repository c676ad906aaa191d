using GameCore;
using UnityEngine;
using MyCard;
using AccountWizard.DataStructure.Exceptions;
using AccountWizard.DataStructure;
using NetworkFrame;
using GameCore.Resource;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Utils;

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
