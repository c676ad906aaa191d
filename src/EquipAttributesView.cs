/*
 * Fills a titled grid of effect rows from a model, reusing row objects across calls. Rows are
 * cloned from the hidden template only when the list runs short, and rows left over are hidden.
 * The grid is then laid out again.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// A titled group of effect rows (main, random, special attributes...), one row cloned from the
/// EffectNode template for each effect, laid out by the grid.
/// </summary>
public class EquipAttributesView : MonoBehaviour
{
    [UIComponent("CategoryLabel")]
    private UILabel mCategoryLabel = null;
    [UIComponent("Grid")]
    private UIGrid mGrid = null;
    [UIComponent("EffectNode")]
    private GameObject mTemplate = null;

    private List<EquipEffectNode> mNodes = new List<EquipEffectNode>();

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        // The template stays hidden, so only the clones show in the grid.
        mTemplate.SetActive(false);
    }

    public void Initialize(EquipAttributesModel model)
    {
        // Initialize can run before Awake, so the components are bound here while they are still
        // null.
        if (mGrid == null)
        {
            Awake();
        }
        mCategoryLabel.text = model.Category;
        for (int i = 0; i < model.Attributes.Count; i++)
        {
            if (i >= mNodes.Count)
            {
                GameObject go = Single<UIHandler>.Instance.Instantiate(mTemplate, mGrid.transform);
                EquipEffectNode node = go.GetComponent<EquipEffectNode>();
                if (node == null)
                {
                    node = go.AddComponent<EquipEffectNode>();
                }
                mNodes.Add(node);
            }
            mNodes[i].gameObject.SetActive(true);
            mNodes[i].Initialize(model.Attributes[i]);
        }
        // With 5 nodes left from an earlier model and 3 attributes now, nodes 3 and 4 are hidden,
        // not destroyed.
        for (int i = model.Attributes.Count; i < mNodes.Count; i++)
        {
            mNodes[i].gameObject.SetActive(false);
        }
        mGrid.Reposition();
    }
}
