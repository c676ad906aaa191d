using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A skill a fighter takes into a fight: skill id, level, its rune (fw, the variant of the skill
/// table's row), and what kind of skill it is (a rune charm shows its own icon).
/// </summary>
public class R3FightSkillInfo
{
    public ObscuredInt id;
    public ObscuredInt lv;
    public ObscuredInt fw;
    public R3FightSkillClassType ctype = R3FightSkillClassType.NORMAL;
    public string shipin_icon = string.Empty;
}
