/*
 * A row with achieve and tar numbers, a list of key ids and two texts.
 */
using System.Collections.Generic;
//数据类型：头像框
/* 头像框表
 * */

public class JDHeadFrame
{
    public int id;
    public string name;
    public string icon;
    public int achieve;
    public int tar;
    public List<int> key;
    public string tips;
}
