/*
 * Requests news from the server on every view refresh and passes the reply to GetNews, which casts
 * it to News. The view is not full-screen.
 */
using UnityEngine;
using NetworkFrame;

public class NewsPage : GameCore.View
{
    void Start()
    {
    }

    void Update()
    {
    }

    public override bool FullScreen
    {
        get { return false; }
    }

    public override void RefreshView()
    {
        NetworkArgument arg = new NetworkArgument();
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_NEWS, arg, new NetworkCallback(GetNews));
    }

    public void GetNews(uint id, object msg)
    {
        News du=msg as News;
    }
}
