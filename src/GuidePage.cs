/*
 * The guide of a game system: its messages in one label. ShowGuide opens the help page (HelpPage)
 * with the system's id, which lists the messages of that guide group in order.
 */
using System.Text;
using UnityEngine;
using GameCore;

public class GuidePage : View
{
    [UIComponent("MsgLabel")]
    UILabel mMsgLabel;
    [UIComponent("CloseButton")]
    UIButton mCloseButton;

    public override bool FullScreen
    {
        get { return false; }
    }

    public static void ShowGuide(int id)
    {
        Single<UIHandler>.Instance.ShowPage("HelpPage&" + id);
    }

    public static void ShowGuide(GuideType type)
    {
        ShowGuide((int)type);
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        EventDelegate.Set(mCloseButton.onClick, () => Single<UIHandler>.Instance.ShowLastPage());
    }

    public override void RefreshView()
    {
        int group = int.Parse(arg);
        StringBuilder text = new StringBuilder();
        foreach (JDFunctionGuide step in StaticDatar.G.m_FunctionGuide_list)
        {
            if (step.group != group) continue;
            if (text.Length > 0) text.Append('\n');
            text.Append(step.msg);
        }
        mMsgLabel.text = text.ToString();
    }
}
