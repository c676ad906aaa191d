/*
 * Data classes shaped for JSON mapping of the version manifest. The outer record holds checksums,
 * flags, a time zone that starts at 8 and a list of unit entries, and each entry carries version
 * numbers, a URL and a size.
 */
using UnityEngine;

using System.Collections.Generic;
using ValneLix;

public class StaticDataVesoinUnitInfo
{
    public string head = "common";
    public int force;
    public int ver;
    public int gver = 100;
    public int hotver;
    public int packver;
    public string url;
    public int size;
}


public class StaticDataVesoinInfo
{
    public string md5;
    public string hot_md5;
    public string pack_md5;
    public int upk_ver;
    public List<StaticDataVesoinUnitInfo> coll;
    public Dictionary<string, JDcodepf> pfcode;
    public int MagicNum;
    public int disableThread;
    public int usephp;
    public int cui;
    /// <summary>
    /// Like head and gver, this starts with a value rather than zero, so it keeps that value
    /// whenever nothing assigns it.
    /// </summary>
    public int timezone = 8;
}
