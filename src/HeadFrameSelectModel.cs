/// <summary>
/// State for one head-frame row: id, name, sprite, selection and unlock.
/// </summary>
public class HeadFrameSelectModel
{
    public int Id;
    public bool IsSelect;
    public bool IsEnable;
    public string Name;
    public string Frame;
}
