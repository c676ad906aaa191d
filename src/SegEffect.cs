/*
 * Holds one segment effect's target kind, effect kind and value, target sprite and buffer, plus
 * four timers starting at -1 and a release flag.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SegEffect
{
    public GroundTargetType t_type;
    public SegEffectType e_type;
    public int effect;
    public CoreSprite target;
    public IBuffer buffer;
    public ObscuredFloat bomb_tick = -1f;
    public ObscuredFloat bomb_time = -1f;
    public ObscuredFloat release_tick = -1f;
    public ObscuredFloat release_time = -1f;
    public ObscuredBool has_release=false;

}
