/*
 * Shows a small non-fullscreen hint page. RefreshView reads the page's argument string, split on
 * '&', in the order message, icon, effect, effect name and wait time. ShowBriefHint builds that
 * string and sets the end callback. When the wait time is positive, a timer calls AutoClose, which
 * returns to the previous page and then runs the callback.
 */
using UnityEngine;
using GameCore;
public class BriefHintPage : View {

    [UIComponent("MsgLabel", UIComponentAttribute.E_KeyType.Name)] private UILabel mMsgLabel;
	
	[UIComponent("NameLabel", UIComponentAttribute.E_KeyType.Name)] private UILabel mNameLabel;
	
    [UIComponent("IconSprite", UIComponentAttribute.E_KeyType.Name)] private UISprite mIconSprite;

    [UIComponent("LeafNode", UIComponentAttribute.E_KeyType.Name)] private GameObject mLeafNode;

    public System.Action EndCallback;

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }
	
    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
    }

    public override void RefreshView()
    {
        base.RefreshView();
        // A message that contains '&' pushes every later field one position to the right.
        string[] args = Single<UIHandler>.Instance.GetPageInfo("BriefHintPage").arg.Split('&');
        string msg = string.Empty;
        string icon = string.Empty;
        string effect = string.Empty;
        string effectName = string.Empty;
        float waitTime = 0f;

        if (args.Length > 0)
        {
            msg = args[0];
        }
        if (args.Length > 1)
        {
            icon = args[1];
        }
        if (args.Length > 2)
        {
            effect = args[2];
        }
		if (args.Length > 3)
        {
            effectName = args[3];
        }
        // If the wait time is missing or fails to parse, it stays 0, and the page does not close
        // by itself.
        if (args.Length > 4)
            float.TryParse(args[4], out waitTime);
        mMsgLabel.text = msg;
        mIconSprite.spriteName = icon;
        // The leaf node is active whenever the effect field is non-empty. ShowBriefHint always
        // passes "show" there.
        mLeafNode.SetActive(!string.IsNullOrEmpty(effect));

		mNameLabel.text = effectName;
        if (waitTime > 0f)
        {
            Single<TimerMgr>.Instance.Wait(waitTime, AutoClose);
        }
    }

    private void AutoClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
        if (EndCallback != null)
        {
            EndCallback();
        }
    }

    public static void ShowBriefHint(string msg, string icon, float waitTime, System.Action endCallback = null)
    {
        // Passes "show" as the effect and an empty effect name. The callback is attached once the
        // page object exists.
        Single<UIHandler>.Instance.ShowPage(
            string.Format("BriefHintPage&{0}&{1}&show&&{2}", msg, icon, waitTime.ToString()), 
            delegate(GameObject go) 
            {
                BriefHintPage page = go.GetComponent<BriefHintPage>();
                page.EndCallback = endCallback;
            }
        );
    }
}
