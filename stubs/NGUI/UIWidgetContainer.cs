// Stand-in for NGUI's UIWidgetContainer: the base of UIGrid and UITable, which place their
// children on Start and each time they are enabled again, skipping inactive children when
// hideInactive is set.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
    public bool hideInactive = true;

    void Start()
    {
        Reposition();
        enabled = false;
    }

    void Update()
    {
        Reposition();
        enabled = false;
    }

    public abstract void Reposition();

    // The children to place, in their order or by name.
    protected List<Transform> GetChildList(bool alphabetic)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return alphabetic ? list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList() : list;
    }
}
