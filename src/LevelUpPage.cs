using GameCore;

/// <summary>
/// The level gained: the role's new level, shown once for the level-ups that the guide center has
/// counted (CheckLevelUp has opened their systems by then), so it takes them. A touch goes back.
/// </summary>
public class LevelUpPage : View
{
    [UIComponent("LevelLabel")]
    private UILabel mLevelLabel = null;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    public override void RefreshView()
    {
        mLevelLabel.text = GameInfo.UserInfo.Level.ToString();
        Single<GuideCenter>.Instance.cacheLevelUp = 0;
    }
}
