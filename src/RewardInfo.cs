/// <summary>
/// The player's sign-in rewards: the day index of the last continuous-login reward, and whether the
/// first-pay reward is taken.
/// </summary>
public class RewardInfo
{
    public int CLogin;
    public int FPay;
}
