/*
 * A small, non-full-screen page that takes a system id as its string arg and fills the
 * description, title and icon from the static system-open tables; closing returns to the previous
 * page.
 */
using UnityEngine;
using GameCore;

public class DetailPage : View {
    public UILabel des;
    public UILabel title;
    public UISprite icon;
    
    public override bool FullScreen
    {
        get { return false; }
    }
    public override void RefreshView()
    {
        // An empty arg leaves the labels showing whatever they held before.
        if (string.IsNullOrEmpty(arg))
        {
            return;
        }
        string systemId = arg;
        //des
        des.text = StaticDatar.GetSingle().m_SystemOpenmsg_dic.StringDic.GetDataElement(arg);
        title.text = StaticDatar.GetSingle().m_SystemOpen_dic.GetElement(systemId).name;
        AtlasBank.Instance.SetSprite(icon, StaticDatar.GetSingle().m_SystemOpen_dic.GetElement(systemId).icon, AtlasBank.ATALSTYPE.COMMON1);
    }
    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
}
