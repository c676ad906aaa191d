/*
 * A row whose Coll lists pairs of a category and an attribute id.
 */
using System.Collections.Generic;
//数据类型：人物属性
/* 人物属性表
 * */

public class JDNCharacterAttrSub{
	public int category;//类别1=ep,2=sp,3=buffer
	public int attrId;
}
public class JDNCharacterAttr
{
	public int id;
	public List<JDNCharacterAttrSub> Coll;
}
