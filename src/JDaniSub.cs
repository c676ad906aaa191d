/*
 * Each entry has a name and a float list spec_time, null until assigned.
 */
using System.Collections.Generic;
//数据类型：aniSub

public class JDaniSub
{
    public List<float> spec_time;
    public string name;
}
