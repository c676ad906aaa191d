//数据类型：gontshi_config

public class JDgontshi_config
{
    /// <summary>
    /// Text key with a float value, so fractional settings load intact.
    /// </summary>
    public string id;
    public float val;
}
