/// <summary>
/// Void callback type taking a single bool argument named _open.
/// </summary>
public delegate void DetailOpenDel(bool _open);
