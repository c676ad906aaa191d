/// <summary>
/// Page names as PageRightDic keys them.
/// </summary>
public static class PageName
{
    public const string ElementPage = "ElementPage";
}
