/*
 * Declares AttrEffect, which other tables here reuse, and a row that lists skill ids, transfer ids
 * and AttrEffect entries.
 */
using System.Collections.Generic;
//数据类型：天赋
/* 天赋表
 * */

public class AttrEffect{
	public int id;//类型
	public int val;//最小值
	public int type;
	public int sub;
	public string desc;//说明
}

public class JDNTalent
{
    public int id;
    public string name;
    public string des;
    public string icon;
    public List<int> skill;
    public List<int> transfer;
    public List<AttrEffect> attr;//属性集
}
