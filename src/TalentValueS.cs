/*
 * Plain data holders for talent values, special-state entries, recent effect timings and control
 * info, kept in obscured types so the values are masked in memory.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TalentValueS
{
    public ObscuredFloat offset;
    public ObscuredFloat ext;
    public ObscuredInt arg;
    public ObscuredInt arg1;
}

public class SpecStateInfo
{
    public AttType att;
    public ObscuredInt num = 0;
    public ObscuredFloat life = -1;
}

public class RecentFxInfo
{
    public ObscuredInt id;
    public ObscuredFloat take_time;
}

// 控制信息
public class ControlInfo
{
    public ObscuredInt maker;
    public ObscuredInt skill_id;
    public ObscuredFloat life;
}
