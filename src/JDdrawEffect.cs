//数据类型：drawEffect

public class JDdrawEffect
{
    /// <summary>
    /// The row holds only its key; no other column is loaded.
    /// </summary>
    public int id;
}
