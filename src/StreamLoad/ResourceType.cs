/*
 * Kinds of loaded resource, numbered implicitly from zero, so an unset ResourceType reads as
 * RT_BYTE.
 */
namespace StreamLoad
{
    public enum ResourceType
    {
        RT_BYTE, //txt byte array
        RT_TEXT, //txt file
        RT_TEXTURE_PNG, //texture png
        RT_TEXTURE_JPG, //texture jpg
        RT_ASSETBUNDLE, //asset bundle
        RT_ZIP,			//压缩包 解压出内容后生成assetbundle
        RT_STREAM,      //整包文件
    }

} // end of namespace StreamLoad
