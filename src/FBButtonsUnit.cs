/*
 * Shows the invite and share buttons unless configuration entries switch them off, lays them out,
 * and starts a platform-specific coroutine when either is pressed. Awake reads two keys through
 * Get, toggles the two button objects, then has the grid reposition so that a hidden button leaves
 * no gap in the layout. OnInvite and OnShare branch on SDKManager.Flow: the first three listed
 * flow types get their own task, and the other six share a common one.
 */
using GameCore;
using UnityEngine;

public class FBButtonsUnit : View
{
    public UIGrid grid;
    public GameObject go_facebookInvite;
    public GameObject go_facebookSahre;


    /// <summary>
    /// Looks up key in the static base table and returns its val, or default_ when the key is
    /// absent.
    /// </summary>
    public string Get(string key, string default_)
    {
        JDbase temp = StaticDatar.G.m_base_dic.GetElement(key);
        if (temp == null)
        {
            return default_;
        }

        return temp.val;
    }

    // Use this for initialization
    void Awake()
    {
        // bool.Parse accepts only "true" or "false" (in any case), so any other stored text throws
        // here.
        bool flag_closed = bool.Parse(Get("close-facebook-invite", "false"));
        bool flag_closed1 = bool.Parse(Get("close-facebook-share", "false"));

        go_facebookInvite.SetActive(!flag_closed);
        go_facebookSahre.SetActive(!flag_closed1);

        grid.Reposition();
    }

    public void OnInvite()
    {
        // Flow types not listed fall through the switch, and nothing happens.
        switch (SDKManager.Flow)
        {
            case (SDKManager.FlowType.EvnorioAndroid):
            case (SDKManager.FlowType.EvnorioIOS):
            case (SDKManager.FlowType.EvnorioEditor):
                CoroutineService.Start(SDKManager.EvnorioFacebookInviteTask());
                break;

            case (SDKManager.FlowType.DranoNexAndroid):
            case (SDKManager.FlowType.DranoNexIOS):
            case (SDKManager.FlowType.DranoNexEditor):
            case (SDKManager.FlowType.EvnorioGamesAndroid):
            case (SDKManager.FlowType.EvnorioGamesIOS):
            case (SDKManager.FlowType.EvnorioGamesEditor):
                CoroutineService.Start(SDKManager.FacebookInviteTask());
                break;
        }
    }

    public void OnShare()
    {
        switch (SDKManager.Flow)
        {
            case (SDKManager.FlowType.EvnorioAndroid):
            case (SDKManager.FlowType.EvnorioIOS):
            case (SDKManager.FlowType.EvnorioEditor):
                CoroutineService.Start(SDKManager.EvnorioShareScreenshotTask());
                break;

            case (SDKManager.FlowType.DranoNexAndroid):
            case (SDKManager.FlowType.DranoNexIOS):
            case (SDKManager.FlowType.DranoNexEditor):
            case (SDKManager.FlowType.EvnorioGamesAndroid):
            case (SDKManager.FlowType.EvnorioGamesIOS):
            case (SDKManager.FlowType.EvnorioGamesEditor):
                CoroutineService.Start(SDKManager.FacebookShareTask());
                break;
        }
    }
}
