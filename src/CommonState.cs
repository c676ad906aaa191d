/// <summary>
/// States a sprite can be made immune to (the args of a MIANYI_EFFECT skill effect, checked with
/// CoreSprite.EffectCanBe); ids start at 1, as zero args are skipped.
/// </summary>
public enum CommonState
{
    X_BIAO_HU = 1, // 被位移技能带走
}
