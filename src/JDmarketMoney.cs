/*
 * A marketMoney row: three integer lists, gold, ladder and power, under one id.
 */
using System.Collections.Generic;
//数据类型：marketMoney

public class JDmarketMoney
{
    public int id;
    public List<int> gold;
    public List<int> ladder;
    public List<int> power;
}
