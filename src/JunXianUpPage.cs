/*
 * Pops up a rank change animation between two honor levels and returns to the previous page when
 * the animation ends.
 */
using UnityEngine;
using GameCore;

public class JunXianUpPage : View
{
    [UIComponent("MsgLabel", UIComponentAttribute.E_KeyType.Name, true)]
    private UILabel mMsgLabel;

    [UIComponent("IconTexture_A", UIComponentAttribute.E_KeyType.Name, true)]
    private UITexture mOrginTexture;

    [UIComponent("IconTexture_B", UIComponentAttribute.E_KeyType.Name, true)]
    private UITexture mTargetTexture;

    [UIComponent("StarAni", UIComponentAttribute.E_KeyType.Name, true)]
    private UIAnimController mStartAnim;

    [UIComponent("IconAni", UIComponentAttribute.E_KeyType.Name, true)]
    private UIAnimController mChangeAnim;

    public override bool FullScreen
    {
        get
        { 
            return false;
        }
    }

	// Use this for initialization
	void Awake () {
        // Binds the UIComponent fields before RefreshView uses them.
        UIComponentAttribute.InitComponents(gameObject, this);
	}

    public override void RefreshView()
    {
        // The page argument is "current&target" honor level ids, for example "3&4". Split always
        // yields a first part, so the default 1 is always replaced, and only a missing second part
        // keeps the default 2. An unparsable part becomes 0 through int.TryParse, and any id
        // missing from m_honor_dic falls back to the first entry of m_honor_list.
        string arg = UIHandler.Instance.GetPageInfo("JunXianUpPage").arg;
        string[] args = arg.Split('&');
        int curRankId = 1;
        int targetRankId = 2;
        if (args.Length > 0)
        {
            int.TryParse(args[0], out curRankId);
        }

        if (args.Length > 1)
        {
            int.TryParse(args[1], out targetRankId);
        }
        JDhonor curRank = (StaticDatar.G.m_honor_dic.ContainsKey(curRankId)) ? StaticDatar.G.m_honor_dic[curRankId] : StaticDatar.G.m_honor_list[0];
        JDhonor targetRank = (StaticDatar.G.m_honor_dic.ContainsKey(targetRankId)) ? StaticDatar.G.m_honor_dic[targetRankId] : StaticDatar.G.m_honor_list[0];

        // When the rank itself changes, both rank images load and the icon animation plays.
        // Otherwise only the target image and level are shown, with the star animation. Either
        // animation calls End, which returns to the last page.
        if (curRank.rank != targetRank.rank)
        {
            //军衔变化
            Single<ResourceLoad.TextureHandler>.Instance.LoadHonorRank(curRank.rank, delegate(Texture2D texture)
            {
                mOrginTexture.mainTexture = texture;
            });

            Single<ResourceLoad.TextureHandler>.Instance.LoadHonorRank(targetRank.rank, delegate(Texture2D texture)
            {
                mTargetTexture.mainTexture = texture;
            });

            mMsgLabel.text = Localization.Format("HonorRankUpHint", targetRank.rankName);
            mStartAnim.Stop();
            mChangeAnim.Stop();
            mChangeAnim.Play(End);
        }

        else
        {
            Single<ResourceLoad.TextureHandler>.Instance.LoadHonorRank(targetRank.rank, delegate(Texture2D texture)
            {
                mTargetTexture.mainTexture = texture;
            });
            mMsgLabel.text = Localization.Format("HonorRankUpHint", Localization.Format("HonorLevelHint", targetRank.rankName, targetRank.lv));
            mChangeAnim.Stop();
            mStartAnim.Stop();
            mStartAnim.Play(End);
        }
    }

    private void End()
    {
        UIHandler.Instance.ShowLastPage();
    }
}
