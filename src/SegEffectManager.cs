using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public enum SegEffectType
{
    PLAY_FX_EFFECT,
    CREATE_WALL,
    INTO_TARGET,
    DAMAGE_TARGET,
    REIMAGE_TARGET,
    TAKE_BUFF_TARGET,
    SHORTER_SELF_CD,
    FLY_TOWARD_TARGET,
}


public enum GroundTargetType
{
    SELF,
    TARGET,
}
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
