/*
 * A marketArena row: the CostResource lists add and sub around an integer level.
 */
using System.Collections.Generic;
//数据类型：marketArena

public class JDmarketArena
{
    public List<CostResource> add;
    public int id;
    public int level;
    public List<CostResource> sub;
}
