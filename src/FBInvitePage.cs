/*
 * Shows the friend-invite reward list, an invite count label and two notification dots, all read
 * from one shared static Model. Model.RebuildTask builds one node per reward-table row, asks the
 * server for the invite count and per-reward claimed flags, and then runs a callback;
 * OnApplicationResume uses that callback to redraw through Refresh. Claiming a row sends a reward
 * request only when the row is unclaimed and its target is reached, then marks that row received
 * and redraws without rebuilding.
 */
using System.Collections;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;

public class FBInvitePage : View
{
    public ScrollViewHelper scrollViewHelper;
    public UnityEngine.GameObject redDot_inviteCode;
    public UnityEngine.GameObject redDot_fbInvite;
    public UILabel label_inviteCount;


    public class Model
    {
        public int inviteCount;
        public List<FBInvitePageScrllViewNodeData> list = new List<FBInvitePageScrllViewNodeData>();

        /// <summary>
        /// The page reads this shared list and count, so Rebuild must finish before Refresh can
        /// show server data.
        /// </summary>
        public static Model instance = new Model();

        public bool ShowNotification()
        {
            foreach (var node in list)
            {
                // A row is claimable when it is not received and the invite count meets its fnum;
                // for example, 3 invites against fnum 3 is claimable, but against fnum 5 it is
                // not.
                if (!node.received && node.completeCount >= node.staticRow.fnum)
                {
                    return true;
                }
            }
            return false;
        }

        public void Rebuild(System.Action onComplete)
        {
            CoroutineService.Start(RebuildTask(onComplete));
        }

        public IEnumerator RebuildTask(System.Action onComplete = null)
        {
            // Nodes come from the table before the request, so a failed request still leaves one
            // unreceived node per row and keeps the previous inviteCount.
            list.Clear();
            var table = StaticDatar.G.m_inviteRewardFb_list;
            foreach (var row in table)
            {
                list.Add(new FBInvitePageScrllViewNodeData()
                {
                    staticRow = row
                });
            }

            List<int> rewardStates = null;

            NetworkArgument args = new NetworkArgument();
            args["$id"] = GameInfo.Cookie;
            GameRequest request = new GameRequest(NetworkCmd.NC_MSG_INVITE_NUM, args, true);
            yield return request;

            if (request.error == null)
            {
                FBInviteData numResponse = request.response as FBInviteData;
                this.inviteCount = numResponse.data.num;
                rewardStates = numResponse.data.rewardLv;
            }

            for (int i = 0; i < list.Count; i++)
            {
                var node = list[i];
                node.completeCount = this.inviteCount;
                // rewardLv is indexed by row id, not list position; for example, with rewardLv
                // [0,1], id 1 is received but id 2 falls outside and stays false.
                if (rewardStates != null && rewardStates.Count > node.staticRow.id)
                {
                    node.received = rewardStates[node.staticRow.id] > 0;
                }
                else
                {
                    node.received = false;
                }
            }

            if (onComplete != null)
            {
                onComplete.Invoke();
            }
        }
    }

    public override void RefreshView()
    {
        if (!Pop)
        {
            OnPush();
        }
    }

    void OnPush()
    {
        Refresh();
    }


    void Refresh()
    {
        scrollViewHelper.Init(Model.instance.list);
        RefreshRedDot();
        label_inviteCount.text = Model.instance.inviteCount.ToString();
    }

    void OnApplicationResume()
    {
        Model.instance.Rebuild(() =>
        {
            Refresh();
        });
    }

	public void OnClose(){
		Single<UIHandler>.Instance.ShowLastPage ();
	}
	public void OnInviteCodeButton(){
		Single<UIHandler>.Instance.RemovePageInStack ("FBInvitePage");
        Single<UIHandler>.Instance.ShowPage ("InvitePage");
	}
    void RefreshRedDot()
    {
        // This dot reads InvitePage's model, not this page's.
        redDot_inviteCode.SetActive(InvitePage.Model.instance.ShowNotification());
        redDot_fbInvite.SetActive(Model.instance.ShowNotification());
    }

    public void OnInviteButton(){
        StartCoroutine(FacebookInviteTask());
    }

    IEnumerator FacebookInviteTask()
    {
        yield return SDKManager.EvnorioFacebookInviteTask();
    }

    public void OnListItemClicked(FBInvitePageScrllViewNodeData data)
    {
        StartCoroutine(ListItemClickedTask(data));
    }

    IEnumerator ListItemClickedTask(FBInvitePageScrllViewNodeData data)
    {
        // These guards repeat ShowNotification's rule, so tapping a claimed or unreached row sends
        // nothing.
        if (data.received)
        {
            yield break;
        }

        if (data.completeCount < data.staticRow.fnum)
        {
            yield break;
        }
        NetworkArgument arg = new NetworkArgument();
        arg["$id"] = GameInfo.Cookie;
        arg["rewardId"] = data.staticRow.id.ToString();
        GameRequest request = new GameRequest(NetworkCmd.NC_MSG_INVITE_REWARD, arg, true);

        yield return request;

        // On error the row stays unreceived and can be tapped again.
        if (request.error != null)
        {
            yield break;
        }
         GameInfo.SyncUserDataAndShow(request.response.cache, true, string.Empty);
        // Only this node changes; inviteCount and other rows keep their last rebuilt values.
        data.received = true;
        Refresh();

    }
}
