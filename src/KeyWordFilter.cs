/// <summary>
/// The sensitive words of the MaskWord table, which no name or message may hold.
/// </summary>
public static class KeyWordFilter
{
    public static bool Find(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        foreach (JDMaskWord mask in StaticDatar.G.m_MaskWord_list)
        {
            if (!string.IsNullOrEmpty(mask.world) && text.Contains(mask.world))
            {
                return true;
            }
        }
        return false;
    }
}
