/// <summary>
/// Parameterless void callback; a CgClipFinish instance cannot be assigned to it directly.
/// </summary>
public delegate void CgFinishDel();
