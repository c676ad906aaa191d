/*
 * One exchange offer row. SetInfo parses the cost list from info.sub and the reward list from
 * info.add, and marks unaffordable costs in red. The button is enabled only when every cost is met
 * and the exchange limit is not reached. The cost grid, arrow and reward grid are laid out by the
 * number of cost items. A click raises "Exchange_DyNode" with the offer id.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class DyExchangeNode : Node
{
    public UISprite bg;
    public UISprite titleBg;
    public UIButton btn;
    public UISprite black;

    public UILabel countLbl;

    public GridHelper gridHelper;
    public GridHelper tarGridHelper;
    public Transform arrow;
    /// <summary>
    /// Offer id sent with the exchange event.
    /// </summary>
    private string _id;

    void Awake()
    {
        EventDelegate.Set(btn.onClick, OnReceive);
    }

    public override void SetInfo(object obj)
    {
        NetworkFrame.DynItem info = obj as NetworkFrame.DynItem;

        if (info == null)
        {
            return;
        }
        _id = info.id;

        Go.name = "GyNode_" + _id;

        int count = 0;
        // Fields come in triples, and only the second (item id) and third (count) are read.
        // "a,2001,3,b,2002,1" yields 3 of item 2001 and 1 of item 2002. If the field count is not
        // a multiple of three the list stays empty, and a non-numeric id or count makes int.Parse
        // throw.
        string[] p = info.sub.Split(',');
        List<ItemModel> list = new List<ItemModel>();
        bool has = true;
        if (p.Length % 3 == 0)
        {
            for (int i = 0; i < p.Length; i = i + 3)
            {
                int id = int.Parse(p[i + 1]);
                // Group ids expand into their contained items, so count can exceed the number of
                // triples.
                if (GameInfo.IsItemGroupInfo(id))
                {
                    ItemGroupInfo groupInfo = new ItemGroupInfo();
                    groupInfo.key = id;
                    groupInfo.num = int.Parse(p[i + 2]);
                    list.AddRange(InventoryController.ItemGroupContent(groupInfo));
                }
                else
                {
                    ItemModel model = GameInfo.GetItemModeById(id, int.Parse(p[i + 2]));
                    list.Add(model);
                }
            }
        }


        count = list.Count;
        for (int i = 0; i < list.Count; i++)
        {
            // Any cost the player lacks makes the whole exchange unavailable and shows that count
            // in red.
            if (!GameInfo.CheckCount(list[i].ID, list[i].Count))
            {
                has = false;
                list[i].CountMsg = Utility.RedColor(list[i].Count.ToString());
            }
        }

        gridHelper.Init<ItemModel>(list);

        Utility.SetBtnState(btn, has && !Single<DynamicData>.Instance.CountLimit(info));
        string[] p2 = info.add.Split(',');
        list = new List<ItemModel>();
        if (p2.Length % 3 == 0)
        {
            for (int i = 0; i < p2.Length; i = i + 3)
            {
                int id = int.Parse(p2[i + 1]);
                if (GameInfo.IsItemGroupInfo(id))
                {
                    ItemGroupInfo groupInfo = new ItemGroupInfo();
                    groupInfo.key = id;
                    groupInfo.num = int.Parse(p2[i + 2]);
                    list.AddRange(InventoryController.ItemGroupContent(groupInfo));
                }
                else
                {
                    ItemModel model = GameInfo.GetItemModeById(id, int.Parse(p2[i + 2]));
                    list.Add(model);
                }
            }
        }
        tarGridHelper.Init<ItemModel>(list);

        // Each cost slot is 70 units wide. With 3 costs the arrow sits at x 180, the reward grid
        // at 236, and the dark backing is 230 wide.
        arrow.localPosition = ((count) * 70 - 30) * Vector3.right;
        tarGridHelper.transform.localPosition = ((count) * 70 + 26) * Vector3.right;

        black.width = ((count) * 70 + 20);

        Color c = Utility.GetUIColor(Utility.QualityColor.QC_Blue);
        titleBg.color = c;
        bg.color = c;

        // num 0 means no limit. Otherwise the label shows num minus GetNum for this event and
        // offer: num 5 with 2 used shows "(3/5)", and a spent limit shows a red 0.
        int num = int.Parse(info.num);

        if (num == 0)
        {
            countLbl.text = Localization.Get("nocountlimit");
        }
        else
        {
            int sum = Single<DynamicData>.Instance.GetNum(Single<DynamicData>.Instance.current_id, info.id);
            if (num > sum)
            {
                int leave = num - sum;
                countLbl.text = "(" + leave + "/" + num + ")";
            }
            else
            {

                countLbl.text = "(" + Utility.RedColor("0") + "/" + num + ")";
            }
        }
    }

    public void OnReceive()
    {
        Single<EventManager>.Instance.SendEvent("Exchange_DyNode", _id);
    }
}
