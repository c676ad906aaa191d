/*
 * Plain data records, one per key, holding its class and value types and a begin and end index,
 * collected in order by RjGlobalInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class RjClassInfo
{
    public string key;
    public RjClassType class_type;
    public RjValueType value_type;
    public int begin_index;
    public int end_index;
}

public class RjGlobalInfo
{
    public List<RjClassInfo> key_list = new List<RjClassInfo>();
}
