/// <summary>
/// Event names of the union pages, sent and heard by ToString().
/// </summary>
public enum EventTypeEnum
{
    OnSelectClubTask,
}
