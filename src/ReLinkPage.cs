using GameCore;

/// <summary>
/// Shown while a fight reconnects; Finish closes it once the fight state is back.
/// </summary>
public class ReLinkPage : View
{
    public override bool FullScreen
    {
        get { return false; }
    }

    public void Finish()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
}
