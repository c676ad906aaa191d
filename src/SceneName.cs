/// <summary>
/// Names of the views the valkyrie page opens, by their view names.
/// </summary>
public enum SceneName
{
    Menubar,
    NPCDialog,
    TopBar,
    ValkyrjaInfoPage,
}
