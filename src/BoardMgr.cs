/*
 * Recycles NameBord objects: GetNameBoard reactivates the first inactive pooled board or creates
 * one under the main UI panel and adds it to the pool. PushPool and ResetPool only deactivate
 * boards, so the pool never shrinks.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

public class BoardMgr : Single<BoardMgr>
{
    public List<NameBord> pool = new List<NameBord>();

    /// <summary>
    /// Each read claims and activates a board, so reading this property twice hands out two boards.
    /// </summary>
    public NameBord GetNameBoard
    {
        get 
        {
            foreach (NameBord nb in pool)
            {
                if (nb.isActive == false)
                {
                    nb.SetState(true);
                    return nb;
                }                
            }
            
            NameBord board = Single<UIHandler>.Instance.GetUnitInstance("NameBord").GetComponent<NameBord>();
            board.Trans.parent = Single<UIHandler>.Instance.MainPanel.transform;
            board.Trans.localScale = Vector3.one;
            board.Trans.localRotation = Quaternion.Euler(Vector3.zero);
            board.SetState(true);

            pool.Add(board);
            return board;
        }
    }

    public void PushPool(NameBord board)
    {
        board.SetState(false);
    }

    public void ResetPool()
    {
        foreach (NameBord nb in pool)
        {
            nb.SetState(false);
        }        
    }
}
