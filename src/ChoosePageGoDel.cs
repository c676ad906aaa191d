/// <summary>
/// Parameterless void callback; as a delegate, several handlers can be combined with +=.
/// </summary>
public delegate void ChoosePageGoDel();
