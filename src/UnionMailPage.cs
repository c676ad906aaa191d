/*
 * Non-fullscreen page for mailing the club. The title and content inputs are capped at 20 and 200
 * characters, filtered, and sent with NC_MSG_CLUB_MANAGE_MAIL, and a successful reply clears both
 * inputs.
 */
using UnityEngine;
using NetworkFrame;
using GameCore;

public class UnionMailPage : GameCore.View
{
    public UIInput ContentInput;
    public UIInput titleInput;
    public override bool FullScreen
    {
        get { return false; }
    }


    private void Awake()
    {
        Single<Utility>.Instance.InitUIInput(titleInput, Localization.Get(4254), 20);
        Single<Utility>.Instance.InitUIInput(ContentInput, Localization.Get(4255), 200);
	}

	// Use this for initialization
	private void Start ()
    {
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

    public void OnConfirm()
    {
        // The filter limits and placeholder texts repeat those set in Awake; if either filtered
        // value is empty, nothing is sent.
        string mailContent = Utility.FilterMask(ContentInput.value, 200, Localization.Get(4255));
        string mailTitle = Utility.FilterMask(titleInput.value, 20, Localization.Get(4254));
        if (string.IsNullOrEmpty(mailTitle) || string.IsNullOrEmpty(mailContent))
        {
            return;
        }
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("title", mailTitle);
        arg.AddParam("content", mailContent);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_MAIL, arg, MailSuc);
    }

    /// <summary>
    /// Runs only on a successful reply: shows a pop message and blanks both inputs for the next
    /// mail.
    /// </summary>
    private void MailSuc(uint id, object msg)
    {
        Single<UIHandler>.Instance.ShowPopView(4256);
        ContentInput.value = string.Empty;
        titleInput.value = string.Empty;
    }

    public void OnCancel()
    {
    }

    public void OnCliose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public override void RefreshView()
    {
    }
}
