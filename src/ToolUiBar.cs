/*
 * Keeps a scroll bar and a text input showing one value between min_value and max_value,
 * whole-numbered when m_is_int is set. Bar moves go through BarValueChange into the text, while
 * typed text or SetValue goes through ValueChange into the bar, and both paths pass the result to
 * the bound delegate.
 */
using UnityEngine;

//一个自定义bar
public class ToolUiBar : MonoBehaviour {
	public float min_value ;
	public float max_value = 1.0f;
	public UILabel tiper_label ;

	public UIInput m_value_inputer;
	public UIScrollBar m_bar;
	
	public bool m_is_int;  //是不是整数节点
	private float m_final_result;

	private ToolUiBarDel m_del;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void BoundDel(ToolUiBarDel _del){
		m_del = _del;
	}
	
	//设置当前数值
	public void SetValue(float _value){
		m_value_inputer.value = _value.ToString();
		ValueChange();
	}

	public float GetValue(){
		return m_final_result;
	}

	public void BarValueChange(){
		if(m_is_int){
			// Maps the bar's position onto the range, e.g. min 0, max 10, bar 0.37 gives 3.7,
			// rounded to 4.
			m_final_result = Mathf.RoundToInt(m_bar.value*(max_value - min_value)+min_value);
			m_value_inputer.value = m_final_result.ToString();
		}else{
			m_final_result = m_bar.value*(max_value-min_value) + min_value;
			m_value_inputer.value = m_final_result.ToString("0.00");
		}

		if(m_del!=null){
			m_del(m_final_result);
		}	
	}
	
	public void ValueChange(){
		//得到过滤后的数值
		float change_value;
		if(!float.TryParse(m_value_inputer.value, out change_value)){
			// Text that fails to parse falls back to the value of the bar's current position.
			change_value = m_bar.value*(max_value-min_value) + min_value;
		}
		//限制范围
		m_bar.value = (change_value-min_value)/(max_value-min_value);
		if(m_is_int){
			// The cast truncates rather than rounds, so typed 3.7 yields 3, unlike the bar path.
			m_final_result = (int)change_value;
		}else{
			m_final_result = change_value;
		}
		if(m_del!=null){
			m_del(m_final_result);
		}	
	}
}
