// Stand-in for NGUI's UISprite: a widget showing a sprite of an atlas by name. No rendering.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    Texture mTexture;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}
