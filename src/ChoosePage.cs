/*
 * Holds the callback a button triggers: SetInfo stores a delegate, Begin shows the button object,
 * and Go invokes the delegate, doing nothing while none has been set.
 */
using UnityEngine;

public class ChoosePage : MonoBehaviour {
    public GameObject m_button_go;
    private bool m_show_config = false;
    private ChoosePageGoDel m_go_del = null;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
    }

    public void Begin()
    {
        m_button_go.SetActive( true );
    }

    public void Go()
    {
        if( m_go_del != null ) {
            m_go_del();
        }
    }

    public void SetInfo( ChoosePageGoDel _del )
    {
        m_go_del = _del;
    }

    void OnGUI()
    {
    }
}
