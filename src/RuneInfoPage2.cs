/*
 * Two page variants reuse RuneInfoPage unchanged. After base Awake, each switches PageName so
 * RefreshView reads its own page's argument.
 */
using GameCore;

public class RuneInfoPage2 : RuneInfoPage
{
    protected override void Awake()
    {
        base.Awake();
        PageName = "RuneInfoPage2";
    }
}

public class RuneInfoPage3 : RuneInfoPage
{
    protected override void Awake()
    {
        base.Awake();
        PageName = "RuneInfoPage3";
    }
}
