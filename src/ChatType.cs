/// <summary>
/// Kinds of chat line (ChatInfo.type) besides plain text: a TIP is a system line with no sender.
/// </summary>
public enum ChatType
{
    TIP = 3,
}
