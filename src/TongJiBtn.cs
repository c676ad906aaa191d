/*
 * Sets this button's visibility from the fight type: shown for CLUB_FUBEN, hidden for WORLDBOSS,
 * left unchanged otherwise. TongJiB opens "FightTongjiPage".
 */
using System;
using UnityEngine;

public class TongJiBtn : MonoBehaviour {
    private GameObject Go;

	// Use this for initialization
    void Awake()
    {
        Go = gameObject;
        switch (Single<FightState>.Instance.currentFightType)
        {
            case FightType.CLUB_FUBEN:
                Go.SetActive(true);
                break;

            case FightType.WORLDBOSS:
                Go.SetActive(false);
                break;
        }
    }

    public void TongJiB()
    {
        Single<GameCore.UIHandler>.Instance.ShowPage("FightTongjiPage");
    }
}
