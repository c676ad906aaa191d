/*
 * Opening the page slides it in with its tween and points the blocker at the close handler;
 * closing plays the tween backward and returns to the previous page only when that finishes.
 * Confirming checks the code locally before sending it with the session cookie, and the reply's
 * cache refreshes the player's data.
 */
using UnityEngine;
using NetworkFrame;
using GameCore;

public class BindCodePage : View {

    public UIInput uiInput;
    public TweenPosition tweenPosition;
    public UILabel diamond;

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    void Awake()
    {
        Single<Utility>.Instance.InitUIInput(uiInput, Localization.Get(4344), 0);
        // Resetting here and on disable makes every opening start from the tween's starting
        // position.
        tweenPosition.ResetToOriginer();
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDisable()
    {
        tweenPosition.ResetToOriginer();
    }

    public override void RefreshView()
    {
        Blocker.Instance.SetCallback(OnCloseClick);
        // Clearing first stops a leftover close callback from calling ShowLastPage when the
        // opening slide finishes.
        tweenPosition.onFinished.Clear();
        tweenPosition.Play(true);
        diamond.text = StaticDatar.GetSingle().m_base_dic.GetElement("BindAward").val;
    }

    public void OnCloseClick()
    {
        // Set replaces any earlier finish callback, so repeated close clicks still queue only one
        // return.
        EventDelegate.Set(tweenPosition.onFinished, () => {
            Single<UIHandler>.Instance.ShowLastPage();
        });
        tweenPosition.Play(false);
    }

    public void OnConfirm()
    {
        string code = uiInput.value;
        if (string.IsNullOrEmpty(code))
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, 4116);
            return;
        }

        if (Utility.GetLength(code) < 8)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, 4388);
            return;
        }
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("key", code);

		NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_REWARD_CODE, arg, ReceiveTaskSuc);
    }

	void ReceiveTaskSuc(uint msgId, object msg)
	{
		NetMsg receiveMsg = msg as NetMsg;
		GameInfo.SyncUserDataAndShow(receiveMsg.cache, true, string.Empty);
	}
}
