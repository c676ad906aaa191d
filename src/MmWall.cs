/*
 * Raises and removes an animated air wall built from a pooled DoorFx instance. AreaCheck takes the
 * instance once, parents it one unit above the object, and caches its wall child and its start and
 * clear effect children. FadeIn adds an AirWall trigger box and plays the rise. FadeOut disables
 * the box, plays the clear animation and sound, and starts a five-second countdown, after which
 * Update hands the instance back to the pool.
 * With isStatic set, the wall rises in Awake and is removed in OnDestroy; during the awake guide
 * the wall child is hidden instead of animated.
 */
using UnityEngine;

/// <summary>
/// 游戏中的区域大门(类似强制提示)
/// </summary>
public class MmWall : MonoBehaviour
{
    public bool isStatic;
	public bool isHideView = false;
	public float lenght = 0f; 

    GameObject m_area = null;
    Transform m_start_fx_go;
    Transform m_clear_fx_go;

    Transform m_wall;

	float m_out_tick = -1f;
	float m_out_time = 5f;

	Vector3 m_tpos = new Vector3(0, 1, 0);

	void Start ()
    {
		transform.position = new Vector3(transform.position.x, 0, transform.position.z);
	}

	void Awake()
	{
		// Awake runs before Start, so a static wall is raised before Start flattens the position;
		// FadeIn therefore flattens it itself.
		if(isStatic)
		{
			FadeIn();
		}
	}
	
	void OnDestroy()
	{
		if(isStatic)
		{
			FadeOut();
		}
	}

	void AreaCheck()
	{
		if(null == m_area)
		{
            m_area = Single<ResourceLoad.PrefabHandler>.Instance.Pop("Prefabs/Unit/DoorFx");
            m_area.transform.parent = transform;
			m_area.transform.localRotation = Quaternion.identity;
			m_area.transform.localScale = Vector3.one;
			m_area.transform.localPosition = m_tpos;
            m_area.name = "DoorFx";

			// Children are found by path from this object, which works because the instance has
			// just been named DoorFx and parented here.
			Transform _trans = transform.Find("DoorFx/Ani");
            
			if(null != _trans)
			{
				// isHideView hides the whole Ani branch, so the collider stays while nothing is
				// shown.
				_trans.gameObject.SetActive(!isHideView);
			}

            m_wall = transform.Find("DoorFx/Ani/wall");
            if (m_wall != null)
            {
                m_wall.gameObject.SetActive(true);
            }
            m_start_fx_go = transform.Find("DoorFx/Ani/UI_airwall_start");
            m_clear_fx_go = transform.Find("DoorFx/Ani/UI_airwall_clear");

            // Both effect children start hidden; in this class only FadeIn or FadeOut switches
            // them on.
            if (m_start_fx_go != null)
            {
                m_start_fx_go.gameObject.SetActive(false);
            }


            if (m_clear_fx_go != null)
            {
                m_clear_fx_go.gameObject.SetActive(false);
            }
        }
	}

    //激活空气墙
	public void FadeIn()
    {
		m_out_tick = -1f;
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);

		AreaCheck();

        m_area.transform.localScale = Vector3.one;

		BoxCollider _bc = m_area.GetComponent<BoxCollider>();
		if (null == _bc)
		{
			_bc = m_area.AddComponent<BoxCollider>();
		}
		_bc.enabled = true;
		_bc.isTrigger = true;
		_bc.tag = "AirWall";
		_bc.gameObject.layer = LayerMask.NameToLayer("AirWall");
		// Width follows lenght: lenght 4 gives a 0.92 x 5 x 0.5 trigger box.
		_bc.size = new Vector3(0.23f * lenght, 5f, 0.5f);
        
		m_area.SetActive(true);

        // 龙武之章新手引导
        bool _is_guide = Single<GuideCenter>.Instance.IsInAwakeGuide;
        if(_is_guide)
        {
            m_wall.gameObject.SetActive(false);
        }
        else
        {
            if(m_start_fx_go != null)
            {
                m_start_fx_go.gameObject.SetActive(true);
            }

            // Stopping first makes the rise clip start from its beginning even while another wall
            // clip is playing.
            m_area.GetComponentInChildren<Animation>().Stop();
            m_area.GetComponentInChildren<Animation>().Play("UI_airwall_start_0001");
        }

        SoundMgr.GetSingle().play_se("NatureImpact");
    }

    //消失空气墙
	public void FadeOut()
	{
		AreaCheck();
		
		m_out_tick = m_out_time;
		
		BoxCollider _bc = m_area.GetComponent<BoxCollider>();
		if(null != _bc)
		{
			_bc.enabled = false;
		}

        // 龙武之章新手引导
        bool _is_guide = Single<GuideCenter>.Instance.IsInAwakeGuide;
        if (_is_guide)
        {
            if(Single<GuideCenter>.Instance.IsInAwakeGuide)
            {
                m_wall.gameObject.SetActive(false);
            }
        }
        else
        {
            if(m_clear_fx_go != null)
            {
                m_clear_fx_go.gameObject.SetActive(true);
            }
            m_area.GetComponentInChildren<Animation>().Stop();
            m_area.GetComponentInChildren<Animation>().Play("UI_Airwall_Normal_start_0002");
        }

        SoundMgr.GetSingle().play_se("UI_airwall_delete");
    }

	void Update ()
	{
		// Once the clear effect has had its time, the instance returns to the pool, so the next
		// FadeIn or FadeOut pops a new one through AreaCheck.
		if(m_out_tick > 0f)
		{
			m_out_tick -= Time.deltaTime;
			if(m_out_tick <= 0f && null != m_area)
			{
				Single<ResourceLoad.PrefabHandler>.Instance.Push(m_area);
				m_area = null;
			}
		}
	}

	public void OnDrawGizmos()
	{
	}
}
