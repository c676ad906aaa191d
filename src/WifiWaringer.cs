/*
 * Shows the WifiWaringer control on demand and plays its animation; a forced warning also sets the
 * input driver's net tick to 0.5.
 */
using GameCore;
using UnityEngine;

public class WifiWaringer : View
{
    public UISprite m_back;
    public UISprite m_fornt;
    public UIAnimController m_ani;
    public UILabel m_tip;
    private static WifiWaringer _single = null;
    public static WifiWaringer GetSingle()
    {
        if (_single == null)
        {
            // _single is set only in the ShowControl callback; until it runs, GetSingle returns
            // null.
            Single<UIHandler>.Instance.ShowControl("WifiWaringer", delegate(GameObject go)
            {
                _single = go.GetComponent<WifiWaringer>();
            });
        }
        return _single;
    }

    public void SetInfo(bool _force)
    {
        m_ani.Play();

        if (_force)
        {

            God.GetSingle().GetEngine().GetInputDriver().SetNetFobirdTick(0.5f);
        }
    }
}
