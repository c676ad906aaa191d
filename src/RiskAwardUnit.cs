/*
 * Renders one reward tier: the item with its count, an earned/needed star label, and one of three
 * states (not yet reached, ready to claim, or claimed). RiskAwardPage calls SetStarInfo and then
 * SetClaim. SetClaim's redraw reads the page's storyId, so SetStarInfo must come first. Clicking
 * the item calls back into the page's ClaimB with this tier's requirement.
 */
using UnityEngine;
using GameCore;

public class RiskAwardUnit : Node {
    private RiskAwardPage m_page;
    private ItemView m_item_view;
    public GameObject m_finish_root;
    public GameObject starNode, receiveNode;
    public UILabel m_star_label;
    public UISprite m_star;
    public UIButton m_button;
    bool m_claim;
    int m_star_num;
    int m_max_star_num;
    public GameObject m_effect_go;
    public void SetStarInfo(RiskAwardPage _page, int _star,int _max_star, int _item_id,int num) {
        m_page = _page;
        m_star_num = _star;
        m_max_star_num = _max_star;
        m_item_view = transform.GetComponentInChildren<ItemView>();
        // The item view is created from the ItemUnitWithoutOp unit on the first call and found
        // again as a child on later calls.
        if (m_item_view == null) {
            GameObject go = Single<GameCore.UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp");
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0,52,0);
            m_item_view = go.GetComponent<ItemView>();
        }

        m_item_view.CanOperate = false;
        UIButton ubt = m_button.GetComponent<UIButton>();
        // All button tints are white, so its look is set only through SetColor in RefreshUI.
        ubt.defaultColor = ubt.disabledColor = ubt.hover = Color.white;

        ItemModel model = new ItemModel(_item_id, string.Empty);
        model.CountMsg = num.ToString();
        m_item_view.Initialize(model);
        m_item_view.NameLabel.enabled = false;
        m_item_view.CountLabel.enabled = true;
    }

    public void SetClaim(bool _claim) {
        
        m_claim = _claim;
        RefreshUI();
    }

    private void RefreshUI() {
        
        Go.name = "Unit" + m_max_star_num;
        if (m_star_num >= m_max_star_num) {
           
            // A reached tier shows the whole count in yellow; otherwise only the slash and the
            // requirement are yellow. Since the page caps the earned value at the requirement, a
            // reached tier reads like 3/3.
            m_star_label.text = "[ffff00]" + m_star_num +"/"+ m_max_star_num + "[-]";
        } else {
            m_star_label.text = m_star_num + "[ffff00]/" + m_max_star_num + "[-]";
        }
        // Reached and unclaimed shows the receive node and effect in white. Reached and claimed
        // shows the finished mark with the button and item greyed. Not reached shows the star node
        // with only the button greyed.
        if (Single<RiskState>.Instance.StroyInfos[m_page.storyId].Star >= m_max_star_num)
        {
           
            if (!m_claim)
            {
                starNode.SetActive(false);
                receiveNode.SetActive(true);
                m_effect_go.SetActive(true);
                m_finish_root.SetActive(false);
                GameCore.Utility.SetColor(m_button.transform, Color.white, false);
                GameCore.Utility.SetColor(m_item_view.transform, Color.white, false);
            }
            else {
                starNode.SetActive(false);
                receiveNode.SetActive(false);
                m_effect_go.SetActive(false);
                m_finish_root.SetActive(true);
                GameCore.Utility.SetColor(m_button.transform, Color.grey, false);
                GameCore.Utility.SetColor(m_item_view.transform, Color.grey, false);
            }
        } else {

            starNode.SetActive(true);
            receiveNode.SetActive(false);
            m_finish_root.SetActive(false);
            m_effect_go.SetActive(false);
            GameCore.Utility.SetColor(m_button.transform, Color.grey, false);
            GameCore.Utility.SetColor(m_item_view.transform, Color.white, false);
        }
        // A claimed item loses its collider so it can no longer be clicked. Set replaces the click
        // handler rather than adding one, so repeated redraws leave a single handler.
        m_item_view.GetComponent<BoxCollider>().enabled = !m_claim;
       EventDelegate.Set(m_item_view.m_onClick, ClamB);
    }

    void ClamB() {
		Debug.Log("ClaimB>>>>>>>>>>>1");
        // Passes the tier's requirement; ClaimB checks it against the story's stars before
        // sending.
        m_page.ClaimB(m_max_star_num);
    }
}
