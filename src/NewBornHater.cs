/// <summary>
/// 新生仇恨:ChangeHater 换给 AI 的一份空的仇恨列表,之前的仇恨全部忘掉
/// </summary>
public class NewBornHater : CoreHater
{
    public NewBornHater(CoreSprite _self) : base(_self)
    {
    }
}
