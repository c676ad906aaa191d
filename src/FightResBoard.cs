/*
 * Shows a resource counter with one of two icons. Init resets the number to "0", shows the icon
 * for the chosen kind and loads its texture by a fixed name through an asynchronous callback.
 * UpdateNum replaces the shown number.
 */
using UnityEngine;
using System;
using ResourceLoad;

public class FightResBoard : MonoBehaviour
{
    public UILabel m_num_label;

    public UITexture m_head_sprite1;
    public UITexture m_head_sprite2;

    public GameObject ResEffectObj;
    public GameObject ResEffectObj2;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void Init(bool _gold)
    {
        m_num_label.text = "0";

        // Exactly one of the two textures is visible; only the visible one gets a texture loaded.
        m_head_sprite1.enabled = _gold;
        m_head_sprite2.enabled = !_gold;

        if(_gold)
        {
            Single<TextureHandler>.Instance.LoadIconByName("10002", delegate(Texture2D tex) {
                m_head_sprite1.mainTexture = tex;
            });
        }
        else
        {
            Single<TextureHandler>.Instance.LoadIconByName("23001", delegate(Texture2D tex) {
                m_head_sprite2.mainTexture = tex;
            });
        }
    }

    public void UpdateNum(int _num)
    {
        m_num_label.text = _num.ToString();
    }
}
