using UnityEngine;
using GameCore;

/// <summary>
/// Makes the named unit under itself on first use and hands it out (an item unit in a list node).
/// </summary>
public class UnitCreator : MonoBehaviour
{
    public string unitName = "ItemUnit";
    private GameObject mUnit;

    public GameObject UnitGameObject
    {
        get
        {
            if (mUnit == null)
            {
                mUnit = Single<UIHandler>.Instance.GetUnitInstance(unitName, transform, Vector3.one);
            }
            return mUnit;
        }
    }
}
