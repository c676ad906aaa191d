/// <summary>
/// Three buttons: SwitchID 0, FAQ 1, and Conversation implicitly takes 2.
/// </summary>
public enum FacadeButton
{
    SwitchID = 0,
    FAQ = 1,
    Conversation
}
