/*
 * Builds the path to updatable content as the app's data folder plus "/Updatable/Android/", with
 * the platform part fixed to Android.
 */
using GameCore;
using UnityEngine;

namespace GameCore
{
	public class Versioned
	{
		public static string PlatformPath()
		{
			return "/Android/";
		}
		
		public static string PathPrefix()
		{
			return Application.dataPath + "/Updatable" + PlatformPath();
		}

	}
}
