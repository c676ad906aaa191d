/*
 * Shows a reputation level as five star sprites, a highlighted last star and the current user's
 * occupation icon. Awake binds the widgets and collects the five stars in order, and
 * SetRepiutationLevel indexes them by that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReputationUnit : MonoBehaviour
{
    [UIComponent("Star1/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mStarSprite1;

    [UIComponent("Star2/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mStarSprite2;

    [UIComponent("Star3/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mStarSprite3;

    [UIComponent("Star4/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mStarSprite4;

    [UIComponent("Star5/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mStarSprite5;

    [UIComponent("Star/StarSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
    private UISprite mLastStarSprite;

    [UIComponent("Star")]
    private Transform mLastStarTrans;

    [UIComponent("OccSprite")]
    private UITexture mOccSprite;

    private List<UISprite> mStars = new List<UISprite>();

    public void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mStars.Add(mStarSprite1);
        mStars.Add(mStarSprite2);
        mStars.Add(mStarSprite3);
        mStars.Add(mStarSprite4);
        mStars.Add(mStarSprite5);
    }

    public void SetRepiutationLevel(int lv)
    {
        int realLevel = lv;
        // Every five levels form one medal order. Level 8 gives order floor(7*0.2) = 1 and 7%5 = 2
        // stars. Stars below that count use the order's sprite; the rest use the previous order's
        // sprite, or are hidden while the order is 0. Level 1 gives order 0 and count 0, so all
        // five are hidden.
        int medalOrder = realLevel > 0 ? Mathf.FloorToInt((realLevel - 1) * 0.2f) : 0;
        int resultCount = realLevel > 0 ? (realLevel - 1) % mStars.Count : 0;

        for (int i = 0; i < mStars.Count; i++)
        {
            if (i < resultCount)
            {
                mStars[i].gameObject.SetActive(true);
                mStars[i].spriteName = "starts0" + medalOrder.ToString();
            }
            else if (medalOrder == 0)
            {
                mStars[i].gameObject.SetActive(i < resultCount);
            }
            else
            {
                mStars[i].gameObject.SetActive(true);
                mStars[i].spriteName = "starts0" + (medalOrder - 1).ToString();
            }
        }

        // The last star takes the current order's sprite and moves onto the star at (lv-1)%5,
        // which is the first position not lit above. For level 8 that is index 2, the third star.
        mLastStarSprite.spriteName = "starts0" + medalOrder.ToString();
        int index = lv > 0 ? (lv - 1) % mStars.Count : 0;
        mLastStarTrans.transform.position = GetStarPosition(index);

        // The icon loads asynchronously for the logged-in user's occupation and does not depend on
        // lv.
        Single<ResourceLoad.TextureHandler>.Instance.LoadOccupationIcon(GameCore.GameInfo.UserInfo.Occupation, (Texture2D texture) =>
        {
            mOccSprite.mainTexture = texture;
        });
    }

    /// <summary>
    /// True for levels 6, 11, 16 and so on, the first level of each medal order after the first;
    /// level 1 gives false.
    /// </summary>
    public static bool IsUpgrade(int medalLv)
    {
        return medalLv > 1 && (medalLv - 1) % 5 == 0;
    }

    public Vector3 GetStarPosition(int index)
    {
        return mStars[index].transform.position;
    }
}
