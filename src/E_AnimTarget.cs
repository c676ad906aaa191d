/// <summary>
/// Three targets with explicit codes: GameObject 0, AllChildren 1, Children 2.
/// </summary>
public enum E_AnimTarget 
{
    GameObject=0,
    AllChildren = 1,
    Children = 2,
}
