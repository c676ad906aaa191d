/*
 * A marketType row: refTime is an integer list, name and posPrefab are strings, and modelId and
 * ulv are ints.
 */
using System.Collections.Generic;
//数据类型：marketType

public class JDmarketType
{
    public int id;
    public int modelId;
    public string name;
    public string posPrefab;
    public List<int> refTime;
    public int ulv;
}
