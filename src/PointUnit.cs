/*
 * Places one club point on the map and shows its owner, name, icon and reward tip. Clicking it
 * opens the match page for that point.
 */
using UnityEngine;
using ResourceLoad;
using GameCore;
using NetworkFrame;

public class PointUnit : Node
{
    public UILabel clubName;
    public UILabel pointName;
    public UITexture icon;

    public GameObject ownerNode;
    public GameObject tipInfo;
    JDUnionPoint point;
    public GameObject eff;

    public void SetInfo(JDUnionPoint cp, string club)
    {
        point = cp;
        // An empty or null club name hides the owner label.
        if (!string.IsNullOrEmpty(club))
        {
            ownerNode.SetActive(true);
            clubName.text = club;
        }
        else
        {
            ownerNode.SetActive(false);
        }

        pointName.text = cp.name;

        pointName.gradientTop = Utility.GetQualityColor((Utility.QualityColor)cp.qlv);

        // The position comes straight from the point's ui_x and ui_y table values.
        Trans.localPosition = new Vector3(cp.ui_x, cp.ui_y);
        Single<TextureHandler>.Instance.LoadClubPoint(cp.icon, (Texture2D texture) =>{
            icon.mainTexture = texture;
        }
        );

        bool isOwnerPoint = Single<UnionInfo>.Instance.isOwnerPoint(cp.id.ToString());

        eff.SetActive(isOwnerPoint);

        // The tip shows only for a point the player's union owns, whose reward is not yet
        // recorded, and while isReceiveLockTime is false.
        if (isOwnerPoint && !GameInfo.UserInfo.record.clubArenaReward.ContainsKey(cp.id.ToString()) && !Single<UnionInfo>.Instance.isReceiveLockTime)
            tipInfo.SetActive(true);
        else
            tipInfo.SetActive(false);

    }

    public void OnPointClick()
    {
        // The point id follows "&" as the page argument.
        Single<UIHandler>.Instance.ShowPage("UnionPointMatchPage&" + point.id);
    }
}
