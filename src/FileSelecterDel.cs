/// <summary>
/// Void callback receiving a List&lt;string&gt;; every handler gets the same list reference.
/// </summary>
public delegate void FileSelecterDel(System.Collections.Generic.List<string> _list);
