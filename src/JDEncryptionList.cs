//数据类型：前端加密请求列表（包体脚本）（EncryptionList）
/* 前端加密请求列表表
 * */

public class JDEncryptionList
{
    public string id;//ID
    public int op_style;//加密方式1=md5,2=des
}
