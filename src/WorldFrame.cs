/*
 * Plays named UI animations that sit under this object, indexed by object name at Start. Enter
 * first plays "Out_" plus the current animation name, if such an animation exists, even when the
 * new name is unknown. It then plays the named animation and makes it current only if that name
 * exists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 世界
/// </summary>
public class WorldFrame : MonoBehaviour {
	private string m_current_ani;
	private Dictionary<string,UIAnimController> m_ani_dic = new Dictionary<string, UIAnimController> ();
	// Use this for initialization
	void Start () {
		foreach (UIAnimController _anim in gameObject.GetComponentsInChildren<UIAnimController>())
		{
			// Dictionary.Add throws on a duplicate key, so animation objects under this frame need
			// unique names.
			m_ani_dic.Add(_anim.name,_anim);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Enter(string _name)
	{
		if(_name == null)
			return;
		if(m_current_ani != null)
		{
			if(m_ani_dic.ContainsKey("Out_"+m_current_ani))
			{
				m_ani_dic["Out_"+m_current_ani].Play();
			}
		}
		if(m_ani_dic.ContainsKey(_name))
		{
			m_current_ani = _name;
			m_ani_dic[m_current_ani].Play();
		}
	}
}
