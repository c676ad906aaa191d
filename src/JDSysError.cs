//数据类型：系统错误提示语
/* 系统错误提示语表
 * */

public class JDSysError
{
    public string id;
    public string msg;//提示内容
    public int show_type;//显示类型,1:toast,2:dialog,3:屏幕淡入淡出
}
