using UnityEngine;
using GameCore;

public class HelpPage : View {
    public ScrollViewHelper scrollHelper;
    public override bool FullScreen
    {
        get { return false; }
    }
    public override void RefreshView()
    {
        if (string.IsNullOrEmpty(arg))
        {
            return;
        }
        // int.Parse throws when the arg is not a number.
        int group = int.Parse(arg);
        // Messages are joined with newlines and then split again, so a message that holds newlines
        // becomes several rows; "a" and "b\nc" give three rows.
        string info = string.Join("\n", StaticDatar.G.m_FunctionGuide_list.FindAll(step => step.group == group).ConvertAll(step => step.msg).ToArray());
        scrollHelper.Data.Clear();
        string[] infos = info.Split('\n');
        foreach (var node in infos)
        {
            scrollHelper.Data.Add(node);
        }
        scrollHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
    }
}
