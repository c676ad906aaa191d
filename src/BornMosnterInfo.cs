/*
 * Pairs a hero info record with a float tick value.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BornMosnterInfo{
    public R3HeroInfo info;
    public ObscuredFloat tick;
}
