/*
 * A row of two float scales and a list of effect strings.
 */
using System.Collections.Generic;
//数据类型：角色形象数值
/* 角色形象数值表
 * */

public class JDNAvatarShowConfig
{
    public int id;
    public float base_light_scale;
    public float light_scale;
    public List<string> effect;
}
