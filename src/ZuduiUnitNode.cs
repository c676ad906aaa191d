/*
 * A pooled row for a ZuduiUnitInfo. Refresh picks the title text and icon by room type and fills
 * the labels. It then binds the two buttons, by method name through NGUI EventDelegate, to the
 * page's AcceptB(type, id) and RejectB(id).
 */
using UnityEngine;

public class ZuduiUnitNode : UIPoolListNode
{
    public UIButton m_button;
    public UIButton m_sub_button;
    public UILabel m_name_label;
    public UILabel m_level_label;
    public UILabel m_player_name_label;
    public UISprite icon;

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
    }
    public ZuduiUnitInfo Data
    {
        get
        {
            return m_data as ZuduiUnitInfo;
        }
    }
    public override void Refresh()
    {
        base.Refresh();
        string title = string.Empty;
        switch (Data.zudui_type)
        {
            case RoomType.UNDER: title = StaticDataMgr.GetStr("Under"); icon.spriteName = "DiXiaCheng";
                break;
            case RoomType.ARENA: title = StaticDataMgr.GetStr("JinJiChang33"); icon.spriteName = "JingJiChang";
                break;
            case RoomType.ZHANCHANG: title = StaticDataMgr.GetStr("ZhanChangTitle"); icon.spriteName = "ZhanChang";
                break;
            case RoomType.CLUBFUBEN: title = StaticDataMgr.GetStr(4395); icon.spriteName = "gonghui";
                break;
        }
        if (string.IsNullOrEmpty(Data.name))
        {
            m_name_label.text = title;
        }
        else
        {
            // A non-empty name is appended in brackets, giving text like title[name].
            m_name_label.text = title + "[" + Data.name + "]";
        }

        m_player_name_label.text = Data.player_name;
        m_level_label.text = "Lv " + Data.level;
        // Parameters are filled by index to match AcceptB(RoomType, string); renaming the method
        // or reordering its parameters breaks the binding.
        EventDelegate temp_del = new EventDelegate(Data.page, "AcceptB");
        temp_del.parameters[1] = new EventDelegate.Parameter(Data.id);
        temp_del.parameters[0] = new EventDelegate.Parameter(Data.zudui_type);
        // Set replaces the existing handlers, so a reused pooled row never keeps the callback of
        // its previous entry.
        EventDelegate.Set(m_button.onClick, temp_del);

        EventDelegate temp_dell = new EventDelegate(Data.page, "RejectB");
        temp_dell.parameters[0] = new EventDelegate.Parameter(Data.id);
        EventDelegate.Set(m_sub_button.onClick, temp_dell);
    }
}
