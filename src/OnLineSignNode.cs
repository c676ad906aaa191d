/*
 * Draws one time-window row of the online reward list and forwards presses of its receive button.
 * SetInfo reuses pooled item units under root, lays them out 90 units apart and hides any spares.
 * It writes the window as start:00-end:00 and picks one of three looks: claimed inside the window,
 * claimable inside the window, or outside the window with the button disabled. OnReceive sends the
 * stored reward id as an "OnLineGift" event, which SignPage listens for to make the claim request.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class OnLineSignNode : MonoBehaviour
{
    public UILabel TotalTime;
    public UISprite rice;
    public Transform root;
    public UIButton btn;
    public UILabel CompleteLbl;
    GameObject go;
    /// <summary>
    /// Caches gameObject on first access so later reads reuse the field.
    /// </summary>
    public GameObject Go
    {
        get
        {
            if(go == null)
            {
                go = this.gameObject;
            }
            return go;
        }
    }
    public GameObject progress;
    public UISprite progress_sprite;
    public UILabel time;
    public UISprite bg;
    public GameObject tagUnit;

    int _id;
    public void OnReceive()
    {
        // _id is whatever the last SetInfo stored, so SetInfo must run before the button is used.
        Single<EventManager>.Instance.SendEvent<int>("OnLineGift", _id);
    }
    private List<GameObject> items = new List<GameObject>();
    public void SetInfo(JDrewardOnline oLogin)
    {
        Debug.Log("ServerTime.Now.Hour :" + ServerTime.Now.Hour);
        // True only while the server hour is within [time[0], time[1]); a 12-14 window is open at
        // hours 12 and 13. The outer test makes a window whose end is not after the current hour
        // false outright.
        bool can = oLogin.time[1] > ServerTime.Now.Hour ? ServerTime.Now.Hour >= oLogin.time[0] && ServerTime.Now.Hour < oLogin.time[1] : false;
        // The record holds a single id, so a row counts as received only if it matches that id.
        bool recived = oLogin.id == GameInfo.UserInfo.record.dayOnlineAward;
        
        _id = oLogin.id;

        int index = 0;
        List<ItemModel> datas = BasicHelper.UnfoldItemModelList(oLogin.item, true);
        foreach(ItemModel data in datas)
        {
            // The unit pool grows only when this row has more items than units were created
            // before.
            if(items.Count <= index)
            {
                items.Add(Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp"));
                items[index].transform.parent = root;
            }
            items[index].SetActive(true);
            items[index].GetComponent<ItemView>().Initialize(data);
            items[index].transform.localScale = Vector3.one;
            // Item i is placed at x = 90 * i, so the third item sits at 180.
            items[index].transform.localPosition = Vector3.right * index * 90f;
            ++index;
        }
        // Hides units left over from an earlier call that had more items.
        for (; index < items.Count; ++index)
        {
            items[index].SetActive(false);
        }

        TotalTime.text = Utility.FormatIndex2(oLogin.time[0])  + ":00-" +Utility.FormatIndex2(oLogin.time[1])+ ":00";
        if (can)
        {
            if (recived)
            {
                //按钮
                btn.gameObject.SetActive(false);
                //完成
                CompleteLbl.enabled = true;
                bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
                rice.spriteName = "common_lister_01_badge";
                tagUnit.SetActive(false);
            }
            else
            {
                //按钮
                CompleteLbl.enabled = false;
                btn.gameObject.SetActive(true);
                Utility.SetBtnState(btn, true);
                bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
                rice.spriteName = "common_lister_02_badge";
                tagUnit.SetActive(true);
            }
        }
        else
        {
            // Outside the window the button stays visible but disabled, and the claim tag is
            // hidden.
            tagUnit.SetActive(false);
            CompleteLbl.enabled = false;
            btn.gameObject.SetActive(true);
            Utility.SetBtnState(btn, false);
            bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
            rice.spriteName = "common_lister_01_badge";
        }
    }
}
