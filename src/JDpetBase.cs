/*
 * A petBase row whose unlock column is a list of ValkyrjaUnlockCond entries. Each entry holds an
 * integer type with the two integer parameters para1 and para2.
 */
using System.Collections.Generic;
//数据类型：petBase

public class ValkyrjaUnlockCond
{
    public int type;
    public int para1;
    public int para2;
}
public class JDpetBase
{
    public string ani;
    public string icon;
    public int id;
    /// <summary>
    /// maxLv and maxRank are plain ints.
    /// </summary>
    public int maxLv;
    public int maxRank;
    public string name;
    public int npcid;
    public string title;
    public List<ValkyrjaUnlockCond> unlock;
}
