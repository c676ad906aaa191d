/*
 * Fills a player badge with name, level, VIP, icon, an optional club title and a head frame,
 * either from a FrinedRowData or from loose values.
 */
using UnityEngine;
using NetworkFrame;

public class PlayerInfoUnit : Node {
    public UISprite icon;
    public UISprite frame;
    public UILabel nameLabel;
    public UILabel vipLabel;
    public UILabel levelLabel;
    public Transform nameT;
    public Transform vipT;
    public UIButton Btn;

    GameObject vipObj;
    public bool autoLayout = true;
    public bool showClubTitle = true;
    public void SetInfo(FrinedRowData friend)
    {
        // A missing club gives -1, which skips the title; an empty skin list gives frame id 0.
        int club_lv = friend.club == null ? -1 : friend.club.level;
        int frameId = friend.skin.Count>0?friend.skin[0]:0;
        SetInfo(friend.name, friend.zhiye, friend.lv, friend.vip, club_lv,frameId);
    }
    public void SetInfo(string name, int zhiye, int level, int vip, int club_lv = -1,int frameId = 0)
    {
        vipLabel.text = vip.ToString();
        icon.spriteName = "zhiye0" + zhiye;
        icon.transform.localScale = Vector3.one * 0.9f;
        if (club_lv > 0 && showClubTitle)
        {
            nameLabel.text = name + "  " + Single<UnionInfo>.Instance.GetTitleWithColor(club_lv);
        }
        else
        {
            nameLabel.text = name;
        }
        levelLabel.text = level.ToString();

        // 自动布局
        if (autoLayout)
        {
            // Places the VIP block 10 units after the name label's width, so it follows names of
            // any length, including any appended club title.
            vipT.localPosition = new Vector3(
                nameT.localPosition.x + nameLabel.localSize.x + 10, vipT.localPosition.y,
                0);
        }

        if (frame != null)
        {
            // Frame ids missing from the head frame table fall back to the first entry of the
            // frame list.
            AtlasBank.Instance.SetSprite(frame, StaticDatar.G.m_HeadFrame_dic.ContainsKey(frameId)? StaticDatar.G.m_HeadFrame_dic[frameId].icon : StaticDatar.G.m_HeadFrame_list[0].icon, AtlasBank.ATALSTYPE.COMMON2);
        }

    }
}
