/// <summary>
/// Flags enum with power-of-two bits, so values combine, e.g. Position|Scale equals 5.
/// </summary>
[System.Flags]
public enum E_TweenType 
{
    Position = 1,
    Rotation = 2,
    Scale = 4,
    Color = 8,
    Alpha = 16
}
