using System.Collections.Generic;
//数据类型：按当前血量百分比增减伤
/* 按当前血量百分比增减伤
 * */

public class JDNBufferXDamage
{
    public int id;//id
    public List<int> xDamage;//增减伤集合
}
