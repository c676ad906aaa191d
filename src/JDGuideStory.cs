//数据类型：引导剧情
/* 引导剧情表
 * */

public class JDGuideStory
{
    public int id;
    public int group;//对话组（多句为一组连贯对话）
    public string info;
    public string sound;
}
