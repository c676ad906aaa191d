/*
 * Lazily created singleton; add_object fills a list that fetch_a_shot never reads, since it works
 * only on its argument.
 */
using UnityEngine;
using System.Collections.Generic;

//
// 物理世界：抛射体落点计算（地面取起点高度）
//
public class PhyWorld
{
    static PhyWorld m_single;
    List<PhyObjectAddStruct> m_objects = new List<PhyObjectAddStruct>();

    public static PhyWorld get_single()
    {
        if (m_single == null)
        {
            m_single = new PhyWorld();
        }
        return m_single;
    }

    public void add_object(PhyObjectAddStruct _obj)
    {
        m_objects.Add(_obj);
    }

    // 求落地时间与落点
    public void fetch_a_shot(DynCollInitStruct _dcis)
    {
        float t0, t1;
        if (PhyMath.get_dt_from_a_ds_v1(_dcis.acceleration.y, 0, _dcis.init_speed.y, out t0, out t1))
        {
            // Uses the later root, floored at zero: roots -0.5 and 1.5 give 1.5, and two negative
            // roots give 0.
            _dcis.finish_time = Mathf.Max(0, Mathf.Max(t0, t1));
        }
        else
        {
            _dcis.finish_time = 0;
        }
        _dcis.hit_pos = PhyMath.plerp(_dcis, _dcis.finish_time);
    }
}
