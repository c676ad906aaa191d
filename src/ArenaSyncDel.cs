/// <summary>
/// Parameterless void callback type; handlers combined with += run in subscription order.
/// </summary>
public delegate void ArenaSyncDel();
