//数据类型：静态avatar
/* 静态avatar表
 * */

public class JDNAvatar
{
    public int id;
    public int mtype;
    public int is_body;//是否为身体材质
    public string model;//模型
    public string tex_path;//贴图
    public string fx_path;//特效名称
    public string fx_bone;//挂在的骨骼点
    public string fx_path1;//特效名称
    public string fx_bone1;//挂在的骨骼点
    public int jx;//是否显示，1显示,2隐藏
    public string out_line_model;//描边
    public string out_line_mat;
    public string out_glow_model;//外发光
    public string out_glow_mat;
    public int hide;//是否显示，1显示,2隐藏
}
