/// <summary>
/// Parameterless void callback; invoking a null instance throws a NullReferenceException.
/// </summary>
public delegate void ClSpriteMoveDel();
