//数据类型：config

public class JDconfig
{
    /// <summary>
    /// Row key; the other three columns are floats, so fractional values load as written.
    /// </summary>
    public int id;
    /// <summary>
    /// flollow_max pairs with follow_min; nothing here keeps the minimum below the maximum.
    /// </summary>
    public float flollow_max;
    public float follow_min;
    public float hate_guide_offset;
}
