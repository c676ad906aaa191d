/*
 * After the base refresh, hands this GameObject and its m_data to the script's RefreshView through
 * the required LuaView on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(LuaView))]
public class LuaPoolListNode : UIPoolListNode
{
    LuaView mLuaView;
    void Awake()
    {
        mLuaView = gameObject.GetComponent<LuaView>();
    }

    public override void Refresh()
    {
        base.Refresh();
        mLuaView.CallFunction("RefreshView", gameObject, m_data);
    }

    protected override void OnClick()
    {
        base.OnClick();
    }
}
