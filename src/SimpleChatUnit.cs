/*
 * Quick-chat panel shown over a fight. Opening it pauses the fight page and slides the panel in
 * with a tween. Closing plays the tween backwards, and only when it finishes does the panel hide
 * and free the fight page. Each of the six message buttons sends a DmSpeak with the local player's
 * core ID and a message number from 1 to 6 through OnlineMgr, then closes the panel.
 */
using GameCore;
using System;
using UnityEngine;

public class SimpleChatUnit : View
{

    public TweenPosition tween;
    public BoxCollider boxCollider;
    public UISprite bg;
    public GameObject chatBtn;
    /// <summary>
    /// Looked up by page name on the first Open or Hide, then cached.
    /// </summary>
    FightPage fightpage;
    public Transform parent;

    void Awake()
    {
        if (boxCollider != null)
        {
            // The collider and background are 10 units larger than the view size, so the open
            // panel covers the whole screen.
            boxCollider.size = new Vector3(Config.ViewSize.x + 10, Config.ViewSize.y + 10, 1);
        }
        bg.height = (int)(Config.ViewSize.y + 10);
    }

    /// <summary>
    /// Snaps the tween back and hides the panel at once, without freeing the fight page that Open
    /// paused.
    /// </summary>
    public void ResetOrigin()
    {
        tween.ResetToOriginer();
        Go.SetActive(false);
    }
    public void Open()
    {
        if (tween == null)
        {
            return;
        }
        if (fightpage == null)
        {
            fightpage = Single<UIHandler>.Instance.GetPageInfo("FightPage").view as FightPage;
        }
        fightpage.Pause(true, true);
        // Clears any Hide left by an earlier Close, so a reverse tween still running cannot hide
        // the reopened panel or free the fight.
        tween.onFinished.Clear();
        Go.SetActive(true);
        tween.Play(true);
    }

    void Hide()
    {
        if (fightpage == null)
        {
            fightpage = Single<UIHandler>.Instance.GetPageInfo("FightPage").view as FightPage;
        }
        fightpage.Free();
        Go.SetActive(false);
    }
    public void Close()
    {
        if (tween == null)
        {
            return;
        }
        // Hide runs when the reverse tween finishes; it undoes the pause made in Open.
        EventDelegate.Set(tween.onFinished, Hide);
        tween.Play(false);
    }

    public void OnSayMsg1()
    {
        // Message number 1; the other OnSayMsg handlers differ only in this number.
        DmSpeak speak = new DmSpeak(God.GetSingle().GetEngine().Clienter.GetSelf().GetCore().GetID(), 1);
        OnlineMgr.GetSingle().SendSyncInfo(speak.GetMsg(), speak);
        Close();
    }
    public void OnSayMsg2()
    {
        DmSpeak speak = new DmSpeak(God.GetSingle().GetEngine().Clienter.GetSelf().GetCore().GetID(), 2);
        OnlineMgr.GetSingle().SendSyncInfo(speak.GetMsg(), speak);
        Close();
    }
    public void OnSayMsg3()
    {
        DmSpeak speak = new DmSpeak(God.GetSingle().GetEngine().Clienter.GetSelf().GetCore().GetID(), 3);
        OnlineMgr.GetSingle().SendSyncInfo(speak.GetMsg(), speak);
        Close();
    }
    public void OnSayMsg4()
    {
        DmSpeak speak = new DmSpeak(God.GetSingle().GetEngine().Clienter.GetSelf().GetCore().GetID(), 4);
        OnlineMgr.GetSingle().SendSyncInfo(speak.GetMsg(), speak);
        Close();
    }
    public void OnSayMsg5()
    {
        DmSpeak speak = new DmSpeak(God.GetSingle().GetEngine().Clienter.GetSelf().GetCore().GetID(), 5);
        OnlineMgr.GetSingle().SendSyncInfo(speak.GetMsg(), speak);
        Close();
    }
    public void OnSayMsg6()
    {
        DmSpeak speak = new DmSpeak(God.GetSingle().GetEngine().Clienter.GetSelf().GetCore().GetID(), 6);
        OnlineMgr.GetSingle().SendSyncInfo(speak.GetMsg(), speak);
        Close();
    }
}
