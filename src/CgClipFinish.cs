/// <summary>
/// Parameterless void callback type, same shape as CgFinishDel but a distinct type.
/// </summary>
public delegate void CgClipFinish();
