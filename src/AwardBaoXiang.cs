/*
 * Animates a loot chest. Fly records the item and picks which chest model to show. After a delay,
 * RealFly drops the chest with a random Loot animation to a random nearby spot. It then flies back
 * to a target transform, spawns a pickup effect and returns itself to the ResMgr pool. Update
 * drives the three timers, each idle while negative.
 */
using UnityEngine;

public class AwardBaoXiang : MonoBehaviour
{
#region field
	public float fly_back_time = 0.0f;
	
	private float m_back_delay_tick = -1.0f;
	
	private float m_back_tick = -1.0f;
	
	public GameObject[] box_list;
	private int m_level;
		
	private float m_delay_tick = -1.0f;
	
	private Vector3 m_bpos;
	
	private Transform m_target;
	
	private Vector3 m_back_bpos;
	
	public GameObject get_fx_pref;
#endregion
	
#region MonoBehaviour	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Starts the return once the drop animation plus 0.4 seconds has passed; stopping iTween
		// here keeps the tween from fighting the manual lerp below.
		if(m_back_delay_tick > 0.0f)
		{
			m_back_delay_tick -= Time.deltaTime;
			
			if(m_back_delay_tick <= 0.0f)
			{
				fly_back_time = 0.3f;
				
				m_back_delay_tick = -1.0f;
				
				m_back_tick = fly_back_time;
				
				iTween.Stop(gameObject);
			}
		}
		
		if(m_back_tick > 0.0f)
		{
			m_back_tick -= Time.deltaTime;
			
			if(m_back_tick <= 0.0f)
			{
				Instantiate(get_fx_pref,transform.position,transform.rotation);
				m_back_tick = -1.0f;
				
				box_list[m_level].SetActive(false);
				
				ResMgr.GetSingle().ReleaseUnit(gameObject);
			}else{
				// The target is read each frame, so a moving target is followed; e.g. 0.1 of 0.3
				// seconds left gives t = 0.67.
				transform.position = Vector3.Lerp(m_back_bpos,m_target.position,1 - (m_back_tick/fly_back_time));
			}
		}
		
		// Uses >= so that a zero delay from Fly still triggers RealFly on the next frame.
		if(m_delay_tick >= 0.0f)
		{
			m_delay_tick -= Time.deltaTime;
			
			if(m_delay_tick <= 0.0f)
			{
				m_delay_tick = -1.0f;
				
				RealFly();
			}
		}
	}
	
	public void Fly(ItemModel _item,Vector3 _bpos,Transform _trans,float _delay,int _id = 0)
	{
		if (null != _item)
			Single<FightState>.Instance.GetBaoXiangList.Add(_item);
		
		m_delay_tick = _delay;
		m_bpos = _bpos;
		m_target = _trans;
		
		// The chest index is 3 in the treasure cave; otherwise it comes from the quality of item
		// _id: 2 gives 1, 3 to 5 give 2, anything else 0. box_list needs an entry for each index
		// used.
		if(Single<FightState>.Instance.currentFightType == FightType.TREASURE_CAVE)
		{
			_id = 3;
		}else{
			ItemModel temp_item = GameCore.GameInfo.GetItemModeById(_id);
			switch(temp_item.Quality)
			{
			default:
				_id = 0;
				break;
			case 2:
				_id = 1;
				break;
			case 3:
			case 4:
			case 5:
				_id = 2;
				break;
			}
		}
		
		m_level = _id;
		
		for(int i=0;i<box_list.Length;++i)
		{
			box_list[i].SetActive(false);
		}
	}
	
	private void RealFly()
	{
		fly_back_time = 0.3f;
		
		box_list[m_level].SetActive(true);
		box_list[m_level].GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");
		
		for(int i=0;i<box_list.Length;++i)
		{
			if(i == m_level)
			{
				box_list[i].SetActive(true);
				box_list[i].GetComponent<Renderer>().material.shader = Shader.Find("S_Game_Scene/Texture");
			}else{
				box_list[i].SetActive(false);
			}
		}
		
		transform.position = m_bpos;
		
		Animation ani = GetComponent<Animation>();
		
		string ani_name = "Loot" + (Random.Range(1,4)).ToString();
		float ani_time = ani[ani_name].length;
		ani.Play(ani_name);
		
		Vector3 end_pos = transform.position;
		if(Random.value > 0.5f)
		{
			end_pos.x += Random.Range(0.5f,3.0f);
		}else{
			end_pos.x -= Random.Range(0.5f,3.0f);
		}
		if(Random.value > 0.5f)
		{
			end_pos.z += Random.Range(0.5f,3.0f);
		}else{
			end_pos.z -= Random.Range(0.5f,3.0f);
		}
		
		iTween.MoveTo(gameObject,iTween.Hash("position",end_pos,"time",ani_time,"islocal",false));
		
		m_back_bpos = end_pos;
		m_back_delay_tick = ani_time + 0.4f;
		m_back_tick = -1.0f;
		
		SoundMgr.GetSingle().play_se("ui_boxground",false,0,false);
	}
#endregion
}
