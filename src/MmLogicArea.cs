/*
 * Marks a circular logic area in the editor: while not playing, each gizmo pass finds the child
 * named Area, centres it once, and sizes it to a flat disc.
 */
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 游戏中的刷新怪物区域
/// </summary>
public class MmLogicArea : MonoBehaviour
{
	public int id = 0;
	public float radius = 0f;
	GameObject m_area = null;

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void OnDrawGizmos()
	{        
		if(!Application.isPlaying)
		{	
			Gizmos.color = Color.green; 
		
			if(null == m_area)
            {
                m_area = transform.Find("Area").gameObject;
                m_area.transform.localPosition = Vector3.zero;
            }

            // Diameter is twice radius, so radius 3 gives a child scale of 6 x 0.1 x 6. It is
            // reapplied every pass, so Inspector edits show at once.
            m_area.transform.localScale = new Vector3(radius * 2f, 0.1f, radius * 2f);
		}
	}
}
