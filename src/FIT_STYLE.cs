/// <summary>
/// Four fit styles numbered 0 to 3; BASEONWIDTH is 0 and the default.
/// </summary>
public enum FIT_STYLE
{
    BASEONWIDTH,
    BASEONHEIGHT,
    FILL,
    BOTH
}
