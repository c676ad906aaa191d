/*
 * Shows a player's name and VIP level, and places the VIP block just to the right of the name.
 */
using UnityEngine;

public class CharBaseInfoView : UIPoolListNode
{
    [UIComponent("NameLabel")]
    private UILabel mNameLabel;
    [UIComponent("VIPLabel")]
    private UILabel mVipLabel;
    private Transform nameTrans;
    private Transform vipTrans;

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        nameTrans = mNameLabel.transform;
        vipTrans = mVipLabel.transform.parent;
    }

    public UserData Data
    {
        get { return m_data as UserData; }
    }

    public override void Refresh()
    {
        mNameLabel.text = Data.Name;
        mVipLabel.text = Data.Vip.ToString();

        // Moves the VIP label's parent to the name's x plus half the name width plus 5. For
        // example, a name at x 0 with width 100 gives 55, which assumes the name label's pivot is
        // centred.
        vipTrans.localPosition = new Vector3(nameTrans.localPosition.x + mNameLabel.localSize.x / 2 + 5, vipTrans.localPosition.y, 0);
    }
}
