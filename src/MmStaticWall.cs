/*
 * Raises an animated air wall on start and removes it on request. AreaCheck lazily takes a
 * StaticDoorFx instance from the prefab pool and parents it one unit above the object. FadeIn
 * gives that instance an AirWall trigger box and plays the rise clip. FadeOut disables the box,
 * plays the removal clip and sound, and starts a five-second countdown, after which Update returns
 * the instance to the pool; the next AreaCheck then takes a fresh one.
 */
using UnityEngine;

/// <summary>
/// 游戏中的区域大门(类似强制提示)
/// </summary>
public class MmStaticWall : MonoBehaviour
{
	public int MonsterId = 0;
	[HideInInspector]
	public R3HeroInfo m_ower_info = null;

	public float lenght = 0f;
	
	GameObject m_area = null;
	
	float m_out_tick = -1f;
	float m_out_time = 5f;
	
	Vector3 m_tpos = new Vector3(0, 1, 0);
	
	void Start ()
	{
		// Drops the object to ground height y = 0 before the wall is built.
		transform.position = new Vector3(transform.position.x, 0, transform.position.z);

		FadeIn();
	}

	public void FadeIn()
	{
		m_out_tick = -1f;
		AreaCheck();
		
		m_area.transform.localScale = Vector3.one;

		BoxCollider _bc = m_area.GetComponent<BoxCollider>();
		if(null == _bc)
		{
			_bc = m_area.AddComponent<BoxCollider>();
		}
		_bc.enabled = true;
		_bc.isTrigger = true;
		_bc.tag = "AirWall";
		_bc.gameObject.layer = LayerMask.NameToLayer("AirWall");
		// Width follows lenght: lenght 10 gives a 2.3 x 5 x 0.5 box.
		_bc.size = new Vector3(0.23f * lenght, 5f, 0.5f);

		m_area.SetActive(true);

		m_area.GetComponentInChildren<Animation>().Play("UI_Airwall_newBoss_001");
	}
	
	public void FadeOut()
	{
		AreaCheck();
		
		m_out_tick = m_out_time;
		
		BoxCollider _bc = m_area.GetComponent<BoxCollider>();
		if(null != _bc)
		{
			_bc.enabled = false;
		}

        m_area.GetComponentInChildren<Animation>().Play("UI_Airwall_newBoss_002");
        SoundMgr.GetSingle().play_se("UI_airwall_delete");
	}

	void AreaCheck()
	{
		if(null == m_area)
		{
            m_area = Single<ResourceLoad.PrefabHandler>.Instance.Pop("Prefabs/Unit/StaticDoorFx");
            m_area.transform.parent = transform;
            m_area.name = "StaticDoorFx";
			m_area.transform.localRotation = Quaternion.identity;
			m_area.transform.localScale = Vector3.one;
			m_area.transform.localPosition = m_tpos;
		}
	}

	void Update ()
	{
		if(m_out_tick > 0f)
		{
			m_out_tick -= Time.deltaTime;
			
			if(m_out_tick <= 0f)
			{
				// Resetting to -1 keeps the countdown idle until FadeOut sets it again.
				m_out_tick = -1f;
				
				if(null != m_area)
				{
					Single<ResourceLoad.PrefabHandler>.Instance.Push(m_area);
					m_area = null;
				}
			}
		}
	}

	public void OnDrawGizmos()
	{
	}
}
