/// <summary>
/// Shows a prefixed skill-effect description on a label and forwards clicks on its edit button to a
/// delegate supplied through SetInfo.
/// </summary>
public class ToolUiEffectLabel:UnityEngine.MonoBehaviour
{
	public string m_tiper;
	public UILabel m_label;
	public UIButton m_button;
	private EffectLabelDel m_del;
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	public void SetValue(int _value)
	{
		// An effect id of 0 is shown as the literal "NULL" rather than looked up; the button is
		// made active in both branches.
		if(_value == 0)
		{
			m_label.text = m_tiper+":NULL";
			m_button.gameObject.SetActive(true);
		}
		else
		{
			m_label.text = m_tiper+R3SkillUtiliy.GetSkillEffectInfoById(_value);
			m_button.gameObject.SetActive(true);
		}
	}
	
	public void SetInfo(EffectLabelDel _del)
	{
		m_del = _del;
	}
	
	public void EditB()
	{
		if(m_del != null)
		{
			m_del();
		}
	}
}
