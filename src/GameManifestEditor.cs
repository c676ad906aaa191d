/*
 * Keeps the parsed game manifest in one shared static object: TryLoad or Load must run before any
 * getter, setters change it only in memory, and Write saves the whole object back. Getters fall
 * back to a caller-supplied default when a key is absent.
 */
using GameCore;
using ValneLix;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GameManifestEditor
{
    
    private static JsonData manifest;
    public static void Load()
    {
        var json1asset = Resources.Load<TextAsset>("LocalConfig/game-manifest");
        string content = json1asset.text;
        manifest = JsonMapper.Instance.ToObject(content);
    }
    public static void Write()
    {
        Single<Utility>.Instance.WriteString("game-manifest", manifest.ToJson());
    }
    public static void SetRegion(string local)
    {
        manifest["region"] = local;
    }
    public static string GetRegion(string _default)
    {
        
        // The IDictionary key check lets a missing key return the default rather than reading a
        // key that isn't there.
        if (!((IDictionary)manifest).Contains("region"))
        {
            return _default;
        }
        return manifest["region"].ToString();
    }

    public static void SetVersion(string version)
    {
        manifest["version"] = version;

    }

    public static Local GetLocal()
    {
        // Falls back to "cn" when the manifest has no region.
        var name = GetRegion("cn");
        return Config.GetLocalByName(name);
    }

    public static void TryLoad()
    {
        if (manifest == null)
        {
            Load();
        }
    }
    public static string GetVersion(string _default)
    {
        if (!((IDictionary)manifest).Contains("version"))
        {
            return _default;
        }
        return manifest["version"].ToString();
    }

    public static int VersionCode
    {
        get
        {
            // int.Parse throws if the stored version isn't an integer.
            return int.Parse(GetVersion("0"));
        }
    }

    public static string VersionName
    {
        get
        {
            // Splits the code into digits, e.g. 123 gives "1.2.3" and 1015 gives "10.1.5", because
            // everything from the hundreds place up becomes the first part.
            return (VersionCode / 100 + "." + VersionCode % 100 / 10 + "." + VersionCode % 10);
        }
    }

}
