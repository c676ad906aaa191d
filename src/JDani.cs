/*
 * Groups an id with a list of JDaniSub rows in Coll.
 */
using System.Collections.Generic;
//数据类型：ani

public class JDani
{
    public List<JDaniSub> Coll;
    public int id;
}
