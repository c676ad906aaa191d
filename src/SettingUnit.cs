/*
 * One row of a settings panel that highlights a single option and reports clicks as an integer
 * code through the event manager. The code is the row id times 100 plus the option index.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class SettingUnit : MonoBehaviour {
	public List<UILabel> selectLabels;
	public List<UISprite> selectSprites;
	public UIButton[] btns;
	private void Awake() {
		btns = this.GetComponentsInChildren<UIButton>();
	}

	public int id = 0;

	/// <summary>
	/// true maps to option 0 and false to option 1, to match the boolean settings where option 0
	/// means on.
	/// </summary>
	public void Switch(bool on)
	{
		if (on) {
			Switch(0);
		} else {
			Switch(1);
		}
	}
	public void SetBtnState(bool isActive)
	{
		for (int i = 0; i < btns.Length; i++) {
			Utility.SetBtnState(btns[i], isActive);
		}
	}
	public void Switch(int index)
	{
		// selectSprites is indexed in step with selectLabels, so it needs at least as many
		// entries; an index outside the range greys out every option.
		for(int i = 0; i < selectLabels.Count; ++i)
		{
			Debug.Log("i:" + i);
			if(i == index)
			{
				selectLabels[i].color = Color.white;
				selectSprites[i].enabled = true;
			}
			else
			{
				selectLabels[i].color = Color.grey;
				selectSprites[i].enabled = false;
			}
		}
	}

	public void SwitchOn()
	{
		// e.g. id 3 sends 300, which the receiver splits back into row and option with division
		// and remainder by 100.
		Single<EventManager>.Instance.SendEvent<int>("SettingSwitch", id * 100);
	}

	public void SwitchMid()
	{
		Single<EventManager>.Instance.SendEvent<int>("SettingSwitch", id * 100 + 1);
	}
	
	public void SwitchOff()
	{
		Single<EventManager>.Instance.SendEvent<int>("SettingSwitch", id * 100 + 2);
	}
	public void SwitchCustom()
	{
		Single<EventManager>.Instance.SendEvent<int>("SettingSwitch", id * 100 + 3);
	}


}
