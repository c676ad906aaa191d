/*
 * Loads a version number and a region once from a text asset under Resources/LocalConfig and
 * caches the parsed Conf on the one shared GameVersionInfo reached through Single.
 */
using System;
using ValneLix;
using UnityEngine;

public class Conf {
    public int version;
    public string region;
}

public class GameVersionInfo : Single<GameVersionInfo>
{
    private Conf confData;
	public GameVersionInfo()
    { 
    }

    public Conf ConfData {
        get {
            // The file is read and parsed only on first access, and later reads return the cached
            // object.
            if (confData == null) {
                string str = ReadStringFromBytesFile ("conf");    
                confData = JsonMapper.Instance.ToObject<Conf> (str);
            }
            return confData;
        }
    }

    private string ReadStringFromBytesFile(string name)
    {
        string path = "LocalConfig/" + name;
        // If the asset is missing, Load or the cast yields null, and reading t.bytes then throws
        // NullReferenceException.
        TextAsset t = Resources.Load(path) as TextAsset;
        Debug.Log("result:"+System.Text.Encoding.UTF8.GetString(t.bytes));
        return System.Text.Encoding.UTF8.GetString(t.bytes);
    }
	
}
