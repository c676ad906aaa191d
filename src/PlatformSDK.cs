/*
 * Creates and starts a fixed list of platform services and relays later lifecycle events to them.
 * LanchAllServices builds a list of types from this class and SDKManager, drops null entries,
 * creates one instance of each, and calls OnLaunch on each in order. Only then does it call
 * OnPostLaunch on every service. NotifyStaticDataLoaded later reaches the same static list.
 * OneOffService is one of these services and guards one-time actions by string key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Platform "service"
/// </summary>
public class Service
{
	public Service()
	{
	}

	public virtual void OnLaunch()
	{
	}

	public virtual void OnPostLaunch()
	{
	}

	public virtual void OnStaticDataLoaded()
	{
	}

}

public class ServiceManager
{
    static List<Service> serviceList = new List<Service>();

    public static List<System.Type> NeedService()
    {
        return new List < System.Type>() { typeof(OneOffService)
                                          };
    }

    public static List<System.Type> MakeLaunchList()
    {
        List<System.Type> launchList = new List<System.Type>();

        launchList.AddRange(NeedService());
        
        launchList.AddRange(SDKManager.NeedService());

        // remove all null
        for (int i = launchList.Count - 1; i >= 0; --i)
        {
            if (launchList[i] == null) launchList.RemoveAt(i);
        }

        return launchList;
    }

	public static void LanchAllServices()
	{
        List<System.Type> launchList = MakeLaunchList();
		
		// create instance
        serviceList.Clear();
		// Each service's OnLaunch runs right after it is created, so an earlier service cannot
		// rely on a later one existing yet.
		foreach(System.Type tt in launchList)
		{
			// Every type in the list needs a public parameterless constructor and must derive from
			// Service; otherwise the cast gives null and the OnLaunch call throws.
			var ss = System.Activator.CreateInstance(tt) as Service;
			serviceList.Add(ss);
            Log(tt.Name + " has ben launched.");
			ss.OnLaunch();
		}
		
		// post launch stage
		foreach(Service ss in serviceList)
			ss.OnPostLaunch();
	}

    /// <summary>
    /// Reaches only services from the most recent launch; before any launch the list is empty and
    /// nothing is called.
    /// </summary>
    public static void NotifyStaticDataLoaded()
    {
        foreach (Service ss in serviceList)
            ss.OnStaticDataLoaded();
    }

    public static void Log(string msg)
	{
		UnityEngine.Debug.Log ("[ServiceManager] " + msg);
	}
}


/// <summary>
/// 防止同一类事情被重复执行
/// </summary>
public class OneOffService : Service
{
    public static OneOffService instance;
    public override void OnLaunch()
    {
        // instance stays null until LanchAllServices has created this service.
        instance = this;
    }

    Dictionary<string, bool> dic = new Dictionary<string, bool>();

    /// <summary>
    /// Returns true only the first time a key is seen and false after that, because keys are never
    /// removed. A null key makes the Dictionary throw.
    /// </summary>
    public bool ConsumeKey(string key)
    {
        if (!dic.ContainsKey(key))
        {
            dic[key] = true;
            return true;
        }

        return false;
    }
}

 

 



public class LoginServerDictionary
{
    public static string Translate(string name)
    {
        return null;

    }
}
