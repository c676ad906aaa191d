/*
 * A row of fx, icon, color and mat fields with an etype list, plus a list wrapper.
 */
using System.Collections.Generic;
//数据类型：buffer状态
/* buffer状态表
 * */

public class JDNSpecEffect
{
    public int id;
    public int fx;
    public string icon;
    public string color;
    #region 效果类型
    public List<int> etype;
    #endregion
    public string mat;
}
public class JDNSpecEffectWrap
{
    public List<JDNSpecEffect> data;
}
