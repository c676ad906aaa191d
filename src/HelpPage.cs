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
        string info = "123\n456\n789";
        scrollHelper.Data.Clear();
        string[] infos = info.Split('\n');
        foreach (var node in infos)
        {
            scrollHelper.Data.Add(node);
        }
        scrollHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
    }
}
