/*
 * Cycles through a list of reward entries on one sprite and count label, fading each in and out
 * with no end. Initialize must run before Start so the widgets, timings and list are set. Each
 * entry lasts fadeTime*2+keepTime seconds of mElapsed: alpha rises over fadeTime, holds at 1 over
 * keepTime, then falls over fadeTime, after which Update moves to the next entry with a non-zero
 * key. With an empty list it shows the controller's core reward id with count 0 at full alpha and
 * never changes it.
 */
using System.Collections.Generic;

public class RewardSwitchShowProcess : Process
{
    private UISprite mResourceSprite;
    private UILabel mCountLabel;

    private int mRewardIndex;
    private float mFadeTime = 0.5f;
    private float mKeepTime = 2f;

    List<ItemGroupInfo> mResourceModelList = new List<ItemGroupInfo>();
    
    public void Initialize(UISprite resourceSprite, UILabel countLabel, float fadeTime, float keepTime, List<ItemGroupInfo> rewardList)
    {
        mResourceSprite = resourceSprite;
        mCountLabel = countLabel;
        mResourceModelList = rewardList;
        mFadeTime = fadeTime;
        mKeepTime = keepTime;
    }

    public override void Start()
    {
        base.Start();
        mRewardIndex = 0;
        mElapsed = 0f;
        if(mResourceModelList.Count > 0)
        {
            // The first entry is shown even when its key is 0; only the later switches skip zero
            // keys.
            ItemGroupInfo data = mResourceModelList[mRewardIndex];
            mResourceSprite.spriteName = data.key.ToString();
            mCountLabel.text = data.num.ToString();
        }
        else
        {
            mResourceSprite.alpha = 1;
            mCountLabel.alpha = 1;
            mResourceSprite.spriteName = OfflinePvpController.Instance.CoreRewardId.ToString();
            mCountLabel.text = "0";
        }
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        // An empty list keeps the fixed display set in Start.
        if (mResourceModelList.Count == 0)
            return;

        ItemGroupInfo data = mResourceModelList[mRewardIndex];

        // 无缝衔接
        if (mElapsed > mFadeTime * 2 + mKeepTime)
        {
            mElapsed = 0f;
            do{
                // Wraps back to index 0 after the last entry.
                mRewardIndex = (mRewardIndex + 1) % mResourceModelList.Count;
                data = mResourceModelList[mRewardIndex];
            }while(data.key == 0);

            mResourceSprite.spriteName = data.key.ToString();
            mCountLabel.text = data.num.ToString();
        }

        float alpha = AlphaValue(mElapsed);
        mResourceSprite.alpha = alpha;
        mCountLabel.alpha = alpha;
    }

    private float AlphaValue(float elapsed)
    {
        // 前渐增
        if(elapsed < mFadeTime)
        {
            return elapsed / mFadeTime;
        }
        // 后渐减
        else if(elapsed > mFadeTime + mKeepTime)
        {
            // With fade 0.5 and keep 2, elapsed 2.75 gives 1 - 0.25/0.5 = 0.5.
            return 1f - (elapsed - mFadeTime - mKeepTime) / mFadeTime;
        }
        return 1f;
    }

    public override bool IsFinished()
    {
        // Always reports unfinished, so the cycle does not end on its own.
        return false;
    }
}
