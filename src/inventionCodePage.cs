/*
 * Popup that slides in, takes a code typed by the player and sends it to the server for a reward.
 * Empty and short input is rejected with a dialog, and the switch-mode check may consume the key;
 * only after that is a request sent, and its reply syncs and shows user data. Closing plays the
 * slide backward and returns to the previous page when the tween ends.
 */
using UnityEngine;

public class InventionCodePage : GameCore.View {
#region member
    public UIInput uiInput;
    public TweenPosition tweenPosition;

#endregion
#region view overrides
    public override bool FullScreen { get { return false; } }

    void Awake() {
        Single<GameCore.Utility>.Instance.InitUIInput(uiInput, Localization.Get(4115));
		tweenPosition.ResetToOriginer();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnDisable()
    {
		tweenPosition.ResetToOriginer ();
    }

	public override void RefreshView()
	{
        Blocker.Instance.SetCallback(OnCloseClick);
		// Drops any handler left by an earlier close, so opening does not navigate straight back.
		tweenPosition.onFinished.Clear ();
		tweenPosition.Play(true);
	}
#endregion

    public void OnCloseClick(){
		// Set replaces any earlier handlers, so only one return to the last page runs.
		EventDelegate.Set (tweenPosition.onFinished, ()=>Single<GameCore.UIHandler>.Instance.ShowLastPage());
		tweenPosition.Play(false);
    }

    public void OnConfirm(){
        string key = uiInput.value;

        if(string.IsNullOrEmpty(key)) {
            Single<GameCore.UIHandler>.Instance.ShowDialog(GameCore.DialogStyle.DS_ConfirmOnly, string.Empty, 4116);
            return;
        } 
        // The length is measured by Utility.GetLength with a minimum of 8; e.g. a 7-character code
        // shows dialog 4388.
        if (GameCore.Utility.GetLength(key) < 8)
        {
            Single<GameCore.UIHandler>.Instance.ShowDialog(GameCore.DialogStyle.DS_ConfirmOnly, string.Empty, 4388);
            return;
        }


        // When this returns true the key has been handled and no reward request is sent.
        if (Single<GameCore.Utility>.Instance.CheckSwitchMode(key))
        {
            return;
        }

        var param = new NetworkFrame.NetworkArgument();
        param.AddParam("$id", GameCore.GameInfo.Cookie);
        param.AddParam("key", key);
        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_REWARD_CODE, param, ReceiveTaskSuc);
    }
    void ReceiveTaskSuc(uint msgId, object msg){
        var tmpMsg = msg as NetworkFrame.NetMsg;
        GameCore.GameInfo.SyncUserDataAndShow(tmpMsg.cache);
    }

}
