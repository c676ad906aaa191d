/*
 * Shows one buff option. SetInfo fills the attribute name, buff item icon, cost and tip from the
 * static tables. Select switches between a selected look (marker and tip shown, cost hidden,
 * button greyed, blue description) and the normal look, depending on whether mid is in the given
 * list.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;
 
public class BuffUnit:MonoBehaviour
{

    public UILabel cost_label;

    public GameObject selectObj;

    public int mid;

    public UIButton btn;
    public UISprite icon;
    public UILabel des;
    public UISprite buff_icon;
    public UILabel tip;
    public GameObject costInfo;
    public UILabel AttrName;

    //BUff信息
    public void SetInfo(ButffItem buff)
    {
        JDNAttrDesc desc=StaticDatar.G.m_NAttrDesc_dic.GetElement(buff.type);
        string AttrNameText = desc.desc;
        AttrName.text = AttrNameText;
        buff_icon.spriteName = StaticDatar.GetSingle().m_item_dic.GetElement(buff.item).icon.ToString();
        cost_label.text = buff.num.ToString();
        // The cost icon comes from the fixed item id 10001, not from the buff.
        icon.spriteName = StaticDatar.GetSingle().m_item_dic.GetElement(10001).icon.ToString();
        tip.text = buff.des;
    }

    public void Select(List<int> buff)
    {
        // A null list counts as not selected.
        if (buff != null && buff.Contains(mid))
        {
            selectObj.SetActive(true);
            Utility.SetGrey(btn.transform, true);
            costInfo.SetActive(false);
            tip.enabled = true;
            des.color = Utility.GetQualityColor(Utility.QualityColor.QC_Blue);
        }
        else
        {    
            selectObj.SetActive(false);
            costInfo.SetActive(true);
            tip.enabled = false;
            Utility.SetGrey(btn.transform, false);
        }
        
    }

    /// <summary>
    /// Shows the same look as a selected buff, but leaves the button without the grey effect.
    /// </summary>
    public void SetDisable()
    {
        selectObj.SetActive(true);
        Utility.SetGrey(btn.transform, false);
        costInfo.SetActive(false);
        tip.enabled = true;
        des.color = Utility.GetQualityColor(Utility.QualityColor.QC_Blue);
    }
}
