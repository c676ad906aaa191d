using System.Collections.Generic;

/// <summary>
/// A static data table whose keys are read as a list, in the table's order.
/// </summary>
public class JsonListDic<T> : JsonDic<T>
{
    public new List<string> Keys
    {
        get { return new List<string>(base.Keys); }
    }
}
