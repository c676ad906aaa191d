/// <summary>
/// Two settlement kinds: City is 0 and the default, Town is 1.
/// </summary>
public enum CityType
{
    City,
    Town
}
