/// <summary>
/// Generic class with no members yet, holding no data or behavior.
/// </summary>
public class JsonListDic<T>
{
    
}
