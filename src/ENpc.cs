/// <summary>
/// NPCs the pages show in the city: the smith of the equipment pages.
/// </summary>
public enum ENpc
{
    DEEPLY_LOLI = 10002,
}
