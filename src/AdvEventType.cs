/// <summary>
/// Ids of the adventure events in the event table; the world boss events are 9 to 22.
/// </summary>
public enum AdvEventType
{
    ElementCave = 1,
    GoblinCave = 2,
    WorldTree = 3,
    BlackMarcket = 4,
    Gladiator = 8,
}
