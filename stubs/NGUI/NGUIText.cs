// Stand-in for NGUI's NGUIText: the text settings of the last label that updated them.
public static class NGUIText
{
    public static float finalLineHeight;
}
