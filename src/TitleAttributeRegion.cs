/*
 * Panel that lists the attribute and skill effects a title grants, with one button that sets it
 * as, or clears it from, the player's attribute title. Awake binds the tagged child components and
 * builds two button models that share OnActive. SetInfo picks the model and sets mTitleId to the
 * id to send, 0 when the title is already active. It then fills effect rows, cloning the template
 * row as needed. OnActive sends that id, and OnResponse stores the returned list and recalculates
 * the player's attributes.
 */
using UnityEngine;
using NetworkFrame;
using GameCore;
using System.Collections.Generic;
using System;

public class TitleAttributeRegion : MonoBehaviour
{
    [UIComponent("ActivelButton")]
    BtnView mActivelButton;
    [UIComponent("ActivedLabel")]
    UILabel mActivedLabel;
    [UIComponent("Table")]
    UITable mTable;
    [UIComponent("EffectNode")]
    GameObject mEffectNodeObject;
    EffectNode mEffectNodeView;
    BtnModel mActiveBtnModel,mDeactiveBtnModel;
    int mTitleId;

    List<EffectNode> mEffectNodeViews = new List<EffectNode>();
    List<EffectNodeModel> mEffectList = new List<EffectNodeModel>();

    void Awake()
    {
        // Fills the UIComponent-tagged fields from child objects; every later member depends on
        // them.
        UIComponentAttribute.InitComponents(this.gameObject,this);
        mActiveBtnModel = new BtnModel();
        mActiveBtnModel.LabelMsg = Localization.Get("TitleActiveAttr");
        mActiveBtnModel.SpriteName = "common_button_h";
        mActiveBtnModel.EventHandler = new EventDelegate(OnActive);

        mDeactiveBtnModel = new BtnModel();
        mDeactiveBtnModel.LabelMsg = Localization.Get("TitleDeactiveAttr");
        mDeactiveBtnModel.SpriteName = "common_button_h2";
        // Both models call OnActive; what it sends differs only through mTitleId, set in SetInfo.
        mDeactiveBtnModel.EventHandler = new EventDelegate(OnActive);

        // The template row doubles as the first pooled row.
        mEffectNodeView = mEffectNodeObject.AddComponent<EffectNode>();
        mEffectNodeViews.Add(mEffectNodeView);
    }

    public void SetInfo(int titleId)
    {
        Debug.Log("SetInfo titleId:" + titleId);
        bool avalible = TitleHelper.TitleAvalible(titleId);
        // An unavailable title disables the button in both states.
        mActiveBtnModel.IsEnabled = avalible;
        mDeactiveBtnModel.IsEnabled = avalible;
        mActivedLabel.gameObject.SetActive(GameInfo.UserInfo.AttributeTitle == titleId);
        if (GameInfo.UserInfo.AttributeTitle == titleId)
        {
            mActivelButton.Initialize(mDeactiveBtnModel);
        }
        else
        {
            mActivelButton.Initialize(mActiveBtnModel);
        }

        if (GameInfo.UserInfo.AttributeTitle == titleId)
        {
            mTitleId = 0;
        }
        else
        {
            mTitleId = titleId;
        }

        List<EffectNodeModel> skillEffectList = new List<EffectNodeModel>();
        int occu = (int)GameInfo.UserInfo.Occupation;
        int titleA = titleId;
        JDNTitleAttr info = StaticDatar.G.m_NTitleAttr_dic.ContainsKey(titleA) ? StaticDatar.G.m_NTitleAttr_dic[titleA] : null;
        if (info == null)
        {
            for (int i = 0; i < mEffectNodeViews.Count; i++)
            {
                mEffectNodeViews[i].gameObject.SetActive(false);
            }
            return;
        }
        info.attr.ConvertToList(ref mEffectList, EffectNodeModel.EffectModelConvertor, EffectNodeModel.Filter);
        // Skill effects go through SkillModelConvertor and are appended after the attribute
        // effects.
        info.skill.ConvertToList(ref skillEffectList, SkillModelConvertor, Filter);

        for (int i = 0; i < skillEffectList.Count;i++)
        {
            mEffectList.Add(skillEffectList[i]);
        }
        for(int i =0;i<mEffectList.Count;i++)
        {
            if (i >= mEffectNodeViews.Count)
            {
                // The row pool grows by cloning the template under the same parent and is kept for
                // later calls.
                GameObject go = GameObject.Instantiate(mEffectNodeObject) as GameObject;
                go.transform.parent = mEffectNodeObject.transform.parent;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                mEffectNodeViews.Add(go.GetComponent<EffectNode>());
            }
            mEffectNodeViews[i].gameObject.SetActive(true);
            // Skill rows have an empty Value, so they wrap at a fixed width of 155; attribute rows
            // resize freely.
            mEffectNodeViews[i].mEffectLabel.overflowMethod = string.IsNullOrEmpty(mEffectList[i].Value) ? UILabel.Overflow.ResizeHeight : UILabel.Overflow.ResizeFreely;
            if(string.IsNullOrEmpty(mEffectList[i].Value))
            {
                mEffectNodeViews[i].mEffectLabel.width = 155;
            }
            mEffectNodeViews[i].Initialize(mEffectList[i]);
        }
        // Hides rows left over from a previous title that had more effects.
        for (int i = mEffectNodeViews.Count - 1; i >= mEffectList.Count; i--)
        {
            mEffectNodeViews[i].gameObject.SetActive(false);
        }
        mTable.Reposition();
    }

    void OnActive()
    {
        NetworkArgument args = new NetworkArgument();
        args.AddParam("$id", (string)GameInfo.Cookie);
        args.AddParam("id", mTitleId.ToString());
        args.AddParam("pos", "1");
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_TITLE_ACTIVE, args, OnResponse);
    }

    void OnResponse(uint id, object msg)
    {
        IntListMsg tmsg = msg as IntListMsg;
        // The returned int list replaces TUse before attributes are recalculated and listeners are
        // notified.
        GameInfo.UserInfo.TUse = tmsg.data;
        BasicHelper.RecalculateAttributes(GameInfo.UserInfo);
        EventManager.Instance.SendEvent("TitleUpdate");
        FightValueChangeControl.ShowFightValueChange();
    }

    void SkillModelConvertor(int skillId, EffectNodeModel target)
    {
        target.EffecetId = skillId;
        // The text comes from the formula in the skill's first Coll entry, evaluated at the
        // player's level of that skill.
        target.Effect = Utility.DescriptionLabelColorStr + BasicHelper.ProcessFormula(StaticDatar.G.m_NSkill_dic.GetElement(skillId).Coll[0].d, GameInfo.UserInfo.GetSkillLevel(skillId));
        target.Value = string.Empty;
    }

    bool Filter(int skillId)
    {
        // Returns true only for skill id 0; it is passed as the filter when skills are converted.
        return skillId == 0;
    }
}
