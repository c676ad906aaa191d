/// <summary>
/// Two page modes; CharacterInfo is 0 and therefore the default value.
/// </summary>
public enum CharacterPageMode
{
    CharacterInfo,
    Inventory
}
