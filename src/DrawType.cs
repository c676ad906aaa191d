/// <summary>
/// Two values: One equals 0 and Ten equals 1 when cast to int.
/// </summary>
public enum DrawType
{
    One,
    Ten
}
