//数据类型：属性简介
/* 属性简介
 * */

public class JDNAttrDesc
{
    public int id;
    public string desc;
    public int isbase;//基础属性
    public int showPercentage;//显示百分比
    public float apRatio;//百分比转数值系数（价格=百分比系数*当前属性基础值+固定值）
    public int apFix;//百分比转数值固定值（价格=百分比系数*当前属性基础值+固定值）
    public int apType;//百分比计算类型
    //其他
    public int etype;//属性类型（ExtendEnumMgr.cs）
    public int value_min;//强转等级,随机下限
    public int value_max;//强转等级,随机上限
    public int offset_min;//强转等级,波动下限（万分比数值）
    public int offset_max;//强转等级,波动上限（万分比数值）
    public int min;//限制下限
    public int max;//限制上限
}
