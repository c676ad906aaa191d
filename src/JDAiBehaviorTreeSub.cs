//数据类型：AiBehaviorTreeSub

public class JDAiBehaviorTreeSub
{
    /// <summary>
    /// Plain data row with no logic; unset strings stay null and unset ints stay 0.
    /// </summary>
    public string action;
    public int aiId;
    public string conditional;
    public int init;
    public int interrupt;
    public string path;
    public int period;
    public int priority;
    public int state;
    public int times;
}
