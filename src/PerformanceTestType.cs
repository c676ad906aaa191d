/// <summary>
/// Twelve performance test switches and settings, AISwitch at 0 through LobbyCharacterShow at 11,
/// in declared order.
/// </summary>
public enum PerformanceTestType
{
    AISwitch = 0,
    EffectSwitch,
    ChangeShader,
    ChangeOccupation,
    UpdateCheckerSwitch,
    UpdateChecker,
    UpdateCheckerFrameRate,
    FrameRate,
    ShowGUIBtn,
    GCRate,
    SkillComplexity,
    LobbyCharacterShow,
}
