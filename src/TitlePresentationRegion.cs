/*
 * Shows the presentation side of the selected title and toggles it through the server. TitlePage
 * calls SetInfo for each selection; SetInfo picks the activate or deactivate button model and
 * stores the id to send. The button's OnActive sends the request. OnResponse then stores the
 * returned title list, recalculates attributes and sends "TitleUpdate", which makes TitlePage
 * refresh.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;
public class TitlePresentationRegion : MonoBehaviour
{
    [UIComponent("ActivelButton")]
    private BtnView mActivelButton;
    [UIComponent("ActivedLabel")]
    private UILabel mActivedLabel;
    [UIComponent("NameLabel")]
    private UILabel mNameLabel;
    [UIComponent("TitlePreviewLabel")]
    private UILabel mTitlePreviewLabel;
    private BtnModel mActiveBtnModel;
    private BtnModel mDeactiveBtnModel;
    private int mTitleId;


    void Awake()
    {
        //设置初始值
        UIComponentAttribute.InitComponents(gameObject, this);
        mActiveBtnModel = new BtnModel();
        mActiveBtnModel.LabelMsg = Localization.Get("TitleActivePresent");
        mActiveBtnModel.SpriteName = "common_button_h";
        mActiveBtnModel.EventHandler = new EventDelegate(OnActive);

        mDeactiveBtnModel = new BtnModel();
        mDeactiveBtnModel.LabelMsg = Localization.Get("TitleDeactivePresent");
        mDeactiveBtnModel.SpriteName = "common_button_h2";
        // Both models share OnActive and differ only in label and sprite; mTitleId decides what is
        // sent.
        mDeactiveBtnModel.EventHandler = new EventDelegate(OnActive);
    }

    public void SetInfo(int titleId)
    {
        bool isLegal = TitleHelper.TitleAvalible(titleId);

        mActiveBtnModel.IsEnabled = isLegal;
        mDeactiveBtnModel.IsEnabled = isLegal;

        mActivedLabel.gameObject.SetActive(GameInfo.UserInfo.PresentTitle == titleId);

        if (GameInfo.UserInfo.PresentTitle == titleId)
        {
            mActivelButton.Initialize(mDeactiveBtnModel);
        }
        else
        {
            mActivelButton.Initialize(mActiveBtnModel);
        }

        // When the title is already the presentation title, 0 is stored, so the same button sends
        // id 0 instead of the title id.
        if (GameInfo.UserInfo.PresentTitle == titleId)
        {
            mTitleId = 0; 
        }
        else
        {
            mTitleId = titleId;
        }
        
        mNameLabel.text = GameInfo.UserInfo.Name;

        LabelModel model = TitleHelper.GetTitleLabelStyle(titleId);
        BasicHelper.SyncLabel(mTitlePreviewLabel, model);
    }

    private void OnActive()
    {
        NetworkArgument param = new NetworkArgument();
        param.AddParam("$id", (string)GameInfo.Cookie);
        param.AddParam("id", mTitleId.ToString());
        param.AddParam("pos", "0");
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_TITLE_ACTIVE, param, OnResponse);
    }

    void OnResponse(uint id, object msg)
    {
        IntListMsg ret = msg as IntListMsg;
        // The returned list replaces TUse before attributes are recalculated, so the totals
        // reflect the new titles.
        GameInfo.UserInfo.TUse = ret.data;

        BasicHelper.RecalculateAttributes(GameInfo.UserInfo);
        Single<EventManager>.Instance.SendEvent("TitleUpdate");
    }
}
