// Stand-in for NGUI's UISpriteData: one sprite of an atlas, by name. No art.
[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
}
