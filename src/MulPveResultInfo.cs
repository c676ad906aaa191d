/*
 * Result data passed to the result pages' SetInfo: stage name, gold, exp, drop list and guide
 * flag.
 */
using System.Collections.Generic;

/*
 * 基本参数 参加result的参数
 */
public class MulPveResultInfo{
	public bool win;
	public int lv_record;
	public float exp_pros_record;
	
	public int gold;
	public int exp;
	
	//---------
	public string stage_name;
	
	public List<object> item_list;
	
	public bool need_guide;
}
