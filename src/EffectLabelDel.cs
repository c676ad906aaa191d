/// <summary>
/// Parameterless void callback type; any no-argument void method matches its signature.
/// </summary>
public delegate void EffectLabelDel();
