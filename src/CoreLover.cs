using System.Collections.Generic;

/// <summary>
/// Whom a unit's AI looks after: the living ally (itself included) with the least of its hit
/// points left, the one a healing skill goes to.
/// </summary>
public class CoreLover
{
    private CoreSprite mOwner;
    private CoreEngine mEngine;

    public CoreLover(CoreSprite owner, CoreEngine engine)
    {
        mOwner = owner;
        mEngine = engine;
    }

    public CoreSprite GetTarget()
    {
        CoreSprite target = null;
        float lowest = float.MaxValue;
        List<CoreSprite> sprites = mEngine.GetSpriteList();
        for (int i = 0; i < sprites.Count; i++)
        {
            CoreSprite sprite = sprites[i];
            if (sprite.GetTeam() != mOwner.GetTeam() || !sprite.CanBeAiSelect() || sprite.GetMaxHp() <= 0)
            {
                continue;
            }
            float ratio = (float)sprite.GetHp() / sprite.GetMaxHp();
            if (ratio < lowest)
            {
                lowest = ratio;
                target = sprite;
            }
        }
        return target;
    }
}
