/*
 * Shows the record for one club raid stage. RefreshView reads the stage id from the page argument,
 * sets the subtitle and asks the server for the record. OnRecordResult then fills two sections:
 * the first club to clear the stage, and the club with the highest single hit. Each section shows
 * up to three players.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;
using ResourceLoad;
using NetworkFrame;

public class CopyRankPage : View
{
    public UILabel SubTitle;
    public UnionFlag flag;
    public UILabel firstcClubName;
    public UILabel KillTime;
    public List<PlayerUnit> players;

    public UILabel Number;
    public UILabel NumberSuffix;
    public UILabel AttackOnce;
    public UILabel AttackClubName;

    public GameObject first;
    public GameObject most;

    public UILabel firstTip;
    public UILabel mostTip;

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Both sections stay hidden until the record arrives.
    /// </summary>
    void Awake()
    {
        first.SetActive(false);
        most.SetActive(false);
    }

    public override void RefreshView()
    {
        // Without a stage id argument, nothing is shown or requested.
        if (string.IsNullOrEmpty(arg))
            return;
        // The argument must parse as an int, because it indexes the stage table directly.
        SubTitle.text = Localization.Get(4403) + StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(int.Parse(arg)).name;
        NetworkArgument args = new NetworkArgument();
        args.AddParam("$id", GameInfo.Cookie);
        args.AddParam("gkid", arg);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_RAID_RECORD, args, OnRecordResult);
    }

    private void OnRecordResult(uint id, object msg)
    {
        RaidRecordMsg raid = msg as RaidRecordMsg;
        if (raid.data.first != null)
        {
            first.SetActive(true);

            int flagIcon = 0;
            // A flag icon that does not parse leaves flagIcon at 0.
            int.TryParse(raid.data.first.icon, out flagIcon);
            flag.SetInfo(flagIcon);

            firstcClubName.text = raid.data.first.name;

            DateTime time = Single<ServerTime>.Instance.ConvertFromTimestamp(raid.data.first.time);
            KillTime.text = Localization.Get(4501, time.Year, time.Month, time.Day);

            // players[0..2] belong to the first-clear section; slots beyond the returned players
            // are hidden.
            for (int i = 0; i < 3; ++i)
            {
                if (i < raid.data.first.players.Count)
                {
                    players[i].Go.SetActive(true);
                    players[i].SetInfo(raid.data.first.players[i]);
                }
                else
                {
                    players[i].Go.SetActive(false);
                }
            }

            firstTip.enabled = false;
        }
        else
        {
            firstTip.enabled = true;
            first.SetActive(false);
        }

        if (raid.data.most != null)
        {
            most.SetActive(true);
            AttackOnce.text = raid.data.most.dmg.ToString();
            AttackClubName.text = raid.data.most.name;

            // players[3..5] belong to the highest-hit section, so the list needs at least six
            // entries. Slot i shows returned player i - 3.
            for (int i =3 ; i < 6; ++i)
            {
                if (i - 3 < raid.data.most.players.Count)
                {
                    players[i].Go.SetActive(true);
                    players[i].SetInfo(raid.data.most.players[i-3]);
                }
                else
                {
                    players[i].Go.SetActive(false);
                }
            }

            mostTip.enabled = false;
        }
        else
        {

            mostTip.enabled = true;
            most.SetActive(false);
        }
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
}
