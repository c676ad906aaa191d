using UnityEngine;

/// <summary>
/// A union's flag: the icon of its row in the club flag table (the first row when the id has none).
/// </summary>
public class UnionFlag : MonoBehaviour
{
    public UISprite icon;

    public void SetInfo(int flagId)
    {
        JDClubFlag flag = StaticDatar.G.m_ClubFlag_dic.ContainsKey(flagId) ? StaticDatar.G.m_ClubFlag_dic[flagId]
            : (StaticDatar.G.m_ClubFlag_list.Count > 0 ? StaticDatar.G.m_ClubFlag_list[0] : null);
        if (icon == null)
        {
            icon = GetComponent<UISprite>();
        }
        if (flag != null && icon != null)
        {
            icon.spriteName = flag.icon.ToString();
        }
    }
}
