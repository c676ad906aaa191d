/*
 * Like JDNSpecEffect, a row with fx, icon, color, mat and an etype list, adding se, fly_icon,
 * fly_dir, ani, stop_ani and caiying fields.
 */
using System.Collections.Generic;
//数据类型：Buffer
/* Buffer表
 * */

public class JDNBuffer
{
    public int id;
    public int fx;
    public int se;//音效
    public string icon;
    public string fly_icon;
    public int fly_dir;
    public string color;
    #region 效果类型
    public List<int> etype;
    #endregion
    public string mat;
    public string ani;
    public int stop_ani;
    public int caiying;//遮罩
}
