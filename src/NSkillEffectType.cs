//
// 技能效果类型枚举
//
public enum NSkillEffectType
{
    /// <summary>
    /// Starting at 1 numbers the later members 2 to 13, with OTHER at 13.
    /// </summary>
    DAMAGE = 1,
    SPEC ,
    FLAG ,
    MOVE ,
    ANI ,
    FX ,
    SE ,
    FLY , 
    CALL , 
    SAIYA ,
    TANSHE ,
    GROUND , 
    OTHER
}
