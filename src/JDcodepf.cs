//数据类型：codepf

public class JDcodepf
{
    /// <summary>
    /// The row's only column; this table's rows carry no id field.
    /// </summary>
    public string branch;
}
