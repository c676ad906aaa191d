//数据类型：公会旗帜
/* 公会旗帜表
 * */

public class JDClubFlag
{
    public int id;//id
    public int icon;//图标
}
