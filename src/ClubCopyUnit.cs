/*
 * Shows one club raid chapter as a card and handles its button: it lists the chapter's reward
 * items, shows whether the raid is open and how far it has got, and opens, resets or enters the
 * raid. SetInfo is the entry point; it rebuilds the reward row and then calls RefreshState, which
 * redraws the card from the shared UnionInfo state. OnBtnClick picks a path from the same state
 * and from the progress value p that RefreshState last stored. A confirmed open or reset goes
 * through Request, whose response updates UnionInfo and redraws both this card and
 * ClubCopyTeamPage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using ResourceLoad;


public class ClubCopyUnit : Node {

    public GameObject locker;
    public GameObject unOpen;
    public UISprite light;
    public GameObject progress;
    public UILabel complete;
    public GameObject ResetBtn;
    public UIButton ResetButton;

    public UISprite progress_sprite;
    public UILabel progress_val;

    public UILabel name;
    public UITexture icon;
    public UILabel btnLabel;

    public JDclubRaidChapter mChapter;
    public GameObject eff;
    public View page;

    /// <summary>
    /// Pool of reward item views. It only grows, and SetInfo reuses entries across calls and hides
    /// any it does not need.
    /// </summary>
    private List<ItemView> items = new List<ItemView>();
    public Transform root;
    public UIGrid grid;

    /// <summary>
    /// Item keys already handled in the current SetInfo pass, used to skip repeats.
    /// </summary>
    private List<int> keys = new List<int>();

    private List<ItemGroupInfo> items_group = new List<ItemGroupInfo>();

    /// <summary>
    /// Chapter progress from 0 to 1, set by RefreshState and read again by OnBtnClick.
    /// </summary>
    private float p = 0f;

    /// <summary>
    /// Expects a JDclubRaidChapter and needs page set beforehand, because page supplies
    /// ComponentsParent.
    /// </summary>
    public override void SetInfo(object chapter)
    {
        mChapter = chapter as JDclubRaidChapter;

        ComponentsParent = page.Components;

        name.text = mChapter.title;

        items_group.Clear();
        // Walks the stage ids from stage[1] down to stage[0], so items from later stages are
        // collected first.
        for( int i = mChapter.stage[1] ; i >= mChapter.stage[ 0 ] ; --i )
        {
            JDclubRaidStage mStage = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement( i );
            items_group.AddRange( mStage.item );
        }    

        int index = 0;
        keys.Clear();

        foreach (ItemGroupInfo group in items_group)
        {
            // The key is recorded before the zero and quality checks, so each key is looked at
            // once, and the first group seen (from the latest stage) wins.
            if (keys.Contains(group.key)) continue;
            keys.Add(group.key);
            if (group.key == 0)
                continue;

            ItemModel m = new ItemModel();
            m.SetInfo(group);
            // Items of quality 3 or lower are left off the card.
            if (m.Quality <= 3)
                continue;
            // Creates a view only when the pool is too small. For example, with 2 pooled views and
            // a third shown item (index 2), one new view is made.
            if (index >= items.Count)
            {
                GameObject iinstance = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp");

                Transform tf = iinstance.transform;
                tf.parent = root;
                // Lays the view out 70 units apart per index (index 2 sits at x = 140), before
                // grid.Reposition arranges them.
                tf.localPosition = Vector3.right * 70f * index;
                tf.localScale = Vector3.one * 0.7f;

                ItemView iv = iinstance.GetComponent<ItemView>();

                //其实只想传event 但是unity没有选择 不得不添加额外的scroll view
                iinstance.AddComponent<UIDragScrollView>();

                items.Add(iv);
            }

            items[index].Go.SetActive(true);
            items[index].Initialize(m);
            ++index;
        }

        // Hides pooled views left over from an earlier chapter with more items.
        for (; index < items.Count; ++index)
        {
            items[index].Go.SetActive(false);
        }

        grid.Reposition();

        RefreshState();
     }

    private void IconLoadDel(Texture2D _icon)
    {
        icon.mainTexture = _icon;
    }

    /// <summary>
    /// Redraws the card from UnionInfo. When the chapter has a raid entry, progress comes from the
    /// stage the raid is on; when it has none, the card shows as unopened with 0%.
    /// </summary>
    private void RefreshState()
    {
        // Resetting p here means the unopened branch leaves the bar at 0% and the complete label
        // hidden.
        p = 0;
        Single<TextureHandler>.Instance.LoadBigHeadPicName(mChapter.boss_pic, IconLoadDel);


        if (Single<UnionInfo>.Instance.union != null && Single<UnionInfo>.Instance.union.raid != null && Single<UnionInfo>.Instance.union.raid.ContainsKey(mChapter.id.ToString()))
        {
            eff.SetActive(true);
            unOpen.SetActive(false);
            RaidInfo r =Single<UnionInfo>.Instance.union.raid[mChapter.id.ToString()];
            List<int> se = Single<UnionInfo>.Instance.GetStagesByChapterID(mChapter.id);
            // Counts the stages before the current one, r.gkid. With se = [101, 105] and gkid 103,
            // the loop breaks with index 2.
            int index = 0;
            for (int i = se[0]; i < se[1]; ++i)
            {
                if (r.gkid == i)
                    break;
                index++;
            }

            // A current stage whose hp is 0 counts as cleared. With gkid 105 and hp 0, index goes
            // from 4 to 5.
            if (r.hp == 0)
                index++;

            // The stage count is inclusive of both ends: 2 / (105 - 101 + 1) gives 0.4, and 5 / 5
            // gives 1.
            p = (float)index / (se[1] - se[0] + 1);

            GameCore.Utility.SetBtnState(ResetButton, true);

            if (Single<UnionInfo>.Instance.HasRight("raid") && p == 1)
            {
                btnLabel.text = Localization.Get(4386);
            }
            else
            {
                btnLabel.text = Localization.Get(4479);
            }


            if (p == 1)
            {
                progress.SetActive(false);
            }
            else
            {
                progress.SetActive(true);
            }

            icon.color = Color.white;
            light.enabled = true;
        }
        else
        {
            eff.SetActive(false);
            progress.SetActive(false);
            unOpen.SetActive(true);
            // Only members with the "raid" right can open the chapter, and their button is enabled
            // once the union's raidRec reaches the chapter's limit.
            if (Single<UnionInfo>.Instance.HasRight("raid"))
            {
                btnLabel.text = Localization.Get(4385);
                //按钮状态
                if (Single<UnionInfo>.Instance.union.raidRec >= mChapter.limit)
                {
                    GameCore.Utility.SetBtnState(ResetButton, true);
                }
                else
                {
                    GameCore.Utility.SetBtnState(ResetButton, false);
                }
            }
            else
            {
                btnLabel.text = Localization.Get(4479);
                GameCore.Utility.SetBtnState(ResetButton, false);
            }
            // An unopened chapter gets a blue-tinted boss icon and no highlight.
            icon.color = new Color(0, 0.7f, 1, 1);
            light.enabled = false;
        }

        if (p == 1)
        {
            complete.enabled = true;
        }
        else
        {
            complete.enabled = false;
        }


        // The percentage is truncated, so 0.4 shows as "40%" and 0.999 shows as "99%".
        progress_val.text = (int)(p * 100) + "%";
        progress_sprite.fillAmount = p;

 
    }



    /// <summary>
    /// Relies on p from the last RefreshState. On an open raid, a full clear lets a member with the
    /// right reset it, and anything else enters the raid. On an unopened chapter, only a member
    /// with the right gets a response.
    /// </summary>
    public void OnBtnClick()
    {
        if (Single<UnionInfo>.Instance.union != null && Single<UnionInfo>.Instance.union.raid != null && Single<UnionInfo>.Instance.union.raid.ContainsKey(mChapter.id.ToString()))
        {
            if (Single<UnionInfo>.Instance.HasRight("raid") && p == 1)
            {
                OnResetClick();
            }
            else
            {
                OnChallenge();
            }
        }
        else
        {
            //没开启
            if (Single<UnionInfo>.Instance.HasRight("raid"))
            {
                OnResetClick();
            }
        }
    }

    /// <summary>
    /// Runs the checks in this order, each showing a dialog and stopping when it fails: the
    /// required earlier award, the player's level, and the union points against the cost. It then
    /// asks for confirmation before sending the request.
    /// </summary>
    public void OnResetClick()
    {
        // A positive limitChapter needs that id present in award_state_dic before the chapter can
        // be opened.
        if (mChapter.limitChapter > 0)
        {
            if (!Single<UnderState>.Instance.award_state_dic.ContainsKey(mChapter.limitChapter.ToString()))
            {
                Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4518) + Utility.OrangeColor("[" + StaticDatar.G.m_raid_dic[mChapter.limitChapter].name + "]"));
                return;
            }
        }

        if (GameInfo.UserInfo.Level < mChapter.openLv)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4391, Utility.YellowColor(mChapter.openLv.ToString()))); return;
        }
        else if (Single<UnionInfo>.Instance.union.point < mChapter.cost)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4568) + "&10022&" + Utility.YellowColor(mChapter.cost.ToString()) + "&" + Localization.Get(4569)); return;

        }

        NetworkArgument args = new NetworkArgument();
        args.AddParam("$id", GameInfo.Cookie);
        args.AddParam("cid", mChapter.id);



        // reset is 1 when the chapter already has a raid entry and 0 for a first opening. Only the
        // dialog text differs between the two paths.
        if (Single<UnionInfo>.Instance.union.raid != null && Single<UnionInfo>.Instance.union.raid.ContainsKey(mChapter.id.ToString()))
        {
            args.AddParam("reset", 1);

            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get(4181) + "&10022&" + mChapter.cost + "&" + Localization.Get(4502) + "&" + Utility.OrangeColor("["+mChapter.title + "]"),
                (string s) =>
                {
                    // The request is sent only when the dialog returns "confirm"; cancelling sends
                    // nothing.
                    if (s.Equals("confirm"))
                    {
                        Request(args);
                    }
                });

        }
        else
        {
            args.AddParam("reset", 0);

            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get(4181) + "&10022&" + mChapter.cost + "&" + Localization.Get(4512) + "&" + Utility.OrangeColor("[" + mChapter.title + "]"),
    (string s) =>
    {
        if (s.Equals("confirm"))
        {
            Request(args);
        }
    });
        }

    }

    /// <summary>
    /// Sends the open or reset command and applies the response to the local union state.
    /// </summary>
    private void Request(NetworkArgument args)
    {
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_RAID_OPEN, args, delegate (uint id, object msg)
        {
            RaidOpenMsg raidOpenMsg = msg as RaidOpenMsg;
            // The raid map can be null before the first raid is opened, so it is created before
            // the entry is stored.
            if (Single<UnionInfo>.Instance.union.raid == null)
                Single<UnionInfo>.Instance.union.raid = new Dictionary<string, RaidInfo>();
            Single<UnionInfo>.Instance.union.raid[mChapter.id.ToString()] = raidOpenMsg.data;
            // raidRec keeps the highest stage id seen, which the unopened-chapter check in
            // RefreshState compares against each chapter's limit.
            Single<UnionInfo>.Instance.union.raidRec = Math.Max(raidOpenMsg.data.gkid, Single<UnionInfo>.Instance.union.raidRec);

            GameInfo.SyncUserDataAndGetResult(raidOpenMsg.cache, false, false, true);

            // Takes the cost off the cached union points on the client, on top of the synced
            // cache.
            Single<UnionInfo>.Instance.union.point -= mChapter.cost;

            RefreshState();

            // Also redraws ClubCopyTeamPage, which is looked up through UIHandler.
            ClubCopyTeamPage cp = (Single<UIHandler>.Instance.GetPageInfo("ClubCopyTeamPage").view as ClubCopyTeamPage);
            cp.RefreshState();
        });
    }

    /// <summary>
    /// Checks in order: the raid time window, that the chapter has been opened, and the player's
    /// join level. The first failing check shows a message and stops.
    /// </summary>
    public void OnChallenge()
    {
        if(Single<UnionInfo>.Instance.IsClubCopyClose)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4575, Utility.RedColor(Single<UnionInfo>.Instance.RaidClose + ":00-" + Single<UnionInfo>.Instance.RaidOpen + ":00"))); return;

        }
   
        if (Single<UnionInfo>.Instance.union.raid == null || !Single<UnionInfo>.Instance.union.raid.ContainsKey(mChapter.id.ToString()))
        {
            Single<UIHandler>.Instance.ShowPopView(4389); return;
        }

        if(GameInfo.UserInfo.Level < mChapter.joinLv)
        {
            Single<UIHandler>.Instance.ShowPopView(Localization.Get(4391, Utility.RedColor(mChapter.joinLv.ToString())), -1); return;
           
        }   

        // Passes the chapter id after "&" as the page argument.
        Single<UIHandler>.Instance.ShowPage("ClubCopyDetailPage&" + mChapter.id);
    }

    

    
}
