//数据类型：model

public class JDmodel
{
    /// <summary>
    /// head_y, hp_y and radius are floats; the offset, mtype and rotation columns are ints.
    /// </summary>
    public float head_y;
    public float hp_y;
    public int id;
    /// <summary>
    /// jdOffset, the three other offset columns and wtree_rotation are ints, so they carry no
    /// fraction.
    /// </summary>
    public int jdOffset;
    public int mini_world_offset;
    public int mtype;
    public string name;
    public float radius;
    public int soulbook_offset;
    public int wtree_offset;
    public int wtree_rotation;
}
