/*
 * Displays a non-negative integer as a row of sprites named m_pre plus each digit. Pref is cloned
 * as more digits are needed. set_number splits the number into digits, enables one sprite per
 * digit and hides the rest. It lays them out left to right, shifted left for numbers of two or
 * more digits. A negative number hides every sprite, which is what close uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class TexNumer : MonoBehaviour
{
    const float mc_time = 0.002f;
    int m_number;
    public UIAtlas Atals;
    public UISprite Pref;
    /// 轴点
    public UIWidget.Pivot m_pivot = UIWidget.Pivot.Left;
    public string m_pre = string.Empty;

    /// <summary>
    /// m_number_list holds the digits of the last call. m_sprite_list only grows, and its first
    /// entry is Pref itself.
    /// </summary>
    List<int> m_number_list = new List<int>();
    List<UISprite> m_sprite_list = new List<UISprite>();

    void Awake()
    {
        // The pivot is set on Pref before any clones exist, so clones made from it carry the same
        // pivot.
        Pref.pivot = m_pivot;

        m_sprite_list.Add(Pref);
    }

    /// _number的正负值根据按钮最后用那个数字枚举 控制如何传参
    public void set_number(int _number, int _spec = 0)
    {
        // Any negative input hides all sprites without destroying them, leaving them for reuse.
        if (_number < 0)
        {
            m_number_list.Clear();
			foreach (var item in m_sprite_list) {
				item.enabled = false;
			}
            return;
        }

        m_number = _number;

        if (m_number >= 0)
        {
            m_number_list.Clear();

            int _number_copy = m_number;
            int digit_count = 0;
            // The do-while counts at least one digit, so 0 becomes a single "0" sprite.
            do
            {
                _number_copy /= 10;
                digit_count++;
            } while (_number_copy > 0);
            _number_copy = m_number;
            for (int i = 0; i < digit_count; i++)
            {
                // Digits are peeled from the highest power of ten. For 305 there are 3 digits:
                // 305/100 = 3 leaves 5, 5/10 = 0, and 5/1 = 5, giving [3, 0, 5].
                int digit = _number_copy / (int)Mathf.Pow(10.0f, (float)(digit_count - 1 - i));
                m_number_list.Add(digit);
                _number_copy -= digit * (int)Mathf.Pow(10.0f, (float)(digit_count - 1 - i));
            }
			// A negative _spec is appended as an extra entry after the digits. Its sprite name is
			// m_pre followed by that negative value.
			if(_spec <0)
			{
            m_number_list.Add(_spec);
			}
            // New sprites are cloned only to cover the shortfall and start at Pref's position.
            // Their number never shrinks.
            if (m_sprite_list.Count < m_number_list.Count)
            {
                int count = m_number_list.Count - m_sprite_list.Count;
                for (int i = 0; i < count; i++)
                {
                    GameObject obj = GameObject.Instantiate(Pref.gameObject) as GameObject;
                    obj.transform.parent = Pref.transform.parent;
                    obj.transform.localPosition = Pref.transform.localPosition;
                    UISprite spr = obj.GetComponent<UISprite>();
                    m_sprite_list.Add(spr);
                }
            }
            for (int i = 0; i < m_sprite_list.Count; i++)
            {
                if (i < m_number_list.Count)
                {
                    m_sprite_list[i].enabled = true;

                    m_sprite_list[i].spriteName = m_pre + m_number_list[i].ToString();
                    m_sprite_list[i].MakePixelPerfect();
                }
                else
                {
                    m_sprite_list[i].enabled = false;
                }
            }
            // The row starts at minus a quarter of its total width. With two digits each 20 wide,
            // the total is 40, so they sit at -10 and 10.
            if (_number >= 10)
            {
                float offset_x = 0;
                for (int i = 0; i < m_number_list.Count; i++)
                {
                    offset_x += m_sprite_list[i].width;
                }
                offset_x *= -0.25f;
                for (int i = 0; i < m_number_list.Count; i++)
                {
                    m_sprite_list[i].transform.localPosition = new Vector3(offset_x, 0, 0);
                    offset_x += m_sprite_list[i].width;
                }
            }
            else
            {
                // A single digit is placed at the origin and no offsets are summed.
                m_sprite_list[0].transform.localPosition = Vector3.zero;
            }
        }
    }
    /// <summary>
    /// 关闭显示
    /// </summary>
    public void close() {
        set_number(-1);
    }
}
