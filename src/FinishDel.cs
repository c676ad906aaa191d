/// <summary>
/// Parameterless void callback type; with no handler assigned the variable holds null.
/// </summary>
public delegate void FinishDel();
