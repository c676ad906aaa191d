/// <summary>
/// Twelve animation step kinds coded explicitly from Tween 1 through to SendEvent 12.
/// </summary>
public enum E_UIAnimType 
{
    Tween =1,
    Set = 2,
    Empty =3,
    EnableBehaviour = 4,
    SubAnim = 5,
    SubAnimGroup = 6,
    AddParticle = 7,
    PlaySFX = 8,
    PlayBGM = 9,
    PlayVOX = 10,
    PlayAnimation = 11,
    SendEvent = 12,
}
