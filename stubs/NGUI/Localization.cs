// Stand-in for NGUI's Localization: text by key, from the tables appended to it. A text asset
// holds one entry a line, "key,value": the key ends at the first comma, "\n" in the value stands
// for a line break, and empty lines and lines starting with "//" are skipped. A later entry
// replaces an earlier one with the same key. A key with no entry is its own text.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static readonly Dictionary<string, string> mDictionary = new Dictionary<string, string>();

    public static string language { get; set; }

    public static void Append(TextAsset asset)
    {
        if (asset == null || asset.text == null) return;
        foreach (string raw in asset.text.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            int comma = line.IndexOf(',');
            if (comma <= 0 || line.StartsWith("//")) continue;
            mDictionary[line.Substring(0, comma).Trim()] = line.Substring(comma + 1).Replace("\\n", "\n");
        }
    }

    // Adds the entries of a table; the name says which table they came from.
    public static void Append(string name, Dictionary<string, string> dictionary)
    {
        if (dictionary == null) return;
        foreach (KeyValuePair<string, string> kv in dictionary) mDictionary[kv.Key] = kv.Value;
    }

    public static string Get(string key)
    {
        string val;
        return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
    }

    public static string Get(string key, params object[] args)
    {
        return args.Length == 0 ? Get(key) : string.Format(Get(key), args);
    }

    public static string Get(int key, params object[] args)
    {
        return Get(key.ToString(), args);
    }

    public static string Format(string key, params object[] args)
    {
        return string.Format(Get(key), args);
    }
}
