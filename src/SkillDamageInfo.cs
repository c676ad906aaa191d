/// <summary>
/// One hit or heal worked out by a skill effect: the amount before and after the rules, whether it
/// was a critical hit (with the chance and the multiplier it used) and its kind.
/// </summary>
public class SkillDamageInfo
{
    public float damage;
    public float raw_damage;
    public int crit_rate;
    public float crit_offset = 1f;
    public AttackState attack_state;
    public HurtValueType damage_type;
}
