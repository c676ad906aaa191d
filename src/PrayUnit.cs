using UnityEngine;
using GameCore;
using ResourceLoad;
using NetworkFrame;

/// <summary>
/// Fills one pray option with its point gain, cost, first reward count and button name.
/// </summary>
public class PrayUnit : MonoBehaviour
{
    public UILabel tip2;
    public UITexture icon;
    public UILabel cost;
    public GameObject costRoot;
    public UILabel tip1;
    public UILabel btnLabel;

    public void SetInfo(JDclubPray pray)
    {
        tip2.text = "+" + pray.point;

        // The cost item icon is loaded even when the cost row is hidden.
        Single<TextureHandler>.Instance.LoadIconByName(StaticDatar.GetSingle().m_item_dic.GetElement(pray.cost.id).icon,
            (Texture2D texture) => { icon.mainTexture = texture; });

        // The cost row shows only when both the cost item id and its count are positive.
        if (pray.cost.id > 0 && pray.cost.num > 0)
        {
            costRoot.SetActive(true);
        }
        else
        {
            costRoot.SetActive(false);
        }
        btnLabel.text = pray.PrayName;

        cost.text = pray.cost.num.ToString();

        tip1.text = "+" + pray.item[0].num;
    }


}
