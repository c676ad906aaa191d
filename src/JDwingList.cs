/*
 * A wingList row whose models column is a list of WingModel entries. Each entry holds the strings
 * mode_id and mode_mat and an integer defaultTexture; eff_single and eff_double are plain strings.
 */
using System.Collections.Generic;
//数据类型：wingList

public class WingModel
{
    public string mode_id;
    public string mode_mat;
    public int defaultTexture;
}
public class JDwingList
{
    public string eff_double;
    public string eff_single;
    public int hide;
    public int id;
    public List<WingModel> models;
    public string name;
    public int open;
    public string open_des;
    public int param;
    /// <summary>
    /// scale is an int here, so it carries no fraction.
    /// </summary>
    public int scale;
}
