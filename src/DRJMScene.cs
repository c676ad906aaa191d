/*
 * Release hides this singleton's GameObject, then runs the base Destroy.
 */
using GameCore;

public class DRJMScene : MonoSingle<DRJMScene>
{
    public new void Release()
    {
        base.gameObject.SetActive(false);
        base.Destroy();
    }
}
