//数据类型：BattleEfect

public class JDBattleEfect
{
    /// <summary>
    /// Only id and type are ints; the other six fields are floats defaulting to 0.
    /// </summary>
    public int id;
    public float rate;
    public float red_dec_span;
    public float shake_frequency;
    public float shake_size;
    public float shake_time;
    public int type;
    public float yellow_dec_span;
}
