/*
 * Plain record pairing an integer id with a selection flag, with no behavior of its own.
 */
using UnityEngine;

public class IntegerData
{
    public int m_id;
    public bool m_isSelected;
}
