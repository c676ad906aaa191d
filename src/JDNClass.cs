/*
 * Holds one NClass row as public fields with no behaviour; the using directive serves the three
 * list fields, initAttr, show_model_list and weapon_type.
 */
using System.Collections.Generic;
//数据类型：NClass

public class JDNClass
{
    public string CreateAnim;
    public int cost_res;
    public int defence_type;
    public int delay;
    public int delay2;
    public int delay3;
    public int delay4;
    public string des;
    public string endes;
    public int id;
    /// <summary>
    /// Lists are not created here, so each stays null until assigned.
    /// </summary>
    public List<InitAttrInfo> initAttr;
    public int main_att_id;
    public int model;
    public string name;
    public int res_max;
    public int res_unit;
    public List<int> show_model_list;
    public string sound;
    public string sound2;
    public string sound3;
    public string sound4;
    public List<int> weapon_type;
    public string wqPoint;
    public string wqRotation;
    public float wqScale;
}
