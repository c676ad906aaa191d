/*
 * Keeps a row of buffer icons. Push clones the template object under the template's parent and
 * gives the clone a buffer, and Remove deletes the first icon holding that buffer. Both then
 * re-lay the row so icons sit 36 units apart, rightward when dir is set and leftward otherwise.
 * Init destroys every icon and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BufferLine : MonoBehaviour {
    public GameObject m_buffer_pref;
    private List<BufferUiUnit> m_buffer_list = new List<BufferUiUnit>();
    public bool dir = true;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void Init()
    {

        // Each icon is cleared before being destroyed, and the list is emptied in one step after
        // the loop.
        for( int i = 0; i < m_buffer_list.Count; i++ ) {
            m_buffer_list[i].SetInfo( null );
            Destroy( m_buffer_list[i].gameObject );
        }
        m_buffer_list.Clear();
    }

    public void Push( IBuffer _buffer )
    {
        GameObject go = Instantiate( m_buffer_pref ) as GameObject;
        // SetActive(true) makes the clone visible even if the template is kept inactive.
        go.SetActive( true );
        go.transform.parent = m_buffer_pref.transform.parent;
        go.transform.localScale = m_buffer_pref.transform.localScale;
        BufferUiUnit temp = go.GetComponent<BufferUiUnit>();
        temp.SetInfo( _buffer );
        m_buffer_list.Add( temp );
        RefreshPos();
    }

    public void Remove( IBuffer _buffer )
    {
        for( int i = 0; i < m_buffer_list.Count; i++ ) {
            // The match is by reference on the IBuffer; only the first match is removed, and the
            // loop returns at once so the removal never disturbs the iteration.
            if( m_buffer_list[i].GetInfo() == _buffer ) {
                Destroy( m_buffer_list[i].gameObject );
                m_buffer_list.Remove( m_buffer_list[i] );
                RefreshPos();
                return;
            }
        }
    }

    void RefreshPos()
    {
        // Position follows list index, so removing an icon shifts every later icon one slot toward
        // the start.
        for( int i = 0; i < m_buffer_list.Count; i++ ) {
            if( dir ) {
                m_buffer_list[i].transform.localPosition = new Vector3( i*36, 0, 0 );
            } else {
                m_buffer_list[i].transform.localPosition = new Vector3( - i * 36, 0, 0 );
            }
        }
    }
}
