/*
 * Shows the bound player's top level, that level's point total from the honor table, and one row
 * per top-level attribute of the player's occupation with its current value. Refresh fills the
 * labels and recentres them. It then converts HonorHelper's attribute list into reused row models
 * for the pool list, scrolled to the top.
 */
using System;
using System.Collections.Generic;
using GameCore;
using UnityEngine;


public class CharTopLvInfoView : UIPoolListNode
{
    #region ui

    [UIComponent("PointLabels")]
    private CenterizedWidgetContainer mPointReposition;
    [UIComponent("TopLvLabel")]
    private UILabel mTopLvLabel;
    [UIComponent("TotalTopLvPointLabel")]
    private UILabel mTotalTopLvPointLabel;
    [UIComponent("AttributeOperationNode")]
    private GameObject mAttributeOperationNodeObj;
    [UIComponent("AttributePoolList")]
    private UIPoolList mAttributePoolList;

    #endregion

    private List<AttributeOperationNodeModel> mAttributeModelList = new List<AttributeOperationNodeModel>();

    #region 临时变量

    /// <summary>
    /// A scratch AttrEffect overwritten on every conversion to pass the current row to
    /// BasicHelper.AttrName.
    /// </summary>
    private AttrEffect mTempEffectModel = new AttrEffect();

    #endregion

    #region properties

    public UserData Data
    {
        get
        {
            return m_data as UserData;
        }
    }

    #endregion

    #region 生命周期

    void Awake()
    {
        
        
        UIComponentAttribute.InitComponents(this.gameObject, this);

        mAttributeOperationNodeObj.AddComponent<AttributeOperationNode>();
        mAttributeOperationNodeObj.SetActive(false);
    }

    public override void Refresh()
    {
        //1.刷新高层和点数
        int topLv = Data.HonorLv;
        // A default JDhonor is used when the level is missing from the table, so the point label
        // still shows that default's point value.
        JDhonor honor = new JDhonor();
        if (StaticDatar.G.m_honor_dic.ContainsKey(topLv))
        {
            honor = StaticDatar.G.m_honor_dic[topLv];
        }
        mTopLvLabel.text = topLv.ToString();
        mTotalTopLvPointLabel.text = honor.point.ToString();
        mPointReposition.Reposition();

        //2.刷新属性列表
        List<JDhonorAttr> honorList = HonorHelper.GetTopLvAttrInfo(Data.Occupation);
        honorList.ConvertToList<JDhonorAttr, AttributeOperationNodeModel>(
            ref mAttributeModelList,
            AttrNodeModelConvertor);

        mAttributePoolList.Initialize(mAttributeModelList, UIPoolList.E_ScrollOption.ResetToZero);
    }

    private void AttrNodeModelConvertor(JDhonorAttr data, AttributeOperationNodeModel target)
    {
        mTempEffectModel.id = data.key;
        mTempEffectModel.val = data.val;
        mTempEffectModel.type = data.type;
        mTempEffectModel.sub = data.sub;

        JDNAttrDesc nAttrDesc = StaticDatar.G.m_NAttrDesc_dic.GetElement(data.key);
        // Percentage display divides by 100: val 5 with AttrValue 20 gives 100 / 100 = 1, shown as
        // "1%". Otherwise the same numbers show as "100".
        bool showPercentage = (nAttrDesc.showPercentage == 1 || data.type == 1);
        int maxValue = showPercentage ? 100 : 1;

        target.AttrName = BasicHelper.AttrName(mTempEffectModel, Data, false);
        target.IconName = data.icon;
        target.Value = string.Empty;
        float totalValue = ((float)(data.val * HonorHelper.AttrValue(data.id, Data)) / (float)maxValue);
        target.Progress = string.Format("{0}{1}", totalValue.ToString(), showPercentage ? "%" : string.Empty);

        // The + button is built but left inactive, so rows are read-only; its event argument is
        // the attribute id.
        target.IncBtnModel.LabelMsg = "+";
        target.IncBtnModel.EventArgs = data.id;
        target.IncBtnModel.IsActived = false;
    }
    #endregion
}
