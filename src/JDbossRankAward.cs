using System.Collections.Generic;
//数据类型：bossRankAward

public class JDbossRankAward
{
    public List<JDbossRankAwardSub> Coll;
}
