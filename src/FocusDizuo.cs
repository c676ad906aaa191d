/*
 * Shows a ring under a followed ClientSprite. Focus stores the target, sets the scale from the
 * size with zero height, and turns the mesh on. Update then copies the target's position, raised
 * slightly, and its rotation every frame. Free hides the mesh but keeps the target.
 */
using UnityEngine;

public class FocusDizuo : MonoBehaviour 
{
    public MeshRenderer m_mesh_render;

    private ClientSprite m_sprite;
    private Vector3 m_offset = new Vector3(0, 0.03f, 0);  

	void Start () 
    {
	}

    void Update()
    {
        if (m_sprite != null && m_sprite.GetGo() != null)
        {
            transform.position = m_sprite.GetGo().transform.position + m_offset;
            transform.rotation = m_sprite.GetGo().transform.rotation;
        }
    }

    //脚下圈子显示
    public void Focus(ClientSprite _sprite, float _size)
    {
        m_sprite = _sprite;
        transform.localScale = new Vector3(_size * 1, 0, _size * 1);
        m_mesh_render.enabled = true;
    }

    public void Free()
    {
        if(m_mesh_render != null)
        {
            m_mesh_render.enabled = false;
        }
    }
}
