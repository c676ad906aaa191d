using UnityEngine;

public class JjcLine : MonoBehaviour {

    public UILabel m_level_label;
    public UILabel m_name_label;
    public UISprite m_head_sprite;
    public UILabel m_server_label;
    public UISprite m_frame_sprite;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
