using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// Tells a guide story: the lines of the story group its argument names (guide story table), each
/// with its voice; a touch shows the next line, and after the last the control hides and calls
/// back.
/// </summary>
public class StoryControl : View
{
    [UIComponent("InfoLabel")]
    private UILabel mInfoLabel = null;

    private List<JDGuideStory> mLines = new List<JDGuideStory>();
    private int mIndex;
    private CallBack mCallBack;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        UIEventListener.Get(gameObject).onClick = delegate { NextLine(); };
    }

    public void SetCallBack(CallBack callBack)
    {
        mCallBack = callBack;
    }

    public override void RefreshView()
    {
        int group = 0;
        int.TryParse(control_arg, out group);
        mLines = StaticDatar.G.m_GuideStory_list.FindAll(line => line.group == group);
        mIndex = -1;
        NextLine();
    }

    void NextLine()
    {
        mIndex++;
        if (mIndex >= mLines.Count)
        {
            Single<UIHandler>.Instance.HideControl("StoryControl");
            CallBack callBack = mCallBack;
            mCallBack = null;
            if (callBack != null)
            {
                callBack();
            }
            return;
        }
        mInfoLabel.text = mLines[mIndex].info;
        if (!string.IsNullOrEmpty(mLines[mIndex].sound))
        {
            SoundMgr.GetSingle().play_se(mLines[mIndex].sound);
        }
    }
}
