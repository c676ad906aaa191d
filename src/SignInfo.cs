/*
 * Keeps the shared sign-in reward record, creating an empty RewardInfo the first time it is read.
 */
using NetworkFrame;

public class SignInfo : Single<SignInfo>
{
    private RewardInfo rewardData;
    public RewardInfo RewardData
    {
        get
        {
            if(rewardData == null)
            {
                rewardData = new RewardInfo();
            }
            return rewardData;
        }
        set
        {
            rewardData = value;
        }
    }
}
