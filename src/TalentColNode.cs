/*
 * One column of a talent tree, bound to a talent position stored as the pooled node's data. Awake
 * wires three TalentNode views into a selector. Refresh builds one model per talent at that
 * position for the player's occupation, marks the chosen one, tints the names and hands the models
 * to the selector. Picking a node sends a TalentDetails event that carries its model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TalentColNode : UIPoolListNode
{
    [UIComponent("FlagSprite")]
    private UISprite mFlagSprite;
    [UIComponent("UnlockLevelLabel")]
    private UILabel mUnlockLevelLabel;
    [UIComponent("TalentNode1")]
    private TalentNode mTalentNode1;
    [UIComponent("TalentNode2")]
    private TalentNode mTalentNode2;
    [UIComponent("TalentNode3")]
    private TalentNode mTalentNode3;
    [UIComponent("TalentSelector")]
    private SelectableContainer mTalentSelector;
    private List<SelectableView> mTalentNodes = new List<SelectableView>();
    /// <summary>
    /// Models are reused across refreshes and only ever added, never removed.
    /// </summary>
    private List<TalentNodeModel> mTalentModelList = new List<TalentNodeModel>();
    
    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
        mTalentNodes.Add(mTalentNode1);
        mTalentNodes.Add(mTalentNode2);
        mTalentNodes.Add(mTalentNode3);
        mTalentSelector.Views = mTalentNodes;
        mTalentSelector.SelectCallback = OnTalentSelect;
    }

    /// <summary>
    /// The node's data must be a boxed int, otherwise this cast throws.
    /// </summary>
    public int TalentPos { get { return (int)m_data; } }

    public override void Refresh()
    {
        bool isLocked = false;
        bool hasActivedTalent = false;
        int lockedLv = 0;
        // A position beyond the stored talent list counts as nothing chosen (id 0).
        int curId = GameCore.GameInfo.UserInfo.talent.Count > TalentPos ? GameCore.GameInfo.UserInfo.talent[TalentPos] : 0;
        List<int> talentIdList = TalentHelper.TalentPosMap[GameCore.GameInfo.UserInfo.Occupation][TalentPos].skill;
        for (int i = 0; i < talentIdList.Count; ++i)
        {
            if (i >= mTalentModelList.Count)
            {
                mTalentModelList.Add(new TalentNodeModel());
            }
            mTalentModelList[i].Initialize(talentIdList[i], TalentPos);
            // After the loop these hold the last model's values; every model is built for the same
            // position, so they describe the column.
            isLocked = mTalentModelList[i].IsLocked;
            lockedLv = mTalentModelList[i].UnlockedLv;
            bool selected = (curId == talentIdList[i]);
            if (selected)
            {
                hasActivedTalent = true;
            }
            // Names get an NGUI color tag: yellow when chosen, grey when locked, white otherwise.
            // Initialize reloads Name from the table first, so the tags do not pile up.
            string color = selected ? "[FFFF00]" : (isLocked ? "[707070]" : "[FFFFFF]");
            mTalentModelList[i].Name = color + mTalentModelList[i].Name;
            mTalentModelList[i].Style = TalentNodeStyle.Border;
            mTalentModelList[i].IsSelected = selected;
        }
        for (int i = 0; i < mTalentNodes.Count; ++i)
        {
            GameObject selectHint = (mTalentNodes[i] as TalentNode).SelectHintObj;
            if (selectHint != null)
            {
                // The hint shows only when the column is unlocked and no talent in it is chosen
                // yet.
                selectHint.SetActive(!hasActivedTalent && !isLocked);
            }   

        }
        for (int i = 0; i < mTalentModelList.Count; ++i)
        {
            // Once any talent in the column is chosen, every model in it is greyed.
            mTalentModelList[i].IsGray = hasActivedTalent;
        }
        bool isLevelLocked = TalentHelper.IsTalentLevelLocked(GameCore.GameInfo.UserInfo, TalentPos);
        mFlagSprite.spriteName = isLevelLocked ? "Risk_flag03" : "Risk_flag02";
        mUnlockLevelLabel.text = lockedLv.ToString();
        mUnlockLevelLabel.gradientTop = isLevelLocked ? Color.red : Color.yellow;
        mTalentSelector.SelecableList = mTalentModelList;
        mTalentSelector.Refresh();
    }

    private void OnTalentSelect(object data)
    {
        TalentNodeModel model = data as TalentNodeModel;
        Single<GameCore.EventManager>.Instance.SendEvent<TalentNodeModel>("TalentDetails", model);
    }
}
