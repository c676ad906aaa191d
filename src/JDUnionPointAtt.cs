//数据类型：封印属性
/* 封印属性表
 * */

public class JDUnionPointAtt
{
    public int id;
    public int point;//点数
    public int weak;//是否弱点1=是
}
