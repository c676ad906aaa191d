/*
 * Places the camera from a loaded camera config, stacks every hero model at one spot and shows one
 * at a time. Awake prepares the models and starts hero 0; OnGUI buttons call Play, which hides the
 * rest, plays a showcase clip and queues the idle.
 */
using UnityEngine;

public class CreateTest : MonoBehaviour
{
		CameraConfig cameraConf ;
		public UnityEngine.Camera mCamera;
		public Transform trans;
		public Animation[] players;
		Animation anim;

		void Awake() {
				Object CameraConfigprefabr = Resources.Load ("Prefabs/GameControl/CameraConfig");
				GameObject temp = Instantiate (CameraConfigprefabr) as GameObject;
				cameraConf = temp.GetComponent<CameraConfig> ();

				mCamera.transform.localPosition = cameraConf.GetCameraInfo ("create").localPosition;
				players = trans.GetComponentsInChildren<Animation> ();
				// Resetting each transform stacks all models at the parent's origin.
				for (int i = 0; i < players.Length; i ++) {
						players [i].transform.localScale = Vector3.one;
						players [i].transform.localPosition = Vector3.zero;
						players [i].transform.localRotation = Quaternion.identity;
				}
				Play (0);
		}

		void Play(int index)
		{
				for(int i = 0; i < players.Length; i ++)
				{
						players[i].gameObject.SetActive(false);
						if(i == index)
						{
								anim = players[index];
						}
				}
				// With no models, Play(0) from Awake throws an out-of-range error here.
				players[index].gameObject.SetActive(true);
		    string attack = "Idle";
				string skill = string.Empty;
				switch(anim.gameObject.name)

				{
				case "Hunter":
						attack = "Skill11";
						skill = "UI_LR_show_01_Low";
            break;
				case "Mage":
						attack = "Skill4";
						skill = "UI_FS_show_01_Low";
            break;
				case "Paladin":
						attack = "Attack3";
						skill = "UI_QS_show_01_Low";
            break;
				case "Priest":
						attack = "Skill9";
						skill = "UI_MS_show_01_Low";
            break;
				case "Rogue":
						attack = "Attack3";
						skill = "UI_CK_show_01_Low";
            break;
				case "Warrior":
						attack = "Attack3";
						skill = "UI_ZS_show_01_Low";
            break;
				}
				// A Login clip, when present, overrides the class animation.
				if(anim.GetClip("Login") != null)
				{
						attack = "Login";
				}
				anim.Play (attack);
				// Safe_Idle starts once the first clip ends.
				anim.CrossFadeQueued ("Safe_Idle");
		}

		void OnGUI() {
				for(int i = 0; i < players.Length; i ++)
				{
						// Three 200 by 50 buttons per row: index 4 lands at x 200, y 50.
						int x = i % 3 * 200;
						int y = i / 3 * 50;
						if (GUI.Button(new Rect(x,y,200,50),players[i].name))
						{
								Play(i);
						}
				}
		}
}
