/*
 * Groups an id with a Coll list of JDbossRankAwardSub entries.
 */
using System.Collections.Generic;
//数据类型：bossRankAward

public class JDbossRankAward
{
    public int id;
    public List<JDbossRankAwardSub> Coll;
}
