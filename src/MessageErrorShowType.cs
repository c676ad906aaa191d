/// <summary>
/// Three display modes: FLOW_VIEW 1, DIALGE 2, CHAT 3; zero matches none.
/// </summary>
public enum MessageErrorShowType
{
    FLOW_VIEW = 1,
    DIALGE,
    CHAT
}
