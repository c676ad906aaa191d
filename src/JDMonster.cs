using System.Collections.Generic;
//数据类型：静态怪物
/* 静态怪物表
 * */

public class JDMonster
{
    public int id;
    public string name;
    public int mtype;
    public int level;
    public string bornAni;//出生动作名
    public int deadActionType;//怪物死亡方式，-1,0,不消失 ，1，自动消失
    public int deadOutType;//怪物死亡淡出时间
    #region 客户端属性
    public int model;//模型
    public int react;//判敌半径
    public int ioe;//身高
    public int hoe;//头顶高度
    #endregion
    #region 移动配表
    public float move_speed;//基础移动速度
    public int daiTime;//待机间隔
    #endregion
    #region 免疫
    public int b_no_hurt;//免疫点杀
    public int b_no_stun;//免疫眩晕
    public int b_no_bingdong;//免疫冰冻
    public int b_no_kongju;//免疫恐惧
    public int b_no_dingshen;//免疫定身
    public int b_no_lachi;//免疫拉扯
    public int b_no_jiansu;//免疫减速
    public int b_no_jitui;//免疫击退
    #endregion
    #region 战斗初始化
    public int hp_num;//hp条数
    public int ext_hp;//额外hp容量
    public List<InitAttrInfo> initAttr;//属性集
    public List<int> skill;//技能
    #endregion
    //显示
    public string show_ani;//随即播放的动作名
    public string show_se;//随机播放的音效
    public string dead_se;//怪物死亡音效
    public int ai_id;//ai行为树
}
