using UnityEngine;

public class BossTiper : GameCore.View {
    public UIAnimController m_ani;
    public UILabel m_name_label;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void Play( string _name )
    {
        m_name_label.text = _name;
        m_ani.Play( null );
    }
}
