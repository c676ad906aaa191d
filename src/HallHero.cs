/*
 * Wraps an AvatarUnit with its transform and NavMeshAgent so lobby code can place, face and
 * animate it. The agent is enabled only from Move until the next Idle. Only the local player's
 * hero (isSelf) plays or stops the running sound.
 */
using UnityEngine;

public class HallHero
{
	private AvatarUnit mAvatarUnit;
	private GameObject go;
	private Transform mTransform;
	private NavMeshAgent mNavMesh;
	private bool mSelf;
	private float m_tick=0f;
	private float r_tick=0f;
	public HallHero(AvatarUnit au,bool isSelf = false)
	{
		mAvatarUnit = au;
		go = mAvatarUnit.gameObject;
		mTransform = mAvatarUnit.transform;
		mNavMesh = mAvatarUnit.GetComponent<NavMeshAgent>();
		mAvatarUnit.GetComponent<BoxCollider>().enabled = true;
		mNavMesh.enabled = false;
		mNavMesh.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
		mSelf = isSelf;
	}

	public GameObject Go{
		get{return go;}
	}
	public AvatarUnit GetAvatarUnit(){
		return mAvatarUnit;
	}
	public Vector3 Pos{
		get{return mTransform.position;}
		set { mTransform.position = value; }
	}

	public NavMeshAgent NavMesh{
		get{
			return mNavMesh;
		}
	}

	public void LookAt(Vector3 target){
		if(mTransform != null){
			mTransform.LookAt(target);
		}
	}
	public bool Rotate(Vector3 target){
		mTransform.LookAt(target);
		return true;
	}
	public void Move(Vector3 target){
		mTransform.LookAt(target);
		mNavMesh.enabled = true;
		if(mAvatarUnit != null){
			if(mSelf){
				// Move is called every frame while walking. The run sound restarts only when
				// m_tick, set from play_se's return value, has counted down below zero.
				m_tick-=Time.deltaTime;
				if(m_tick<0){
					m_tick = SoundMgr.GetSingle().play_se("ZsQsRun");
				}
			}
			mAvatarUnit.GetComponent<Animation>()["Run"].speed = 1;
			mAvatarUnit.GetComponent<Animation>().CrossFade("Run");
		}
	}
	public void Idle(){
		// Zeroing m_tick makes the next Move play the sound at once.
		m_tick = 0;
		r_tick = 0;
		if(mSelf){
			SoundMgr.GetSingle().stop_se();
		}
		if(mAvatarUnit != null){
			mAvatarUnit.GetComponent<Animation>()["Safe_Idle"].speed = 1;
			mAvatarUnit.GetComponent<Animation>().CrossFade("Safe_Idle");
		}
		mNavMesh.enabled = false;
	}
}
