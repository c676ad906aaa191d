using UnityEngine;
using GameCore;

/// <summary>
/// The picture the arena, shop and cave pages show in place of the city: SetBG loads the named
/// background (Resources BG/) onto the background texture and shows it with its upper and lower
/// decoration as asked; HideBG takes it away.
/// </summary>
public class BGSetting : MonoSingle<BGSetting>
{
    public UITexture texture;
    public GameObject top;
    public GameObject bottom;
    public string CurBG = string.Empty;

    public void SetBG(string bgName, bool showTop = false, bool showBottom = false)
    {
        CurBG = bgName;
        gameObject.SetActive(true);
        if (top != null)
        {
            top.SetActive(showTop);
        }
        if (bottom != null)
        {
            bottom.SetActive(showBottom);
        }
        Single<ResourceLoad.ResourceHandler>.Instance.LoadRes<Texture2D>("BG/" + bgName, delegate(Object res)
        {
            if (texture != null && CurBG == bgName)
            {
                texture.mainTexture = res as Texture2D;
            }
        }, false, true);
    }

    public void HideBG()
    {
        CurBG = string.Empty;
        gameObject.SetActive(false);
    }
}
