/*
 * Builds a name-to-transform table from the children of cameraRoot and moves m_op_camera to the
 * pose of a chosen child, either at once or through an iTween move and rotate. Awake fills the
 * list and the table and takes the first child as the current pose. In edit mode OnGUI draws one
 * button per child, and each button calls Play. The single instance is fetched through UIHandler
 * on first access.
 */
using System.Collections.Generic;
using UnityEngine;

using GameCore;


public class CameraConfig : View {
	public GameObject m_op_camera;          //控制的摄像机对象
	//摄像机参数
	private float m_delay_time = 0;         //延迟时间
	public Transform cameraRoot;            //摄像机组信息
	List<Transform> camera_nodes = new List<Transform>();
	Dictionary<string, Transform> camera_nodes_dic = new Dictionary<string, Transform>();
	public bool editMode = false;           //编辑模式
	private static CameraConfig mInstance;
	private float m_fade_time1 = 0.5f;      //渐变时间1 用于动画播放
	private string m_fade_math1 = "easeInCubic";  //渐变参数1
	private float m_fade_time2 = 1f;        //渐变时间2 用于瞬时切换
	private string m_fade_math2 = "easeOutCubic"; //渐变参数2

	private string current = string.Empty;
	#region 初始化
	void Awake () {
        // GetComponentsInChildren returns cameraRoot itself and every active descendant at any
        // depth, so the root is skipped below. Child names must be unique, because Dictionary.Add
        // throws on a repeated key.
        var com = cameraRoot.GetComponentsInChildren<Transform>();
		foreach (Transform trans in com) {
			if (trans == cameraRoot)
				continue;
			camera_nodes.Add(trans);
			camera_nodes_dic.Add(trans.name, trans);
            if(current == string.Empty)
            {
                current = trans.name;
            }
		}
		m_op_camera.SetActive(editMode);
    }

	public override bool isGlobal
	{
		get { return true; }
	}

	public static CameraConfig Instance{
		get{
			if (mInstance == null) 
			{
                Single<UIHandler>.Instance.ShowControl("CameraConfig");

                mInstance = Single<UIHandler>.Instance.GetControlInfo("CameraConfig").view as CameraConfig;
            }
			return mInstance;
		}
	}
	#endregion

	#region 编辑
	void OnGUI () {
		if (!editMode)
			return;
		for (int i=0;i<camera_nodes.Count;i++) {
			// Buttons fill rows of three, each 200 by 50 pixels: index 4 gives x = 200 and y = 50.
			int x = (i%3)*200;
			int y = (i/3) * 50;
			if (GUI.Button(new Rect(x,y,200,50), camera_nodes[i].name)) {
				Play(camera_nodes[i].name);
			}
		}
	}
    #endregion

	public Transform GetCameraInfo(string name)
	{
	    return camera_nodes_dic[name];
	}

	private void Play(string _name, bool _force = false){
		iTween.Stop(m_op_camera);
		Transform cur_t = camera_nodes_dic[current];
		Transform tar_t = camera_nodes_dic[_name];
		if (tar_t == null) {
			return;
		}
		if (_force || cur_t == null)
        {
            //强制切换视角
			m_op_camera.transform.position = tar_t.localPosition;
			m_op_camera.transform.rotation = tar_t.localRotation;
		} else {
            //平滑切换视角
			iTween.MoveTo(m_op_camera,iTween.Hash(
				"position", tar_t.localPosition,"time",m_fade_time1,"islocal",false,"delay",m_delay_time,"easetype",m_fade_math2
				));
			iTween.RotateTo(m_op_camera,iTween.Hash(
				"rotation", tar_t.localRotation.eulerAngles,
				"time", m_fade_time1, "delay", m_delay_time, "easetype", m_fade_math2
				));
		}

		current = _name;
	}

}
