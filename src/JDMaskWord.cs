//数据类型：敏感词
/* 敏感词表
 * */

public class JDMaskWord
{
    public int id;
    public string world;
}
