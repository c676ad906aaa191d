/*
 * Holds one clubRaidChapter row; stage is an int list, null until assigned, and the rest are ints
 * or strings.
 */
using System.Collections.Generic;
//数据类型：clubRaidChapter

public class JDclubRaidChapter
{
    public string boss_pic;
    public int cost;
    public int id;
    public int joinLv;
    public int limit;
    public int limitChapter;
    public int openLv;
    public List<int> stage;
    public string title;
}
