/*
 * Shows a list by reusing item objects. The template's UIPoolListNode becomes the first item, and
 * more copies are instantiated under the template's parent only as the data grows. Initialize
 * binds entry i to item i and hides items past the data count. It then asks a UIGrid or UITable on
 * this object to reposition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameCore;

public class UINodeList : MonoBehaviour
{
    #region public
    public GameObject TemplateObject;
    public List<UIPoolListNode> ViewList = new List<UIPoolListNode>();
    /// <summary>
    /// Set true only once the template has a UIPoolListNode; until then each Init clears ViewList
    /// again.
    /// </summary>
    public bool IsInit = false;
    #endregion

    #region private
    private UIGrid mGrid;
    private UITable mTable;
    #endregion

    /// <summary>
    /// 初始化
    /// </summary>
    public void Awake()
    {
        mGrid = gameObject.GetComponent<UIGrid>();
        mTable = gameObject.GetComponent<UITable>();

        Init();
    }

    /// <summary>
    /// 依据数据初始化列表
    /// </summary>
    /// <param name="dataArray"></param>
    public void Initialize( IList dataArray )
    {
        if (null == dataArray)
        {
            return;
        }

        // Repeated here so the template is registered even if Initialize runs before Awake; once
        // IsInit is set it does nothing.
        Init();

        for (int i = 0; i < dataArray.Count; i++)
        {
            // Items are created but never destroyed. With 5 items and 3 entries, items 3 and 4 are
            // hidden and kept for a later, larger list.
            if (i >= ViewList.Count)
            {
                ViewList.Add( Single<UIHandler>.Instance.Instantiate( TemplateObject, TemplateObject.transform.parent )
                                              .GetComponent<UIPoolListNode>() );
            }

            object data = dataArray[i];

            ViewList[i].Initialize( data );
            ViewList[i].gameObject.SetActive( true );
        }

        for (int i = dataArray.Count; i < ViewList.Count; i++)
        {
            ViewList[i].gameObject.SetActive( false );
        }

        // Repositioning comes after every item is shown or hidden, so the layout uses the final
        // set.
        if (null != mGrid)
        {
            mGrid.Reposition();
        }

        if (null != mTable)
        {
            mTable.Reposition();
        }
    }

    /// <summary>
    /// 初始化数据源
    /// </summary>
    private void Init()
    {
        if (false == IsInit)
        {
            ViewList.Clear();

            UIPoolListNode node = TemplateObject.GetComponent<UIPoolListNode>();
            if (null != node)
            {
                ViewList.Add( node );
                IsInit = true;
            }
        }
    }
}
