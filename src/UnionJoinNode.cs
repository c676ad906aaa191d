/*
 * Fills one row of the club join list from a UnionRowInfo. Its button click becomes a "JoinUnion"
 * event carrying that row, leaving the request to whoever handles the event. The member limit and
 * the applied state come from the UnionInfo singleton.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class UnionJoinNode : Node
{
    private UnionRowInfo mInfo;
    public UnionFlag flag;
    public UILabel unionName;
    public UILabel unionCount;
    public UIButton btn;
    public GameObject BtnObj;//领取和取消的容器
    public UILabel tip;
    public UILabel btnLable;
    public UILabel state;
    public UISprite bg;

    private void Awake()
    {
    }

	public override void SetInfo(object info)
	{
        UnionRowInfo mInfo = info as UnionRowInfo;
        if (mInfo == null)
        {
            Debug.LogError("mInfo is null");
            return;
        }
        flag.SetInfo(int.Parse(mInfo.icon));
        unionName.text = mInfo.name;
        int maxMem = Single<UnionInfo>.Instance.MaxMemberCount;
        unionCount.text = mInfo.member + "/" + maxMem;
        bool appended = Single<UnionInfo>.Instance.applyList.Contains(mInfo._id);
        if (appended)
        {
            state.enabled = true;
            BtnObj.SetActive(false);
        }
        else
        {
            state.enabled = false;
            BtnObj.SetActive(true);
            // The button works only when the player's level reaches apply[1], apply[0] is not 2,
            // and the club is below the member limit. An apply[0] of 0 picks one label, any other
            // value the other. With apply [1, 30] at level 25 the button is disabled and the tip
            // shows the level in red.
            bool active_lv = GameInfo.UserInfo.Level >= mInfo.apply[1] && mInfo.apply[0] != 2 && mInfo.member < maxMem;
            Utility.SetBtnState(btn, active_lv);
            if (mInfo.apply[0] == 0) btnLable.text = Localization.Get(4301);//申请 
            else btnLable.text = Localization.Get(4300);//加入
        }
        if (GameInfo.UserInfo.Level >= mInfo.apply[1])
        {
            tip.text = Utility.GreyColor(Localization.Get(4330) + "  Lv" + mInfo.apply[1]);
        }
        else
        {
            tip.text = Utility.GreyColor(Localization.Get(4330)) + Utility.RedColor("  lv" + mInfo.apply[1]);
        }
        // EventDelegate.Set replaces earlier click handlers, so a reused row sends only its latest
        // data.
        EventDelegate.Set(btn.onClick, delegate()
        {
            Single<EventManager>.Instance.SendEvent<UnionRowInfo>("JoinUnion", mInfo);
        });
        bg.color = Utility.ListSelectColor;
	}
}
