/*
 * Fills one day's row of the continuous-login reward list and later plays that row's reveal
 * animation. SetInfo colours the row green when its id is at or below the user's CLOGIN count and
 * blue otherwise. It then loads the scroll helper with a leading item followed by the row's
 * unfolded reward items. The leading item is the one saved in PlayerPrefs for this slot and user,
 * or else the row's first configured item. Anim relies on the row and effect stored by SetInfo: it
 * refills the scroll with ten unfolded items plus the awarded item, scrolls to the end and shows
 * the effect after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class ContinueSignNode : Node
{
    public UISprite bg;
    public UILabel tip;
    public UISprite Line;
    public ScrollViewHelper viewHelper;
    public GameObject ItemNode;
    private JDrewardCLogin mNodeInfo;
    GameObject effect;

    public void SetInfo(JDrewardCLogin cNode,int index,GameObject eff)
    {
        this.mNodeInfo = cNode;
        this.effect = eff;
        effect.SetActive(false);
        // Rows with an id at or below CLOGIN count as reached; both branches show the same day
        // label and differ only in colour.
        if(cNode.id <= GameInfo.UserInfo.CLOGIN)
        {
            tip.color =  bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Green);
            tip.text = Localization.Get(4418, index + 1);
        }
        else
        {
            tip.color = bg.color = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
            tip.text = Localization.Get(4418, index + 1);
        }
        // A positive value is an item id saved by SignPage.PlayAnim for this slot; the default 0
        // means nothing was saved, so the configured first item is used.
        int localID = PlayerPrefs.GetInt("CLoginAward_" + index + Utility.UIDTag,0);
        ItemModel firstItem;
        if(localID > 0)
        {
            firstItem = GameInfo.GetItemModeById(localID);
        }
        else
        {
            firstItem = new ItemModel();
            firstItem.SetInfo( cNode.item[0]);
        }

        firstItem.CountMsg = string.Empty;
        viewHelper.Data.Clear();
        viewHelper.Data.Add(firstItem);
        List<ItemModel> items = BasicHelper.UnfoldItemModelList(mNodeInfo.item);
        foreach(ItemModel im in items)
        {
            im.CountMsg = string.Empty;
            viewHelper.Data.Add(im);
        }

        viewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);

        // Index 6 is the seventh and last row SignPage builds, so only that row hides its
        // separator line.
        if (index == 6)
        {
            Line.enabled = false;
        }
    }

    public void Anim(ItemModel getItem)
    {
        // Rows not yet reached by CLOGIN do not animate.
        if(mNodeInfo.id > GameInfo.UserInfo.CLOGIN){
            return;
        }
        //展示滚动物品
        List<ItemModel> items = BasicHelper.UnfoldItemModelList(mNodeInfo.item);
        viewHelper.Data.Clear();
        // Cycles through the unfolded items, repeating them until exactly ten entries exist; with
        // three items A, B, C the list becomes A B C A B C A B C A.
        while(viewHelper.Data.Count < 10)
        {
            foreach(ItemModel im in items)
            {
                Debug.Log(">>>>>>>>>>>im:" + im.Name);
                im.CountMsg = string.Empty;
                viewHelper.Data.Add(im);
                if(viewHelper.Data.Count >= 10)
                {
                    break;
                }
            }
            

        }
        // The awarded item goes last, as the eleventh entry, so the 2-second scroll toward the end
        // of the list lands on it.
        viewHelper.Data.Add(getItem);
        viewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentIndex);
        viewHelper.MoveToIndex(viewHelper.Data.Count, 2f);

        // The 3.2-second wait lets the 2-second scroll finish before the effect and sound play.
        Single<TimerMgr>.Instance.Wait(3.2f, () =>
        {
            effect.SetActive(true);
            SoundMgr.GetSingle().play_se("ui_skilltab", false, 0f, false);
        });
    }
}
