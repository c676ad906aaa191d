/*
 * Pressing C saves a PNG into a screencaptures folder beside the Assets folder, named pre_name
 * plus the time; e.g. pre_name shot at 14:05:09 gives shot140509.png.
 */
using UnityEngine;  
using System;
using System.IO;

public class ScreenCutMgr : MonoBehaviour
{
	public string pre_name;
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown("c")) 
		{  
			string path = Application.dataPath ;
			path = path.Replace("/Assets","");
			string dir = path + "/screencaptures";
			
			if ( !Directory.Exists(dir) )
			{
				Directory.CreateDirectory(dir);
			}
			
			Application.CaptureScreenshot (dir + "/" + pre_name + DateTime.Now.ToString("HHmmss") + ".png");
		}  
	}
}
